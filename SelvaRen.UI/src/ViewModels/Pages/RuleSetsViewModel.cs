/*
 * Backs the Rule Sets page. Each command built in the constructor runs one async method that shows
 * a rule dialog, passes the result to rule management and, on success, updates RuleSets,
 * SelectedRuleSet or the Rules list. RuleSets stays empty until LoadRuleSetsAsync runs, which
 * MainWindow calls when it loads. SelectedRuleSet is the state the commands share, and a change to
 * it also raises a change for Rules. The two check commands find a file, either the active design
 * file or a copied-out ProjectWise document, and queue it with the stored set whose name matches
 * the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bentley.MstnPlatformNET;
using SelvaRen.Processor.Services;
using SelvaRen.Projectwise;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Models.Enums;
using SelvaRen.Rules.Services;
using SelvaRen.UI.Factories;
using SelvaRen.UI.Services;

namespace SelvaRen.UI.ViewModels.Pages
{
    /// <summary>
    /// The Rule Sets page: lists the rule sets and the selected set's rules, hands their creation,
    /// editing, copying and deletion to the rule dialogs and rule management, and queues the active
    /// design file or a ProjectWise document with the selected set.
    /// </summary>
    public class RuleSetsViewModel : ViewModel
    {
        private readonly IRuleManagementService _ruleManagementService;
        private readonly IRuleDialogService _ruleDialogService;
        private readonly IRuleConfigurationService _ruleConfigurationService;
        private readonly IQueueService _queueService;
        private readonly IProjectWiseService _projectWiseService;
        private readonly INotificationService _notificationService;
        /// <summary>
        /// Empty until LoadRuleSetsAsync replaces the whole collection; the commands add, replace
        /// or remove items in it in place.
        /// </summary>
        private ObservableCollection<RuleSetConfiguration> _ruleSets = [];
        private RuleSetConfiguration _selectedRuleSet;
        private RuleConfiguration _selectedRule;

        public RuleSetsViewModel(
            IRuleManagementService ruleManagementService,
            IRuleDialogService ruleDialogService,
            IRuleConfigurationService ruleConfigurationService,
            IQueueService queueService,
            IProjectWiseService projectWiseService,
            INotificationService notificationService,
            ICommandFactory commandFactory)
        {
            // A missing service fails here at construction rather than when a command first runs.
            _ruleManagementService = ruleManagementService ?? throw new ArgumentNullException(nameof(ruleManagementService));
            _ruleDialogService = ruleDialogService ?? throw new ArgumentNullException(nameof(ruleDialogService));
            _ruleConfigurationService = ruleConfigurationService ?? throw new ArgumentNullException(nameof(ruleConfigurationService));
            _queueService = queueService ?? throw new ArgumentNullException(nameof(queueService));
            _projectWiseService = projectWiseService ?? throw new ArgumentNullException(nameof(projectWiseService));
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));

            RefreshCommand = commandFactory.CreateAsyncCommand(LoadRuleSetsAsync, null);
            // Both create commands share one method; the flag is passed to the dialog and also
            // picks the cloud or the local creation call.
            CreateLocalRuleSetCommand = commandFactory.CreateAsyncCommand(() => CreateRuleSetAsync(false), null);
            CreateCloudRuleSetCommand = commandFactory.CreateAsyncCommand(() => CreateRuleSetAsync(true), null);
            EditRuleSetCommand = commandFactory.CreateAsyncCommand(EditRuleSetAsync, null);
            CopyRuleSetCommand = commandFactory.CreateAsyncCommand(CopyRuleSetAsync, null);
            DeleteRuleSetCommand = commandFactory.CreateAsyncCommand(DeleteRuleSetAsync, null);
            AddRuleCommand = commandFactory.CreateAsyncCommand(AddRuleAsync, null);
            EditRuleCommand = commandFactory.CreateAsyncCommand(EditRuleAsync, null);
            RemoveRuleCommand = commandFactory.CreateAsyncCommand(RemoveRuleAsync, null);
            CheckActiveFileCommand = commandFactory.CreateAsyncCommand(CheckActiveFileAsync, null);
            CheckProjectWiseDocumentCommand = commandFactory.CreateAsyncCommand(CheckProjectWiseDocumentAsync, null);
        }

        public ObservableCollection<RuleSetConfiguration> RuleSets
        {
            get => _ruleSets;
            private set => SetProperty(ref _ruleSets, value);
        }

        public RuleSetConfiguration SelectedRuleSet
        {
            get => _selectedRuleSet;
            set
            {
                // SetProperty returns false when the value is unchanged, so Rules is raised only
                // when the selection really changes.
                if (SetProperty(ref _selectedRuleSet, value))
                {
                    OnPropertyChanged(nameof(Rules));
                }
            }
        }

        /// <summary>A new list on every read, so the view shows the rules as they are now.</summary>
        public List<RuleConfiguration> Rules => SelectedRuleSet?.Rules.ToList() ?? [];

        public RuleConfiguration SelectedRule
        {
            get => _selectedRule;
            set => SetProperty(ref _selectedRule, value);
        }

        public ICommand RefreshCommand { get; }
        public ICommand CreateLocalRuleSetCommand { get; }
        public ICommand CreateCloudRuleSetCommand { get; }
        public ICommand EditRuleSetCommand { get; }
        public ICommand CopyRuleSetCommand { get; }
        public ICommand DeleteRuleSetCommand { get; }
        public ICommand AddRuleCommand { get; }
        public ICommand EditRuleCommand { get; }
        public ICommand RemoveRuleCommand { get; }
        public ICommand CheckActiveFileCommand { get; }
        public ICommand CheckProjectWiseDocumentCommand { get; }

        public async Task LoadRuleSetsAsync()
        {
            // ConfigureAwait(true) here and below keeps each continuation on the UI context, so
            // collection and property changes happen on the UI thread. The collection is replaced
            // rather than refilled, so the private setter raises RuleSets and the view rebinds.
            RuleSets = new ObservableCollection<RuleSetConfiguration>(await _ruleManagementService.LoadRuleSetsAsync().ConfigureAwait(true));
        }

        private async Task CreateRuleSetAsync(bool isCloud)
        {
            // A cancelled dialog ends here and nothing is created.
            var (ruleSet, confirmed) = await _ruleDialogService.ShowAddRuleSetDialogAsync(isCloud).ConfigureAwait(true);
            if (!confirmed)
                return;

            // On failure the list and the selection stay as they were.
            var (created, success) = isCloud
                ? await _ruleManagementService.CreateCloudRuleSetAsync(ruleSet).ConfigureAwait(true)
                : await _ruleManagementService.CreateLocalRuleSetAsync(ruleSet).ConfigureAwait(true);
            if (success)
            {
                // The set is added first and then selected, so the new selection is already an
                // item of RuleSets.
                RuleSets.Add(created);
                SelectedRuleSet = created;
            }
        }

        /// <summary>
        /// Saves the edited copy in place of the selected set; a new name first gets the name and
        /// description check of a new set, and a local set saved under it leaves its old file,
        /// which is deleted.
        /// </summary>
        private async Task EditRuleSetAsync()
        {
            // Captured before the dialog's await, so the set that gets replaced is the one that
            // was edited, even if the selection changes meanwhile.
            var original = SelectedRuleSet;
            if (original == null)
                return;

            var (edited, confirmed) = await _ruleDialogService.ShowEditRuleSetDialogAsync(original).ConfigureAwait(true);
            // A changed name sends the edited set through CreateLocalRuleSetAsync and its Created
            // result decides; an unchanged name uses SaveRuleSetAsync and its Success. For
            // example, renaming "Roads" to "Main Roads" creates "Main Roads", and if that fails
            // the method returns with the old set untouched.
            if (!confirmed || !(edited.Name != original.Name
                    ? (await _ruleManagementService.CreateLocalRuleSetAsync(edited).ConfigureAwait(true)).Created
                    : (await _ruleManagementService.SaveRuleSetAsync(edited).ConfigureAwait(true)).Success))
                return;

            // Runs only after the create succeeded, so a failed create never deletes the old file;
            // cloud sets are never deleted here.
            if (edited.Source == RuleSetSource.Local && edited.Name != original.Name)
                await _ruleManagementService.DeleteRuleSetAsync(original).ConfigureAwait(true);

            // Replacing at the original's index keeps the set in its place in the list.
            RuleSets[RuleSets.IndexOf(original)] = edited;
            SelectedRuleSet = edited;
        }

        private async Task CopyRuleSetAsync()
        {
            if (SelectedRuleSet == null)
                return;

            // The copy's name is built from the source's, e.g. "Roads" gives "Roads - Copy"; this
            // method does no check that the name is free.
            var (copy, success) = await _ruleManagementService.CopyRuleSetAsync(SelectedRuleSet, SelectedRuleSet.Name + " - Copy").ConfigureAwait(true);
            if (success)
            {
                RuleSets.Add(copy);
                SelectedRuleSet = copy;
            }
        }

        private async Task DeleteRuleSetAsync()
        {
            // The set leaves the list only when the service reports the delete succeeded;
            // SelectedRuleSet is not cleared here.
            if (SelectedRuleSet != null && await _ruleManagementService.DeleteRuleSetAsync(SelectedRuleSet).ConfigureAwait(true))
                RuleSets.Remove(SelectedRuleSet);
        }

        private async Task AddRuleAsync()
        {
            if (SelectedRuleSet == null)
                return;

            var (rule, confirmed) = await _ruleDialogService.ShowAddRuleDialogAsync().ConfigureAwait(true);
            if (confirmed)
            {
                // Rules is a copy built on each read, so it must be raised after the service
                // changes the set, or the view keeps the old list.
                await _ruleManagementService.AddRuleAsync(rule, SelectedRuleSet).ConfigureAwait(true);
                OnPropertyChanged(nameof(Rules));
            }
        }

        private async Task EditRuleAsync()
        {
            if (SelectedRuleSet == null || SelectedRule == null)
                return;

            var (rule, confirmed) = await _ruleDialogService.ShowEditRuleDialogAsync(SelectedRule).ConfigureAwait(true);
            if (confirmed)
            {
                // The service gets the selected rule, the dialog's result and the set, in that
                // order.
                await _ruleManagementService.UpdateRuleAsync(SelectedRule, rule, SelectedRuleSet).ConfigureAwait(true);
                OnPropertyChanged(nameof(Rules));
            }
        }

        private async Task RemoveRuleAsync()
        {
            if (SelectedRuleSet == null || SelectedRule == null)
                return;

            // Removes at once, with no confirmation dialog.
            await _ruleManagementService.RemoveRuleAsync(SelectedRule, SelectedRuleSet).ConfigureAwait(true);
            OnPropertyChanged(nameof(Rules));
        }

        private async Task CheckActiveFileAsync()
        {
            // A null active file means no design file is open, and the user gets an error instead
            // of a queued item.
            var activeFile = Session.Instance.GetActiveDgnFile();
            if (activeFile == null)
            {
                _notificationService.ShowError("No Active File", "There is no design file open to check.");
                return;
            }

            await QueueAsync(activeFile.GetFileName()).ConfigureAwait(true);
        }

        private async Task CheckProjectWiseDocumentAsync()
        {
            // Both ids start at 0 and are filled by SelectDocument through ref.
            int projectId = 0, documentId = 0;
            // The calls short-circuit: login is tried only after initialisation succeeds and the
            // picker only after login; any false result ends the command without a notification.
            if (!_projectWiseService.Initialize() || !_projectWiseService.Login() || !_projectWiseService.SelectDocument(ref projectId, ref documentId))
                return;

            var filePath = _projectWiseService.CopyOutDocument(projectId, documentId);
            // A null or empty path means nothing was copied out, and nothing is queued.
            if (!string.IsNullOrEmpty(filePath))
                await QueueAsync(filePath).ConfigureAwait(true);
        }

        /// <summary>Queues the file with the selected rule set, built with its rules.</summary>
        private async Task QueueAsync(string filePath)
        {
            // Only the selection's name is used; the set is looked up again among those the
            // configuration service returns. With selection "Roads" and stored sets "Roads" and
            // "Bridges", the stored "Roads" is queued; a name with no stored match gives the same
            // error as no selection.
            var name = SelectedRuleSet?.Name;
            var ruleSet = name == null ? null : (await _ruleConfigurationService.GetAvailableRuleSetsAsync().ConfigureAwait(true)).FirstOrDefault(r => r.Name == name);
            if (ruleSet == null)
            {
                _notificationService.ShowError("No Rule Set", "Select a rule set to check the file with.");
                return;
            }

            _queueService.AddToQueue(filePath, ruleSet);
        }
    }
}
