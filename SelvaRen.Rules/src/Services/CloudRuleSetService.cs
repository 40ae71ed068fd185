using SelvaRen.Cloud.Infrastructure;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Exceptions;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Models.Enums;
using SelvaRen.Shared.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SelvaRen.Rules.Services
{
    /// <summary>
    /// Provides cloud rule set operations
    /// </summary>
    /// <remarks>
    /// Initializes a new instance of the <see cref="CloudRuleSetService" /> class.
    /// </remarks>
    /// <param name="client">The cloud client service</param>
    /// <param name="jsonConfiguration"></param>
    /// <param name="serializationService"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public class CloudRuleSetService : ICloudRuleSetService
    {
        /// <summary>
        /// Only the client is null-checked; the other dependencies are assumed to be present.
        /// </summary>
        public CloudRuleSetService(ICloudClientService client, 
            IJsonConfiguration jsonConfiguration,
            ISerializationService serializationService)
        {
            _cloudClient = client ?? throw new ArgumentNullException(nameof(client));
            _jsonConfiguration = jsonConfiguration;
            _serializationService = serializationService;
        }

        private readonly ICloudClientService _cloudClient;
        private readonly IJsonConfiguration _jsonConfiguration;
        private readonly ISerializationService _serializationService;

        private class ApiResponse
        {
            public List<RuleSetDto> RuleSets { get; set; } = new List<RuleSetDto>();
        }

        private class RuleSetDto
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string RuleSetJson { get; set; }
        }



        /// <summary>
        /// Copies a new rule set from existing one
        /// </summary>
        /// <param name="ruleSetId">The source rule set ID</param>
        /// <param name="newName">Name of new rule set</param>
        /// <param name="apiKey">The API key</param>
        /// <returns></returns>
        public async Task<(RuleSetConfiguration RuleSetResponse, bool Success)> CopyRuleSetAsync(string apiKey,
            int ruleSetId, string newName)
        {
            try
            {
                // The key is set on the shared client before every call, so each operation runs
                // under the key the caller passed in.
                _cloudClient.SetApiKey(apiKey);
                var request = new { Name = newName };
                // Any failure here, including a bad response or invalid rule set JSON, collapses
                // into (null, false) with no exception.
                var response = await _cloudClient.PostAsync<CopyRuleSetResponse>($"/api/RuleSet/{ruleSetId}/copy", request).ConfigureAwait(true);
                // The copy is a cloud set under its new id, as the listing below tags each entry.
                var copy = _serializationService.Deserialize<RuleSetConfiguration>(response.RuleSetJson, _jsonConfiguration.serializerSettings);
                copy.Source = RuleSetSource.Cloud;
                copy.CloudId = response.NewRuleSetId;
                return (copy, true);
            }
            catch (Exception)
            {
                return (null, false);
            }
        }

        /// <summary>
        /// Create a new ruleset
        /// </summary>
        /// <param name="ruleSet">The rule set configuration</param>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        public async Task<CreateRuleSetResponse> CreateRuleSetAsync(string apiKey, RuleSetConfiguration ruleSet)
        {
            try
            {
                _cloudClient.SetApiKey(apiKey);
                // The create request holds only the name and description; the rules follow in an
                // update of the new set, and a failed update fails the create.
                var request = new CreateRuleSetRequest
                {
                    Name = ruleSet.Name,
                    Description = ruleSet.Description,
                };
                
                var response =
                    await _cloudClient.PostAsync<CreateRuleSetResponse>($"/api/RuleSet", request).ConfigureAwait(true);

                var (updated, message) = await UpdateRuleSetAsync(apiKey, response.Id, ruleSet).ConfigureAwait(true);
                if (!updated)
                {
                    throw new CloudServiceException(message);
                }

                return response;
            }
            catch (Exception ex)
            {
                // Create, delete and list wrap failures in CloudServiceException, while copy and
                // update return a failure result instead.
                throw new CloudServiceException("Failed to create cloud ruleset", ex);
            }
        }

        /// <summary>
        /// Deletes a ruleset
        /// </summary>
        /// <param name="ruleSetId">The rule set ID</param>
        /// <param name="apiKey">The API key</param>
        /// <returns></returns>
        public async Task<bool> DeleteRuleSetAsync(string apiKey, int ruleSetId)
        {
            try
            {
                _cloudClient.SetApiKey(apiKey);
                var response = await _cloudClient.DeleteAsync<RuleSetUpdateResponse>($"/api/RuleSet/{ruleSetId}")
                    .ConfigureAwait(true);

                // A reply the server reports as unsuccessful returns false rather than throwing.
                return response.Success;
            }
            catch (Exception ex)
            {
                throw new CloudServiceException("Failed to delete cloud ruleset", ex);
            }
        }


        /// <summary>
        /// Gets ruleset configurations
        /// </summary>
        /// <param name="apiKey">The API key</param>
        /// <returns></returns>
        public async Task<List<RuleSetConfiguration>> GetRuleSetsAsync(string apiKey)
        {
            try
            {
                _cloudClient.SetApiKey(apiKey);
                // The list is fetched with a POST and an empty body rather than a GET.
                var serverResponse = await _cloudClient.PostAsync<ApiResponse>("/api/RuleSet/getrulesets", new { })
                    .ConfigureAwait(true);
            

                var ruleSets = new List<RuleSetConfiguration>();
                // Each entry holds its configuration as embedded JSON, so it is deserialised with
                // the shared settings, tagged as Cloud and given its server id, which later
                // update, copy and delete calls use.
                foreach (var dto in serverResponse.RuleSets)
                {
                    // One entry that fails to deserialise fails the whole list through the catch.
                    var response = _serializationService.Deserialize<RuleSetConfiguration>(dto.RuleSetJson, _jsonConfiguration.serializerSettings);
                    response.Source = RuleSetSource.Cloud;
                    response.CloudId = dto.Id;
                    ruleSets.Add(response);
                }

                return ruleSets;
            }
            catch (Exception ex)
            {
                throw new CloudServiceException("Failed to get cloud rulesets", ex);
            }
        }

        /// <summary>
        /// Updates a ruleset
        /// </summary>
        /// <param name="ruleSetId">The ruleset ID</param>
        /// <param name="ruleSet">The ruleset configuration</param>
        /// <param name="apiKey">The API key</param>
        /// <returns></returns>
        public async Task<(bool Success, string Message)> UpdateRuleSetAsync(string apiKey, int ruleSetId,
            RuleSetConfiguration ruleSet)
        {
            try
            {
                _cloudClient.SetApiKey(apiKey);
                // The full configuration is serialised with the same settings used for reading, so
                // it round-trips through GetRuleSetsAsync.
                var ruleSetJson = _serializationService.Serialize(ruleSet, _jsonConfiguration.serializerSettings);

                var collectorRuleContent = new { Name = ruleSet.Name, RuleSetJson = ruleSetJson };
                var response = await _cloudClient.PutAsync<RuleSetUpdateResponse>($"/api/RuleSet/{ruleSetId}", collectorRuleContent).ConfigureAwait(true);
                return response.Success ? (true, "Success") : (false, "Cloud API Failure");
            }
            catch (Exception)
            {
                return (false, "Failed to update cloud ruleset");
            }
        }


    }
}
