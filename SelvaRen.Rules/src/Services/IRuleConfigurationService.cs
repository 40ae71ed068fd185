/*
 * Contract for rule set storage that takes no API key. The configuration objects themselves say
 * what to copy, delete or save. GetAvailableRuleSetsAsync returns RuleSet models rather than
 * configurations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Models;

namespace SelvaRen.Rules.Services
{
    public interface IRuleConfigurationService
    {
        Task<(RuleSetConfiguration, bool)> CopyRuleSetAsync(RuleSetConfiguration sourceRuleSet, string newName);

        Task<bool> DeleteRuleSetAsync(RuleSetConfiguration ruleSet);

        Task<IEnumerable<RuleSet>> GetAvailableRuleSetsAsync();

        Task<List<RuleSetConfiguration>> LoadRuleSetsAsync();

        Task<(bool Success, string Message)> SaveRuleSetAsync(RuleSetConfiguration ruleSet);
    }
}
