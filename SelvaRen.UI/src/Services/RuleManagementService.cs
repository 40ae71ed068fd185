/*
 * Guards and wraps rule set persistence for the UI. Every change first passes CanModifyRuleSet,
 * where local sets are always editable and other sets need the cloud admin product licensed, then
 * goes to the configuration service; outcomes are reported through the notification service, and
 * exceptions are caught and turned into error notifications with false or null results instead of
 * propagating. Adding, removing and updating a rule change the set's list in memory, save the
 * whole set through SaveRuleSetAsync, and undo the change if that save reports failure.
 */
using SelvaRen.Licensing.Configuration;
using SelvaRen.Licensing;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelvaRen.Rules.Models.Enums;

namespace SelvaRen.UI.Services
{
	public class RuleManagementService : IRuleManagementService
	{
		private readonly IRuleConfigurationService _configService;
		private readonly ILicenseCheckerService _licenseCheckerService;
		private readonly ILicenseConfiguration _licenseConfiguration;
		private readonly INotificationService _notificationService;

		public RuleManagementService(
			IRuleConfigurationService configService,
			ILicenseCheckerService licenseCheckerService,
			ILicenseConfiguration licenseConfiguration,
			INotificationService notificationService)
		{
			_configService = configService ?? throw new ArgumentNullException(nameof(configService));
			_licenseCheckerService = licenseCheckerService ?? throw new ArgumentNullException(nameof(licenseCheckerService));
			_licenseConfiguration = licenseConfiguration ?? throw new ArgumentNullException(nameof(licenseConfiguration));
			_notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
		}

		/// <summary>
		/// Calls the license checker on every access, so nothing is cached here between permission
		/// checks.
		/// </summary>
		private bool HasCloudAdminRights =>
			_licenseCheckerService.IsProductLicensed(_licenseConfiguration.CloudAdminProductId);

		public bool CanModifyRuleSet(RuleSetConfiguration ruleSet)
		{
			// A null set is reported as not modifiable, so guarded methods show Permission Denied
			// for it instead of throwing; any source other than Local falls through to the cloud
			// admin check.
			if (ruleSet == null)
			{
				return false;
			}
			// Local rule sets can always be modified
			if (ruleSet.Source == Rules.Models.Enums.RuleSetSource.Local)
			{
				return true;
			}

			// Cloud rule sets require cloud admin rights
			return HasCloudAdminRights;
		}

		public async Task<List<RuleSetConfiguration>> LoadRuleSetsAsync()
		{
			try
			{
				return await _configService.LoadRuleSetsAsync().ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to load rule sets: {ex.Message}");
				// A failed load shows an error and returns an empty list, which callers see the
				// same way as having no rule sets.
				return [];
			}
		}

		public async Task<(bool Success, string message)> SaveRuleSetAsync(RuleSetConfiguration ruleSet)
		{
			// AddRuleAsync, RemoveRuleAsync, UpdateRuleAsync and both create methods all save
			// through here, so this check and these notifications apply to them as well.
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to save this rule set.");
				return (false, "Insufficient permissions");
			}

			try
			{
				var result = await _configService.SaveRuleSetAsync(ruleSet).ConfigureAwait(true);
				// Item1 is the success flag; a failure that the service reports without throwing
				// shows no notification here, only the returned message.
				if (result.Item1)
				{
					_notificationService.ShowSuccess("Rule Set Saved", $"Rule set '{ruleSet.Name}' has been saved.");
				}
				return result;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to save rule set: {ex.Message}");
				return (false, ex.Message);
			}
		}

		public async Task<bool> DeleteRuleSetAsync(RuleSetConfiguration ruleSet)
		{
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to delete this rule set.");
				return false;
			}

