using SelvaRen.Shared.Models;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    /// <summary>
    /// The report of several queue items in one: each file's header finding, then its findings.
    /// </summary>
    public class ConsolidatedReportDialogViewModel(ProcessingReport report) : ReportDialogViewModel(report), IConsolidatedReportDialogViewModel
    {
    }
}
