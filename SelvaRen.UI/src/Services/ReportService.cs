namespace SelvaRen.UI.Services;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SelvaRen.Processor.Models;
using SelvaRen.Processor.Models.Enums;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using SelvaRen.UI.Factories;
using SelvaRen.UI.ViewModels.Dialogs;
using SelvaRen.UI.Views.Dialogs;
using Wpf.Ui;
using Wpf.Ui.Controls;
using Wpf.Ui.Extensions;

/// <summary>
///     Service for handling report dialogs and operations.
/// </summary>
public class ReportService : IReportService
{
    private readonly IContentDialogService _contentDialogService;
    private readonly INotificationService _notificationService;
    private readonly IDialogViewFactory _viewFactory;
    private readonly IDialogViewModelFactory _viewModelFactory;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ReportService" /> class.
    /// </summary>
    /// <param name="contentDialogService">The dialog service.</param>
    /// <param name="viewFactory">The dialog view factory.</param>
    /// <param name="viewModelFactory">The dialog view model factory.</param>
    /// <param name="notificationService">The notification service.</param>
    public ReportService(IContentDialogService contentDialogService,
        IDialogViewFactory viewFactory,
        IDialogViewModelFactory viewModelFactory,
        INotificationService notificationService)
    {
        _contentDialogService = contentDialogService ??
                                throw new ArgumentNullException(nameof(contentDialogService));
        _viewFactory = viewFactory ?? throw new ArgumentNullException(nameof(viewFactory));
        _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
    }

    /// <summary>
    ///     Views a consolidated report for multiple queue items.
    /// </summary>
    /// <param name="items">The queue items to include in the report.</param>
    /// <returns>True if a report was generated, false if no reports are available.</returns>
    public async Task<bool> ViewConsolidatedReport(IEnumerable<QueueItem> items)
    {
        // Only finished items are reported; queued or cancelled ones are dropped before counting.
        var processedItems = items
            .Where(x => x.Status is QueueItemStatus.Passed or QueueItemStatus.Failed)
            .ToList();

        // With nothing to show, the user gets an error notice and no dialog opens.
        if (!processedItems.Any())
        {
            _notificationService.ShowError("No Reports Available", "No passed or failed items found.");
            return false;
        }

        var consolidatedReport = CreateConsolidatedReport(processedItems);

        // Create dialog using factory methods
        var dialogViewModel = _viewModelFactory.CreateConsolidatedReportDialogViewModel(consolidatedReport);
        var dialog = _viewFactory.CreateConsolidatedReportDialog(dialogViewModel);

        var result = await _contentDialogService.ShowSimpleDialogAsync(
            new SimpleContentDialogCreateOptions
            {
                Title = "Consolidated Processing Report",
                Content = dialog,
                PrimaryButtonText = "Export to XLS...",
                CloseButtonText = "Close"
            }).ConfigureAwait(true);

        // Only export if primary button was clicked
        if (result == ContentDialogResult.Primary)
        {
            await dialogViewModel.ExportToExcel().ConfigureAwait(true);
            return true;
        }

        return false;
    }

    /// <summary>
    ///     Views a processing report.
    /// </summary>
    /// <param name="report">The processing report to view.</param>
    /// <returns>True if a report was viewed and processed, false if null or cancelled.</returns>
    public async Task<bool> ViewReport(ProcessingReport report)
    {
        // A null report opens no dialog and shows no notice, unlike the empty consolidated case.
        if (report == null)
        {
            return false;
        }

        // Create dialog using factory methods
        var dialogViewModel = _viewModelFactory.CreateReportDialogViewModel(report);
        var dialog = _viewFactory.CreateReportDialog(dialogViewModel);

        var result = await _contentDialogService.ShowSimpleDialogAsync(
            new SimpleContentDialogCreateOptions
            {
                Title = "Processing Report",
                Content = dialog,
                PrimaryButtonText = "Export to XLS...",
                CloseButtonText = "Close"
            }).ConfigureAwait(true);

        // Only export if primary button was clicked
        if (result == ContentDialogResult.Primary)
        {
            await dialogViewModel.ExportToExcel().ConfigureAwait(true);
            return true;
        }

        return false;
    }

    private void AddFileHeaderFinding(ProcessingReport report, QueueItem item)
    {
        report.Findings.Add(new ReportFinding
        {
            Category = "File",
            Description = Path.GetFileName(item.FilePath)
        });
    }

    private void AddItemFindings(ProcessingReport report, QueueItem item)
    {
        // Findings are added as the same objects, not copies, so edits to the combined report
        // reach the item's report.
        foreach (var finding in item.Report.Findings)
        {
            report.Findings.Add(finding);
        }
    }

    private ProcessingReport CreateConsolidatedReport(IList<QueueItem> items)
    {
        // FilePath holds a label rather than a path, e.g. three items give "3 Files Processed";
        // the count includes items later skipped for having no report.
        var consolidatedReport = new ProcessingReport
        {
            GeneratedAt = DateTime.Now,
            FilePath = $"{items.Count} Files Processed",
            RuleSetName = string.Join(", ", items.Select(x => x.RuleSet.Name).Distinct()),
            Findings = [],
            Summary = new ReportSummary()
        };

        // Order matters per item: the file header finding goes first so that item's own findings
        // follow it in the combined list.
        foreach (var item in items)
        {
            // Items with a null report add no header, findings or totals, yet still count in the
            // FilePath label above.
            if (item.Report == null)
            {
                continue;
            }

            AddFileHeaderFinding(consolidatedReport, item);
            AddItemFindings(consolidatedReport, item);
            UpdateReportSummary(consolidatedReport, item);
        }

        return consolidatedReport;
    }

    private void UpdateReportSummary(ProcessingReport report, QueueItem item)
    {
        // Each total is a plain sum over items, e.g. 2 and 5 critical findings give 7; the header
        // findings added per file are not counted.
        report.Summary.TotalFindings += item.Report.Summary.TotalFindings;
        report.Summary.CriticalFindings += item.Report.Summary.CriticalFindings;
        report.Summary.MajorFindings += item.Report.Summary.MajorFindings;
        report.Summary.MinorFindings += item.Report.Summary.MinorFindings;
        report.Summary.PassedFindings += item.Report.Summary.PassedFindings;
        if (item.Report.Summary.OverallResult == FindingResult.Fail)
            report.Summary.OverallResult = FindingResult.Fail;
    }
}
