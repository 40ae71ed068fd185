using System;
using System.Collections.ObjectModel;
using Bentley.DgnPlatformNET;
using SelvaRen.Logging;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Processor.Models;
using SelvaRen.Processor.Models.Enums;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Processor.Services
{
    /// <summary>
    /// Checks each design file as it is queued: opens it through the platform, runs the rule set
    /// on it and keeps the report. A file that can't be opened, or a rule that throws, leaves the
    /// item in Error with the reason in the log.
    /// </summary>
    public class QueueService(ILoggingService loggingService) : IQueueService
    {
        public ObservableCollection<QueueItem> QueueItems { get; } = [];

        public event EventHandler<QueueStatusChangedEventArgs> QueueStatusChanged;

        public QueueItem AddToQueue(string filePath, RuleSet ruleSet)
        {
            var item = new QueueItem { FilePath = filePath, RuleSet = ruleSet };
            QueueItems.Add(item);
            SetStatus(item, QueueItemStatus.Queued);
            SetStatus(item, QueueItemStatus.Processing);

            try
            {
                var dgnFile = DgnFile.Create(DgnDocument.CreateForLocalFile(filePath), DgnFileOpenMode.ReadOnly);
                var status = dgnFile.LoadDgnFile(out _);
                if (status != StatusInt.Success)
                {
                    throw new InvalidOperationException($"The design file could not be opened ({status}).");
                }

                item.Report = ruleSet.ValidateFile(new DgnFileAdapter(dgnFile));
                SetStatus(item, item.Report.Summary.OverallResult == FindingResult.Pass ? QueueItemStatus.Passed : QueueItemStatus.Failed);
            }
            catch (Exception ex)
            {
                loggingService.LogDiagnostics($"Error processing '{filePath}' with rule set '{ruleSet.Name}': {ex.Message}");
                SetStatus(item, QueueItemStatus.Error);
            }

            return item;
        }

        private void SetStatus(QueueItem item, QueueItemStatus status)
        {
            item.Status = status;
            QueueStatusChanged?.Invoke(this, new QueueStatusChangedEventArgs(item));
        }
    }
}