			try
			{
				// Success is announced as soon as the delete call completes without throwing;
				// there is no result flag to inspect.
				await _configService.DeleteRuleSetAsync(ruleSet).ConfigureAwait(true);
				_notificationService.ShowSuccess("Rule Set Deleted", $"Rule set '{ruleSet.Name}' has been deleted.");
				return true;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to delete rule set: {ex.Message}");
				return false;
			}
		}

		public async Task<(RuleSetConfiguration RuleSet, bool Success)> CopyRuleSetAsync(RuleSetConfiguration ruleSet, string newName)
		{
			// Permission is checked on the source set, so without cloud admin rights a cloud set
			// cannot be copied at all.
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to copy this rule set.");
				return (null, false);
			}

			try
			{
				var result = await _configService.CopyRuleSetAsync(ruleSet, newName).ConfigureAwait(true);
				// Here Item2 is the success flag, the reverse of the save result's order.
				if (result.Item2)
				{
					_notificationService.ShowSuccess("Rule Set Cloned", $"Rule set '{ruleSet.Name}' has been cloned.");
				}
				return result;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to copy rule set: {ex.Message}");
				return (null, false);
			}
		}

		public async Task<(RuleSetConfiguration RuleSet, bool Created)> CreateLocalRuleSetAsync(RuleSetConfiguration ruleSet)
		{
			// The ?. makes a null rule set fail the first test, so the Description check never
			// dereferences null; the set keeps whatever Source it already has.
			if(string.IsNullOrEmpty(ruleSet?.Name) || string.IsNullOrEmpty(ruleSet.Description))
			{
				_notificationService.ShowError("Validation Error", "Please make sure to enter a Name and Description for your Rule Set");
				return (null,false);
			}

			// SaveRuleSetAsync still applies the permission check, so a set whose Source is not
			// Local needs cloud admin rights even here.
			var saveResult = await SaveRuleSetAsync(ruleSet).ConfigureAwait(true);
			return (saveResult.Success ? ruleSet : null, saveResult.Success);

		}

		public async Task<(RuleSetConfiguration RuleSet, bool Created)> CreateCloudRuleSetAsync(RuleSetConfiguration ruleSet)
		{
			// Rights are checked before validation, so a user without them sees Permission Denied
			// even with an empty name.
			if (!HasCloudAdminRights)
			{
				_notificationService.ShowError("Permission Denied", "You need cloud administrator rights to create cloud rule sets.");
				return (null, false);
			}
			if (string.IsNullOrEmpty(ruleSet?.Name) || string.IsNullOrEmpty(ruleSet.Description))
			{
				_notificationService.ShowError("Validation Error", "Please make sure to enter a Name and Description for your Rule Set");
				return (null, false);
			}


			// Source is forced to Cloud before saving and stays Cloud on the caller's object even
			// if the save fails; SaveRuleSetAsync then checks the admin rights again.
			ruleSet.Source = Rules.Models.Enums.RuleSetSource.Cloud;
			var saveResult = await SaveRuleSetAsync(ruleSet).ConfigureAwait(true);
			return (saveResult.Success ? ruleSet : null, saveResult.Success);
		}

		public async Task<bool> AddRuleAsync(RuleConfiguration rule, RuleSetConfiguration ruleSet)
		{
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to add rules to this rule set.");
				return false;
			}

			try
			{
				// A null rule, parameters or rule type is rejected before the list is touched, so
				// nothing needs undoing.
				if (rule?.Parameters == null || rule.RuleType == null)
				{
					_notificationService.ShowError("Error", "Something went wrong with adding the new rule.");
					return false;
				}

				// The collection is changed before saving, and taken back if the save fails.
				ruleSet.Rules.Add(rule);
				var saved = (await SaveRuleSetAsync(ruleSet).ConfigureAwait(true)).Success;
				if (!saved)
					ruleSet.Rules.Remove(rule);
				return saved;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to add rule: {ex.Message}");
				return false;
			}
		}

		public async Task<bool> RemoveRuleAsync(RuleConfiguration rule, RuleSetConfiguration ruleSet)
		{
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to remove rules from this rule set.");
				return false;
			}

			try
			{
				// Removing a rule that is not in the list changes nothing, but the rule set is
				// still saved. A removed rule is put back if the save fails.
				var ruleIndex = ruleSet.Rules.IndexOf(rule);
				ruleSet.Rules.Remove(rule);
				var saved = (await SaveRuleSetAsync(ruleSet).ConfigureAwait(true)).Success;
				// Reinserting at the recorded index restores the rule's original position rather
				// than appending it.
				if (!saved && ruleIndex != -1)
					ruleSet.Rules.Insert(ruleIndex, rule);
				return saved;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to remove rule: {ex.Message}");
				return false;
			}
		}

		public async Task<bool> UpdateRuleAsync(RuleConfiguration oldRule, RuleConfiguration newRule, RuleSetConfiguration ruleSet)
		{
			if (!CanModifyRuleSet(ruleSet))
			{
				_notificationService.ShowError("Permission Denied", "You need appropriate rights to update rules in this rule set.");
				return false;
			}

			try
			{
				// IndexOf must find oldRule in ruleSet.Rules; the old rule is located before the
				// new one is validated, so a missing old rule is reported first.
				var ruleIndex = ruleSet.Rules.IndexOf(oldRule);
				if (ruleIndex == -1)
				{
					_notificationService.ShowError("Error", "Could not find the rule to update.");
					return false;
				}
				if (newRule?.Parameters == null || newRule.RuleType == null)
				{
					_notificationService.ShowError("Error", "Something went wrong with updating the rule.");
					return false;
				}

				// The rule is replaced in place, so its position in the list is kept, and the old
				// rule is put back if the save fails.
				ruleSet.Rules[ruleIndex] = newRule;
				var saved = (await SaveRuleSetAsync(ruleSet).ConfigureAwait(true)).Success;
				if (!saved)
					ruleSet.Rules[ruleIndex] = oldRule;
				return saved;
			}
			catch (Exception ex)
			{
				_notificationService.ShowError("Error", $"Failed to update rule: {ex.Message}");
				return false;
			}
		}
	}
}
