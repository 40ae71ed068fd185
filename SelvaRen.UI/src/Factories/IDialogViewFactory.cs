/*
 * Contract for building each dialog view from its view model, one method per dialog, implemented
 * by DialogViewFactory.
 */
using SelvaRen.UI.ViewModels.Dialogs;
using SelvaRen.UI.Views.Dialogs;

namespace SelvaRen.UI.Factories
{
    public interface IDialogViewFactory
    {
        AddEditRuleDialog CreateAddEditRuleDialog(IAddEditRuleDialogViewModel viewModel);

        AddEditRuleSetDialog CreateAddEditRuleSetDialog(IAddEditRuleSetDialogViewModel viewModel);

        ConsolidatedReportDialog CreateConsolidatedReportDialog(IConsolidatedReportDialogViewModel viewModel);

        ReportDialog CreateReportDialog(IReportDialogViewModel viewModel);
    }
}
