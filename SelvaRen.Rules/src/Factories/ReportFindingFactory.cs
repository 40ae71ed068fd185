/*
 * Builds report findings in two shapes, pass and fail, so every rule produces findings with the
 * same fields filled in. A pass finding always has "N/A" as its element id and "None." as its
 * recommendation. A fail finding carries the caller's recommendation and optional element ids.
 */
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Factories
{
    public class ReportFindingFactory : IReportFindingFactory
    {
        // Factory method for failed checks
        public ReportFinding CreateFailFinding(
            string category,
            string description,
            FindingSeverity severity,
            string recommendation,
            string? elementIds = null)
        {
            return new ReportFinding
            {
                Result = FindingResult.Fail,
                Category = category,
                Description = description,
                Severity = severity,
                ElementId = elementIds == null ? "N/A" : elementIds,
                Recommendation = recommendation
            };
        }

        // Factory method for passed checks
        public ReportFinding CreatePassFinding(
            string category,
            string description,
            FindingSeverity severity)
        {
            return new ReportFinding
            {
                Result = FindingResult.Pass,
                Category = category,
                Description = description,
                Severity = severity,
                ElementId = "N/A",
                Recommendation = "None."
            };
        }
    }
}
