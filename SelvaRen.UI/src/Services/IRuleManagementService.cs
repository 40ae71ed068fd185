/*
 * Contract for managing rule sets and their rules. It covers loading, saving, copying and deleting
 * sets, and creating them locally or in the cloud. It also covers adding, removing or replacing a
 * rule within a given set, and each change reports success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SelvaRen.Rules.Configuration;

namespace SelvaRen.UI.Services
{
    public interface IRuleManagementService
    {
        bool CanModifyRuleSet(RuleSetConfiguration ruleSet);

        Task<List<RuleSetConfiguration>> LoadRuleSetsAsync();

        Task<(bool Success, string message)> SaveRuleSetAsync(RuleSetConfiguration ruleSet);

        Task<bool> DeleteRuleSetAsync(RuleSetConfiguration ruleSet);

        Task<(RuleSetConfiguration RuleSet, bool Success)> CopyRuleSetAsync(RuleSetConfiguration ruleSet, string newName);

        /// <summary>
        /// Local and cloud creation are separate calls, and each returns the created set with a
        /// flag.
        /// </summary>
        Task<(RuleSetConfiguration RuleSet, bool Created)> CreateLocalRuleSetAsync(RuleSetConfiguration ruleSet);

        Task<(RuleSetConfiguration RuleSet, bool Created)> CreateCloudRuleSetAsync(RuleSetConfiguration ruleSet);

        Task<bool> AddRuleAsync(RuleConfiguration rule, RuleSetConfiguration ruleSet);

        Task<bool> RemoveRuleAsync(RuleConfiguration rule, RuleSetConfiguration ruleSet);

        Task<bool> UpdateRuleAsync(RuleConfiguration oldRule, RuleConfiguration newRule, RuleSetConfiguration ruleSet);
    }
}
