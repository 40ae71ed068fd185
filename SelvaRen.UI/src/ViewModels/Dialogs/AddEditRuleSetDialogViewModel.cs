using SelvaRen.Rules.Configuration;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    /// <summary>
    /// Holds the rule set the dialog edits: a new one, or a copy the factory fills from an existing one.
    /// </summary>
    public class AddEditRuleSetDialogViewModel : ViewModel, IAddEditRuleSetDialogViewModel
    {
        public RuleSetConfiguration NewRuleSet { get; } = new();
    }
}
