/*
 * Status and Report raise PropertyChanged when set, so a bound view follows the item. FilePath and
 * RuleSet are init-only and fixed once the item is constructed.
 */
using System.ComponentModel;
using SelvaRen.Processor.Models.Enums;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models;

namespace SelvaRen.Processor.Models
{
    /// <summary>
    /// A design file in the queue, the rule set it is checked with, and how that went.
    /// </summary>
    public class QueueItem : INotifyPropertyChanged
    {
        private QueueItemStatus _status;
        private ProcessingReport _report;

        /// <summary>
        /// The event is null until something subscribes, which is why the setters raise it with
        /// ?.Invoke.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string FilePath { get; init; }
        public RuleSet RuleSet { get; init; }

        public QueueItemStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                // It is raised after the field is stored, so a handler reading Status sees the new
                // value. It fires on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        public ProcessingReport Report
        {
            get => _report;
            set
            {
                _report = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Report)));
            }
        }
    }
}
