using System;
using System.Collections.Generic;

namespace SelvaRen.Shared.Models
{
    /// <summary>
    /// The findings of one rule set on one file, with their summary.
    /// </summary>
    public class ProcessingReport
    {
        public string FilePath { get; set; }
        public string RuleSetName { get; set; }
        public DateTime GeneratedAt { get; set; } = DateTime.Now;
        public List<ReportFinding> Findings { get; set; } = [];
        public ReportSummary Summary { get; set; }
    }
}
