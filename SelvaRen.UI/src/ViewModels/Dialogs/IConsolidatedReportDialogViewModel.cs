/*
 * Contract for exporting the consolidated report dialog's report to Excel.
 */
using System.Threading.Tasks;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    public interface IConsolidatedReportDialogViewModel
    {
        Task ExportToExcel();
    }
}
