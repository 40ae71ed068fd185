/*
 * Builds each dialog view fresh and binds it to the given view model, so the view's bindings
 * resolve against that object.
 */
using SelvaRen.UI.ViewModels.Dialogs;
using SelvaRen.UI.Views.Dialogs;

namespace SelvaRen.UI.Factories
{
    /// <summary>
    /// Makes each dialog view bound to its view model.
    /// </summary>
    public class DialogViewFactory : IDialogViewFactory
    {
        /// <summary>
        /// The target-typed new creates the dialog type this method returns, and the initializer
        /// sets DataContext before the caller shows it.
        /// </summary>
        public AddEditRuleDialog CreateAddEditRuleDialog(IAddEditRuleDialogViewModel viewModel) => new() { DataContext = viewModel };

        public AddEditRuleSetDialog CreateAddEditRuleSetDialog(IAddEditRuleSetDialogViewModel viewModel) => new() { DataContext = viewModel };

        public ConsolidatedReportDialog CreateConsolidatedReportDialog(IConsolidatedReportDialogViewModel viewModel) => new() { DataContext = viewModel };

        public ReportDialog CreateReportDialog(IReportDialogViewModel viewModel) => new() { DataContext = viewModel };
    }
}
