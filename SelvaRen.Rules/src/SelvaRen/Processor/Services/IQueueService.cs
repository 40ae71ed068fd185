using System;
using System.Collections.ObjectModel;
using SelvaRen.Processor.Models;
using SelvaRen.Rules.Models;

namespace SelvaRen.Processor.Services
{
    public interface IQueueService
    {
        ObservableCollection<QueueItem> QueueItems { get; }

        event EventHandler<QueueStatusChangedEventArgs> QueueStatusChanged;

        /// <summary>Queues a design file and checks it with the rule set.</summary>
        QueueItem AddToQueue(string filePath, RuleSet ruleSet);
    }
}
