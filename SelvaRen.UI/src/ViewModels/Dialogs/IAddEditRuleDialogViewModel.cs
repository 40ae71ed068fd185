/*
 * Contract for the rule dialog: optionally seed it from an existing rule, then build the resulting
 * configuration.
 */
using SelvaRen.Rules.Configuration;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    public interface IAddEditRuleDialogViewModel
    {
        void InitializeFromExisting(RuleConfiguration existingRule);

        RuleConfiguration PrepareRuleConfiguration();
    }
}
