/*
 * Item states; QueueService moves an item from Queued through Processing to Passed, Failed or
 * Error.
 */
namespace SelvaRen.Processor.Models.Enums
{
    public enum QueueItemStatus
    {
        Queued,
        Processing,
        Passed,
        Failed,
        Error
    }
}
