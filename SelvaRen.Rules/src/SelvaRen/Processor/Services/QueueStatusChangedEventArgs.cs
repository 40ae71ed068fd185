/*
 * Carries the queue item whose Status QueueService has just set.
 */
using System;
using SelvaRen.Processor.Models;

namespace SelvaRen.Processor.Services
{
    public class QueueStatusChangedEventArgs(QueueItem item) : EventArgs
    {
        public QueueItem Item { get; } = item;
    }
}
