/*
 * Contract that exposes the rule set the add or edit dialog fills in.
 */
using SelvaRen.Rules.Configuration;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    public interface IAddEditRuleSetDialogViewModel
    {
        RuleSetConfiguration NewRuleSet { get; }
    }
}
