/*
 * Builds report findings. Only the fail form takes a recommendation and element ids, and
 * elementIds defaults to null.
 */
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Factories
{
    public interface IReportFindingFactory
    {
        ReportFinding CreateFailFinding(string category, string description, FindingSeverity severity, string recommendation, string elementIds = null);

        ReportFinding CreatePassFinding(string category, string description, FindingSeverity severity);
    }
}
