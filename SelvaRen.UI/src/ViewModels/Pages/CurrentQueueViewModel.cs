using System.Linq;
using System.Windows.Input;
using SelvaRen.UI.Factories;
using SelvaRen.UI.Services;
using SelvaRen.Processor.Models;
using SelvaRen.Processor.Models.Enums;
using SelvaRen.Processor.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SelvaRen.UI.ViewModels.Pages
{
    /// <summary>
    /// Page view model that mirrors the queue service's items and keeps per-status counts and a
    /// summary line. It refreshes those values on a timer, on queue service events, and after each
    /// clear.
    /// </summary>
    public class CurrentQueueViewModel : ViewModel
    {
        #region Services

        private readonly INotificationService _notificationService;
        private readonly IQueueService _queueService;
        private readonly ITimerService _timerService;
        private readonly ICommandFactory _commandFactory;
        private readonly IReportService _reportService;

        #endregion

        #region Properties

        private int _errorItems;
        private int _failedItems;
        private int _inProgressItems;
        private int _passedItems;
        private ObservableCollection<QueueItem> _queueItems;
        private string _queueSummary;
        private int _totalItems;

        /// <summary>
        /// Gets or sets the collection of items to be processed.
        /// </summary>
        public ObservableCollection<QueueItem> QueueItems
        {
            get => _queueItems;
            set
            {
                // A change notification is raised only when the reference changes. Setting the
                // same collection again does not rebind the view.
                if (_queueItems != value)
                {
                    _queueItems = value;
                    OnPropertyChanged(nameof(QueueItems));
                }
            }
        }

        /// <summary>
        /// Gets or sets the summary information about the queue.
        /// </summary>
        public string QueueSummary
        {
            get => _queueSummary;
            set
            {
                if (_queueSummary != value)
                {
                    _queueSummary = value;
                    OnPropertyChanged(nameof(QueueSummary));
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of items in the queue.
        /// </summary>
        public int TotalItems
        {
            get => _totalItems;
            set
            {
                if (_totalItems != value)
                {
                    _totalItems = value;
                    OnPropertyChanged(nameof(TotalItems));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of items currently being processed.
        /// </summary>
        public int InProgressItems
        {
            get => _inProgressItems;
            set
            {
                if (_inProgressItems != value)
                {
                    _inProgressItems = value;
                    OnPropertyChanged(nameof(InProgressItems));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of items that have passed processing.
        /// </summary>
        public int PassedItems
        {
            get => _passedItems;
            set
            {
                if (_passedItems != value)
                {
                    _passedItems = value;
                    OnPropertyChanged(nameof(PassedItems));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of items that have failed processing.
        /// </summary>
        public int FailedItems
        {
            get => _failedItems;
            set
            {
                if (_failedItems != value)
                {
                    _failedItems = value;
                    OnPropertyChanged(nameof(FailedItems));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of items that had errors during processing.
        /// </summary>
        public int ErrorItems
        {
            get => _errorItems;
            set
            {
                if (_errorItems != value)
                {
                    _errorItems = value;
                    OnPropertyChanged(nameof(ErrorItems));
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command to clear all items from the queue.
        /// </summary>
        public ICommand ClearAllCommand { get; }

        /// <summary>
        /// Gets the command to clear only items that passed processing.
        /// </summary>
        public ICommand ClearPassedCommand { get; }

        /// <summary>
        /// Gets the command to view the report for a specific queue item.
        /// </summary>
        /// <remarks>
        /// The command accepts a QueueItem parameter and opens its associated report.
        /// </remarks>
        public ICommand ViewReportCommand { get; }

        /// <summary>
        /// Gets the command to generate a consolidated report for all items in the queue.
        /// </summary>
        /// <remarks>
        /// The command generates a single report that summarizes the results of all processed items.
        /// </remarks>
        public ICommand GenerateAllReportsCommand { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the CurrentQueueViewModel class.
        /// </summary>
        /// <param name="timerService">The timer service for periodic updates.</param>
        /// <param name="queueService">The service managing the processing queue.</param>
        /// <param name="commandFactory">The factory for creating commands.</param>
        /// <param name="notificationService">The service for displaying notifications.</param>
        /// <param name="reportService">The service for generating and viewing reports.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any of the required services are null.
        /// </exception>
        public CurrentQueueViewModel(
            ITimerService timerService,
            IQueueService queueService,
            ICommandFactory commandFactory,
            INotificationService notificationService,
            IReportService reportService)
        {
            // Every dependency is checked before any command, timer or subscription is set up, so
            // a missing service stops construction before anything starts.
            _timerService = timerService ?? throw new ArgumentNullException(nameof(timerService));
            _queueService = queueService ?? throw new ArgumentNullException(nameof(queueService));
            _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            _commandFactory = commandFactory ?? throw new ArgumentNullException(nameof(commandFactory));
            _reportService = reportService ?? throw new ArgumentNullException(nameof(reportService));

            // The second argument is passed as null for every command, so the factory decides
            // whether each command can run.
            ClearAllCommand = _commandFactory.CreateCommand(ClearAll, null);
            ClearPassedCommand = _commandFactory.CreateCommand(ClearPassed, null);
            ViewReportCommand = _commandFactory.CreateAsyncCommand<QueueItem>(ViewReport, null);
            GenerateAllReportsCommand = _commandFactory.CreateAsyncCommand(GenerateAllReports, null);

            // The timer is started and the event subscription is made before the first refresh.
            // The refresh at the end of the constructor fills the counts straight away instead of
            // leaving them at zero until the first tick.
            InitializeTimer();
            SubscribeToEvents();
            UpdateQueueStats();
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// Clears all items from the processing queue.
        /// </summary>
        /// <remarks>
        /// This operation removes all items regardless of their status.
        /// </remarks>
        public void ClearAll()
        {
            // This clears the collection obtained from the queue service, so the removal applies
            // to that shared instance as well as to this page.
            QueueItems.Clear();
            _notificationService.ShowSuccess(
                "Queue Cleared",
                "All items have been removed from the queue.");
            // Stats are refreshed right away instead of waiting for the next timer tick, so the
            // counts and summary show an empty queue at once.
            UpdateQueueStats();
        }

        /// <summary>
        /// Clears only the items that have successfully passed processing.
        /// </summary>
        /// <remarks>
        /// This operation removes only items with a Passed status, leaving failed or
        /// error items in the queue for review.
        /// </remarks>
        public void ClearPassed()
        {
            // The matches are copied into a list before any removal, because removing from the
            // ObservableCollection while enumerating it through Where would throw during
            // enumeration.
            var passedItems = QueueItems.Where(x => x.Status == QueueItemStatus.Passed).ToList();
            foreach (var item in passedItems)
            {
                QueueItems.Remove(item);
            }
            _notificationService.ShowSuccess(
                "Queue Cleaned",
                $"Removed {passedItems.Count} items from the queue.");
            UpdateQueueStats();
        }

        /// <summary>
        /// Asynchronously displays the report for a specific queue item.
        /// </summary>
        /// <param name="item">The queue item whose report should be displayed.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task ViewReport(QueueItem item)
        {
            // Items without a report, and a null command parameter, are ignored quietly, so the
            // command does nothing for items whose report is not ready yet.
            if (item?.Report != null)
            {
                // Capturing the context brings the continuation back to the UI thread, which any
                // code added after this await will rely on.
                await _reportService.ViewReport(item.Report)
                    .ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Asynchronously generates and displays a consolidated report for all items in the queue.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task GenerateAllReports()
        {
            // The whole current collection is passed, whatever the status of each item, including
            // items still processing.
            await _reportService.ViewConsolidatedReport(QueueItems)
                .ConfigureAwait(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the timer that controls periodic updates of the queue status.
        /// </summary>
        private void InitializeTimer()
        {
            // A one-second poll recounts statuses that change on existing items even when the
            // queue service raises no event for them.
            _timerService.SetInterval(TimeSpan.FromSeconds(1));
            // This handler, and the one added to the queue service's event, keep this view model
            // reachable from those services for as long as they live. Nothing shown here ever
            // unsubscribes them.
            _timerService.Tick += OnTimerTick;
            _timerService.Start();
        }

        /// <summary>
        /// Handles queue status change events from the queue service.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">Event arguments containing the status change information.</param>
        private void OnQueueStatusChanged(object sender, QueueStatusChangedEventArgs e)
        {
            // The event arguments are not read. Any status change leads to a full recount.
            UpdateQueueStats();
        }

        /// <summary>
        /// Handles timer tick events by updating queue statistics.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">Event arguments associated with the tick.</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateQueueStats();
        }

        /// <summary>
        /// Subscribes to service events.
        /// </summary>
        private void SubscribeToEvents()
        {
            _queueService.QueueStatusChanged += OnQueueStatusChanged;
        }

        /// <summary>
        /// Updates all queue statistics including counts and summary information.
        /// </summary>
        private void UpdateQueueStats()
        {
            // Each refresh re-reads the collection from the queue service. When the service
            // returns the same instance, the setter's reference check skips the QueueItems change
            // notification, and only the counts below can raise events.
            QueueItems = _queueService.QueueItems;
            // The counts are rebuilt from scratch on every call and never adjusted step by step,
            // so they always match the collection at the moment of the call. Items with any status
            // other than the four counted here are included in TotalItems but in no other count.
            TotalItems = QueueItems.Count;
            InProgressItems = QueueItems.Count(x => x.Status == QueueItemStatus.Processing);
            PassedItems = QueueItems.Count(x => x.Status == QueueItemStatus.Passed);
            FailedItems = QueueItems.Count(x => x.Status == QueueItemStatus.Failed);
            ErrorItems = QueueItems.Count(x => x.Status == QueueItemStatus.Error);

            // The summary is built after all five counts are assigned, so it always reflects this
            // refresh. With 10 items, of which 2 are processing, 5 passed, 2 failed and 1 errored,
            // it reads "10 total items • 2 in progress • 5 passed • 2 failed • 1 with errors".
            QueueSummary = $"{TotalItems} total items • {InProgressItems} in progress • {PassedItems} passed • {FailedItems} failed • {ErrorItems} with errors";
        }

        #endregion
    }
}
