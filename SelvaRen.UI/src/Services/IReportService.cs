/*
 * Contract for showing either a single processing report or one consolidated report built from
 * several queue items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SelvaRen.Processor.Models;
using SelvaRen.Shared.Models;

namespace SelvaRen.UI.Services
{
    public interface IReportService
    {
        Task<bool> ViewConsolidatedReport(IEnumerable<QueueItem> items);

        Task<bool> ViewReport(ProcessingReport report);
    }
}
