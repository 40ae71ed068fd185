/*
 * Contract for rule sets held on a remote service. Every call takes the API key as its first
 * argument, and calls that act on an existing set also take its integer id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Models;

namespace SelvaRen.Rules.Services
{
    public interface ICloudRuleSetService
    {
        /// <summary>
        /// The copy comes back with a success flag, so read Success before trusting
        /// RuleSetResponse.
        /// </summary>
        Task<(RuleSetConfiguration RuleSetResponse, bool Success)> CopyRuleSetAsync(string apiKey, int ruleSetId, string newName);

        Task<CreateRuleSetResponse> CreateRuleSetAsync(string apiKey, RuleSetConfiguration ruleSet);

        Task<bool> DeleteRuleSetAsync(string apiKey, int ruleSetId);

        Task<List<RuleSetConfiguration>> GetRuleSetsAsync(string apiKey);

        Task<(bool Success, string Message)> UpdateRuleSetAsync(string apiKey, int ruleSetId, RuleSetConfiguration ruleSet);
    }
}
