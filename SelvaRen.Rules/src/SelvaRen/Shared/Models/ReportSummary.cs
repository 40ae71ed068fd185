using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Shared.Models
{
    /// <summary>
    /// Counts of a report: passed findings, and failed findings per severity.
    /// </summary>
    public class ReportSummary
    {
        public int PassedFindings { get; set; }
        public FindingResult OverallResult { get; set; }
        public int TotalFindings { get; set; }
        public int CriticalFindings { get; set; }
        public int MajorFindings { get; set; }
        public int MinorFindings { get; set; }
    }
}
