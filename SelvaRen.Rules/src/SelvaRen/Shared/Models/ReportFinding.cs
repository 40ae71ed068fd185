using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Shared.Models
{
    /// <summary>
    /// The outcome of one rule on one file.
    /// </summary>
    public class ReportFinding
    {
        public FindingResult Result { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public FindingSeverity Severity { get; set; }
        public string ElementId { get; set; }
        public string Recommendation { get; set; }
    }
}
