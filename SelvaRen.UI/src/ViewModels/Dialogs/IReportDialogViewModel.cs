/*
 * Contract for exporting the report dialog's report to Excel.
 */
using System.Threading.Tasks;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    public interface IReportDialogViewModel
    {
        Task ExportToExcel();
    }
}
