/*
 * Contract for the add and edit dialogs of rules and rule sets. Each method returns its result
 * with a Confirmed flag, and isCloud lets the add-rule-set dialog target the cloud.
 */
using System.Threading.Tasks;
using SelvaRen.Rules.Configuration;

namespace SelvaRen.UI.Services
{
    public interface IRuleDialogService
    {
        Task<(RuleConfiguration Rule, bool Confirmed)> ShowAddRuleDialogAsync();

        Task<(RuleSetConfiguration RuleSet, bool Confirmed)> ShowAddRuleSetDialogAsync(bool isCloud = false);

        Task<(RuleConfiguration Rule, bool Confirmed)> ShowEditRuleDialogAsync(RuleConfiguration existingRule);

        Task<(RuleSetConfiguration RuleSet, bool Confirmed)> ShowEditRuleSetDialogAsync(RuleSetConfiguration existingRuleSet);
    }
}
