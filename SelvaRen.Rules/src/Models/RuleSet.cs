/*
 * Groups configured rules under a name and runs all of them against one drawing file, collecting
 * their findings into a report with a summary. The rules must already carry their parameters and
 * severities, because each finding takes its severity from its rule.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Rules.Models.Enums;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Models
{
    public class RuleSet(string name)
    {
        private readonly List<RuleBase> _rules = [];
        public string Name { get; } = name;
        
        public RuleSetSource Source { get; set; }

        public void AddRule(RuleBase rule)
        {
            _rules.Add(rule);
        }

        /// <summary>
        /// The file must not be null, since its path is copied into the report before any rule
        /// runs.
        /// </summary>
        public ProcessingReport ValidateFile(ICADFile file)
        {
            var report = new ProcessingReport
            {
                FilePath = file.FilePath,
                RuleSetName = Name
            };

            // Select is lazy, so each rule's Validate runs only when the loop below enumerates it,
            // once per rule, in the order the rules were added.
            var findings = _rules.Select(rule => rule.Validate(file));

            foreach (var finding in findings)
            {
                report.Findings.Add(finding);
            }

            // Failed findings are counted per severity, and passed findings across all three
            // severities. Only a failed Critical or Major finding makes the overall result Fail.
            // For example, Critical pass, Major pass and Minor fail give PassedFindings 2,
            // MinorFindings 1 and an overall Pass.
            report.Summary = new ReportSummary
            {
                PassedFindings =
                report.Findings.Count(f => f.Severity == FindingSeverity.Critical && f.Result == FindingResult.Pass)
              + report.Findings.Count(f => f.Severity == FindingSeverity.Major && f.Result == FindingResult.Pass)
              + report.Findings.Count(f => f.Severity == FindingSeverity.Minor && f.Result == FindingResult.Pass),

                OverallResult = report.Findings.Any(x =>
           (x.Severity == FindingSeverity.Critical || x.Severity == FindingSeverity.Major)
           && x.Result == FindingResult.Fail)
           ? FindingResult.Fail
           : FindingResult.Pass,

                CriticalFindings = report.Findings.Count(f => f.Severity == FindingSeverity.Critical && f.Result == FindingResult.Fail),
                MajorFindings = report.Findings.Count(f => f.Severity == FindingSeverity.Major && f.Result == FindingResult.Fail),
                MinorFindings = report.Findings.Count(f => f.Severity == FindingSeverity.Minor && f.Result == FindingResult.Fail),
            };
            // TotalFindings counts failures only, so the example above gives 1 rather than 3.
            report.Summary.TotalFindings =
                 report.Summary.CriticalFindings +
                 report.Summary.MajorFindings +
                 report.Summary.MinorFindings;

            return report;
        }
    }
}
