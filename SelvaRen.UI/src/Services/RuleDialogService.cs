/*
 * Shows the add and edit dialogs for rules and rule sets. Each method gets a view model from the
 * view-model factory, wraps it in a view from the view factory, shows that view in a Save/Cancel
 * content dialog, and returns the view model's data with a flag that is true only when Save, the
 * primary button, closed it. The data comes back on Cancel too, so callers must check the flag
 * first.
 */
using SelvaRen.Rules.Configuration;
using SelvaRen.UI.Factories;
using SelvaRen.UI.Views.Dialogs;
using System;
using System.Threading.Tasks;
using Wpf.Ui;
using Wpf.Ui.Extensions;

namespace SelvaRen.UI.Services
{
	public class RuleDialogService : IRuleDialogService
	{
		private readonly IContentDialogService _contentDialogService;
		private readonly IDialogViewFactory _dialogViewFactory;
		private readonly IDialogViewModelFactory _viewModelFactory;

		public RuleDialogService(
			IContentDialogService contentDialogService,
			IDialogViewModelFactory viewModelFactory,
			IDialogViewFactory dialogViewFactory)
		{
			_contentDialogService = contentDialogService ?? throw new ArgumentNullException(nameof(contentDialogService));
			_viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
			_dialogViewFactory = dialogViewFactory ?? throw new ArgumentNullException(nameof(dialogViewFactory));
		}

		public async Task<(RuleConfiguration Rule, bool Confirmed)> ShowAddRuleDialogAsync()
		{
			var dialogViewModel = _viewModelFactory.CreateAddEditRuleDialogViewModel();
			var dialog = _dialogViewFactory.CreateAddEditRuleDialog(dialogViewModel);

			// ConfigureAwait(true) resumes on the captured UI context, so the view model is read
			// back on the thread that owns the dialog.
			var result = await _contentDialogService.ShowSimpleDialogAsync(
				new SimpleContentDialogCreateOptions
				{
					Title = "Add Rule",
					Content = dialog,
					PrimaryButtonText = "Save",
					CloseButtonText = "Cancel"
				}
			).ConfigureAwait(true);
			// PrepareRuleConfiguration runs whichever button was pressed, building a rule from
			// whatever the fields hold at close.
			return (dialogViewModel.PrepareRuleConfiguration(), result == Wpf.Ui.Controls.ContentDialogResult.Primary);
		}

		public async Task<(RuleSetConfiguration RuleSet, bool Confirmed)> ShowAddRuleSetDialogAsync(bool isCloud = false)
		{
			var dialogViewModel = _viewModelFactory.CreateAddEditRuleSetDialogViewModel();
			var dialog = _dialogViewFactory.CreateAddEditRuleSetDialog(dialogViewModel);

			var result = await _contentDialogService.ShowSimpleDialogAsync(
				new SimpleContentDialogCreateOptions
				{
					Title = isCloud ? "Create New Cloud Rule Set" : "Create New Rule Set",
					Content = dialog,
					PrimaryButtonText = "Save",
					CloseButtonText = "Cancel"
				}
			).ConfigureAwait(true);

			// Source is set to Cloud after the dialog closes, even on Cancel; with isCloud false,
			// the source is left as the new view model set it.
			var ruleSet = dialogViewModel.NewRuleSet;
			if (isCloud)
			{
				ruleSet.Source = Rules.Models.Enums.RuleSetSource.Cloud;
			}
			return (ruleSet, result == Wpf.Ui.Controls.ContentDialogResult.Primary);
		}

		public async Task<(RuleConfiguration Rule, bool Confirmed)> ShowEditRuleDialogAsync(RuleConfiguration existingRule)
		{
			var dialogViewModel = _viewModelFactory.CreateAddEditRuleDialogViewModel();
			// Filling the view model before its view is built lets the dialog open with the
			// existing rule's values.
			dialogViewModel.InitializeFromExisting(existingRule);

			var dialog = _dialogViewFactory.CreateAddEditRuleDialog(dialogViewModel);

			var result = await _contentDialogService.ShowSimpleDialogAsync(
				new SimpleContentDialogCreateOptions
				{
					Title = "Edit Rule",
					Content = dialog,
					PrimaryButtonText = "Save",
					CloseButtonText = "Cancel"
				}
			).ConfigureAwait(true);

			return (dialogViewModel.PrepareRuleConfiguration(), result == Wpf.Ui.Controls.ContentDialogResult.Primary);
		}

		public async Task<(RuleSetConfiguration RuleSet, bool Confirmed)> ShowEditRuleSetDialogAsync(RuleSetConfiguration existingRuleSet)
		{
			// The factory copies the existing set's fields into NewRuleSet, with Rules in a new
			// collection, so adding or removing rules in the dialog leaves existingRuleSet's list
			// unchanged.
			var dialogViewModel = _viewModelFactory.CreateAddEditRuleSetDialogViewModelFromExisting(existingRuleSet);
			var dialog = _dialogViewFactory.CreateAddEditRuleSetDialog(dialogViewModel);

			var result = await _contentDialogService.ShowSimpleDialogAsync(
				new SimpleContentDialogCreateOptions
				{
					Title = "Edit Rule Set",
					Content = dialog,
					PrimaryButtonText = "Save",
					CloseButtonText = "Cancel"
				}
			).ConfigureAwait(true);

			// The copy is returned, not existingRuleSet, so applying or saving the changes is left
			// to the caller.
			return (dialogViewModel.NewRuleSet, result == Wpf.Ui.Controls.ContentDialogResult.Primary);
		}
	}
}
