/*
 * Outcome of a finding; QueueService treats an OverallResult of Pass as Passed.
 */
namespace SelvaRen.Shared.Models.Enums
{
    public enum FindingResult
    {
        Pass,
        Fail
    }
}
