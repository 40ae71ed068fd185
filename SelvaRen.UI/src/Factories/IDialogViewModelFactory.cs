/*
 * Contract for building dialog view models. The add-rule and add-rule-set ones start empty, one
 * rule set view model is seeded from an existing set, and the report ones wrap a ProcessingReport.
 */
using SelvaRen.Rules.Configuration;
using SelvaRen.Shared.Models;
using SelvaRen.UI.ViewModels.Dialogs;

namespace SelvaRen.UI.Factories
{
    public interface IDialogViewModelFactory
    {
        IAddEditRuleDialogViewModel CreateAddEditRuleDialogViewModel();

        IAddEditRuleSetDialogViewModel CreateAddEditRuleSetDialogViewModel();

        IAddEditRuleSetDialogViewModel CreateAddEditRuleSetDialogViewModelFromExisting(RuleSetConfiguration existingRuleSet);

        IConsolidatedReportDialogViewModel CreateConsolidatedReportDialogViewModel(ProcessingReport report);

        IReportDialogViewModel CreateReportDialogViewModel(ProcessingReport report);
    }
}
