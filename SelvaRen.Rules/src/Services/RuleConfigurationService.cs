/*
 * Keeps an in-memory list of rule set configurations and persists each one either as a JSON file
 * in a per-user folder or through a cloud rule set service, depending on its Source.
 * LoadRuleSetsAsync rebuilds the list from local files, then appends cloud sets when the SelvaRen
 * product is licensed. GetAvailableRuleSetsAsync reloads and turns each configuration into a
 * runnable RuleSet through the rule factory. CopyRuleSetAsync checks names against the loaded
 * list, so a load must run first or _ruleSets is null. Cloud writes need the
 * SelvaRenWorkingPractices licence and an API key: copy logs and returns false when these are
 * missing, delete throws, and save returns a message.
 */
using SelvaRen.Licensing;
using SelvaRen.Logging;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Models.Enums;
using SelvaRen.Shared.Enumerations;
using SelvaRen.Shared.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SelvaRen.Rules.Services
{
    public class RuleConfigurationService : IRuleConfigurationService
    {
        private readonly IApiKeyStorageService _apiKeyStorage;
        private readonly ICloudRuleSetService _cloudService;
        private readonly string _configPath;
        private readonly ILicenseCheckerService _licenseCheckerService;
        private readonly ILoggingService _loggingService;
        /// <summary>
        /// Null until LoadRuleSetsAsync runs; each load replaces it with a new list.
        /// </summary>
        private List<RuleSetConfiguration> _ruleSets;
        private readonly IJsonConfiguration _jsonConfiguration;
        private readonly ISerializationService _serializationService;
        private readonly IRuleFactory _ruleFactory;

        public RuleConfigurationService(
            ICloudRuleSetService cloudService,
            IApiKeyStorageService apiKeyStorage,
            ILicenseCheckerService licenseCheckerService,
            ILoggingService loggingService,
            IJsonConfiguration jsonConfiguration,
            ISerializationService serializationService,
            IRuleFactory ruleFactory)
        {
            _cloudService = cloudService;
            _apiKeyStorage = apiKeyStorage;
            _licenseCheckerService = licenseCheckerService;
            _loggingService = loggingService;
            _jsonConfiguration = jsonConfiguration;
            _serializationService = serializationService;
            _ruleFactory = ruleFactory;
            // Creating the folder does nothing if it already exists and ensures that later
            // GetFiles and WriteAllText calls find it.
            _configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brivovan", "SelvaRen", "RuleSets");
            Directory.CreateDirectory(_configPath);
        }

        public async Task<(RuleSetConfiguration, bool)> CopyRuleSetAsync(RuleSetConfiguration sourceRuleSet, string newName)
        {
            // Exact, case-sensitive comparison across both local and cloud sets in the loaded
            // list.
            if (_ruleSets.Any(x => x.Name == newName))
            {
                _loggingService.LogDiagnostics($"A Rule Set named '{newName}' already exists. Unable to copy Rule Set");
                return (null, false);
            }

            if (sourceRuleSet.Source == RuleSetSource.Cloud)
            {
                if (!_licenseCheckerService.IsProductLicensed(ProductName.SelvaRenWorkingPractices))
                {
                    _loggingService.LogDiagnostics("Cloud administrator rights required. Unable to copy Rule Set");
                    return (null, false);
                }

                if (sourceRuleSet.CloudId == null)
                {
                    _loggingService.LogDiagnostics("Cannot copy cloud ruleset - missing cloud ID");
                    return (null, false);
                }

                var apiKey = _apiKeyStorage.GetApiKey();
                if (string.IsNullOrEmpty(apiKey))
                {
                    _loggingService.LogDiagnostics("Cannot copy cloud ruleset - API key not set");
                    return (null, false);
                }

                // ConfigureAwait(true) resumes on the caller's context, so the list is changed
                // there after the call.
                var result = await _cloudService.CopyRuleSetAsync(apiKey, sourceRuleSet.CloudId.Value, newName).ConfigureAwait(true);

                // The cloud service returns the new configuration and a success flag; only on
                // success is the configuration added to the list and returned.
                if (result.Item2)
                {
                    _ruleSets.Add(result.Item1);
                    return result;
                }
                else
                {
                    _loggingService.LogDiagnostics($"Cannot copy cloud ruleset - API Error.");
                    return (null, false);
                }
            }
            else
            {
                // ToList gives the copy its own list, so adding or removing rules on it leaves the
                // source's list unchanged; a copy of a local set is always local.
                var copy = new RuleSetConfiguration
                {
                    Name = newName,
                    Description = sourceRuleSet.Description,
                    Rules = sourceRuleSet.Rules.ToList(),
                    Source = RuleSetSource.Local,
                    CloudId = null
                };

                // A copy whose file cannot be written is neither added nor reported as copied.
                if (!(await SaveRuleSetAsync(copy).ConfigureAwait(true)).Success)
                {
                    return (null, false);
                }
                _ruleSets.Add(copy);
                return (copy, true);
            }
        }

        public async Task<bool> DeleteRuleSetAsync(RuleSetConfiguration ruleSet)
        {
            // Unlike copy and save, failures on this path throw: UnauthorizedAccessException
            // without the licence, InvalidOperationException without a cloud id or an API key.
            if (ruleSet.Source == RuleSetSource.Cloud)
            {
                if (!_licenseCheckerService.IsProductLicensed(ProductName.SelvaRenWorkingPractices))
                {
                    throw new UnauthorizedAccessException("Cloud administrator rights required");
                }

                if (ruleSet.CloudId == null)
                {
                    throw new InvalidOperationException("Cannot delete cloud ruleset - missing cloud ID");
                }

                var apiKey = _apiKeyStorage.GetApiKey();
                if (string.IsNullOrEmpty(apiKey))
                {
                    throw new InvalidOperationException("API key not set");
                }

                // Neither branch removes the set from _ruleSets, so the list shows the deletion
                // only after the next LoadRuleSetsAsync.
                return await _cloudService.DeleteRuleSetAsync(apiKey, ruleSet.CloudId.Value).ConfigureAwait(true);
            }
            else
            {
                // The file is located by Name; a missing file still returns true, so deleting a
                // set that was never saved succeeds.
                var filePath = Path.Combine(_configPath, $"{ruleSet.Name}.json");
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                return true;
            }
        }

        public async Task<IEnumerable<RuleSet>> GetAvailableRuleSetsAsync()
        {
            // Reloads every time, so the result reflects the current files and cloud state and
            // replaces _ruleSets.
            await LoadRuleSetsAsync().ConfigureAwait(true);
            var result = new List<RuleSet>();

            foreach (var config in _ruleSets)
            {
                result.Add(BuildRuleSet(config));
            }
            return result;
        }

        public async Task<List<RuleSetConfiguration>> LoadRuleSetsAsync()
        {
            _ruleSets = new List<RuleSetConfiguration>();
            var files = Directory.GetFiles(_configPath, "*.json");

            foreach (var file in files)
            {
                try
                {
                    var json = File.ReadAllText(file);
                    var ruleSet = _serializationService.Deserialize<RuleSetConfiguration>(json, _jsonConfiguration.serializerSettings);
                    if (ruleSet != null)
                    {
                        // Anything read from the folder is forced to be local, even if its JSON
                        // carries cloud fields.
                        ruleSet.Source = RuleSetSource.Local;
                        ruleSet.CloudId = null;
                        _ruleSets.Add(ruleSet);
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable or malformed file is skipped, and the message goes only to
                    // debug output, not to the logging service.
                    Debug.WriteLine($"Error loading ruleset from {file}: {ex.Message}");
                }
            }

            // Cloud sets are read with the SelvaRen licence, but creating, changing, copying or
            // deleting them requires SelvaRenWorkingPractices.
            if (_licenseCheckerService.IsProductLicensed(ProductName.SelvaRen))
            {
                // LoadCloudRuleSets rethrows its errors, so a cloud failure fails the whole load
                // even though the local sets were already read.
                await LoadCloudRuleSets().ConfigureAwait(true);
            }

            return _ruleSets;
        }

        public async Task<(bool Success, string Message)> SaveRuleSetAsync(RuleSetConfiguration ruleSet)
        {
            try
            {
                if (ruleSet.Source == RuleSetSource.Cloud)
                {
                    if (!_licenseCheckerService.IsProductLicensed(ProductName.SelvaRenWorkingPractices))
                    {
                        return (false, "Cloud administrator rights required");
                    }

                    // A set with a cloud id is updated; one without is created, and the new id is
                    // written onto the passed object so that the next save updates it instead.
                    if (ruleSet.CloudId.HasValue)
                    {
                        var apiKey = _apiKeyStorage.GetApiKey();
                        if (string.IsNullOrEmpty(apiKey))
                        {
                            return (false, "API key not set");
                        }

                        return await _cloudService.UpdateRuleSetAsync(apiKey, ruleSet.CloudId.Value, ruleSet).ConfigureAwait(true);
                    }
                    else
                    {
                        var apiKey = _apiKeyStorage.GetApiKey();
                        if (string.IsNullOrEmpty(apiKey))
                        {
                            return (false, "API key not set");
                        }

                        var response = await _cloudService.CreateRuleSetAsync(apiKey, ruleSet).ConfigureAwait(true);
                        if (response == null)
                        {
                            return (false, "No Response from Cloud Service");
                        }

                        ruleSet.CloudId = response.Id;
                        return (true, "Success");  // CreateRuleSetResponse.Id is a non-nullable int.
                    }
                }
                else
                {
                    // The file name comes from Name, so saving under an existing name overwrites
                    // that file, while a set saved under a new name gets a new file and the old
                    // one stays.
                    var json = _serializationService.Serialize(ruleSet, _jsonConfiguration.serializerSettings);

                    var filePath = Path.Combine(_configPath, $"{ruleSet.Name}.json");
                    File.WriteAllText(filePath, json);
                    return (true, "Success");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error saving rule set '{ruleSet.Name}': {ex.Message}");
                // Any exception, including one from the cloud service, becomes a false result with
                // a generic message; details reach only debug output.
                return (false, "Unknown exception occured");
            }
        }

        private RuleSet BuildRuleSet(RuleSetConfiguration config)
        {
            var ruleSet = new RuleSet(config.Name);
            foreach (var ruleConfig in config.Rules)
            {
                try
                {
                    var ruleType = ruleConfig.RuleType.GetType();
                    // A null from the factory skips the rule silently; an exception while building
                    // it or setting its parameters is logged and skips only that rule, so the set
                    // still builds with the rest.
                    var rule = _ruleFactory.CreateRule(ruleType);
                    if (rule != null)
                    {
                        rule.SetParameters(ruleConfig.Parameters, ruleConfig.Severity);
                        ruleSet.AddRule(rule);
                    }
                }
                catch (Exception ex)
                {
                    _loggingService.LogDiagnostics($"Error constructing rule '{ruleConfig.RuleType.Name}': {ex.Message}");
                }
            }
            // Carrying Source over lets callers tell cloud sets from local ones.
            ruleSet.Source = config.Source;
            return ruleSet;
        }

        private async Task LoadCloudRuleSets()
        {
            try
            {
                var apiKey = _apiKeyStorage.GetApiKey();
                // Without a stored API key, the cloud is skipped quietly and only local sets are
                // returned.
                if (string.IsNullOrEmpty(apiKey))
                {
                    return;
                }

                var cloudRuleSets = await _cloudService.GetRuleSetsAsync(apiKey).ConfigureAwait(true);
                // Cloud sets are appended after local ones without a name check, so a local and a
                // cloud set can share a name.
                foreach (var cloudRuleSet in cloudRuleSets)
                {
                    _ruleSets.Add(cloudRuleSet);
                }
            }
            catch (Exception ex)
            {
                _loggingService.LogDiagnostics($"Error loading cloud rulesets: {ex.Message}");
                // Rethrown after logging, so LoadRuleSetsAsync and GetAvailableRuleSetsAsync
                // surface the failure to their callers.
                throw;
            }
        }
    }
}
