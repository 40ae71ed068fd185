/*
 * Wraps one processing report for the report dialog and exports it with ClosedXML to an .xlsx
 * file. The sheet holds a block of label and value summary rows, a blank row, a bold header row,
 * and then one row per finding.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.Win32;
using SelvaRen.Shared.Models;

namespace SelvaRen.UI.ViewModels.Dialogs
{
    /// <summary>
    /// A processing report for the report dialog: its summary and findings, and their export to an
    /// Excel workbook.
    /// </summary>
    public class ReportDialogViewModel(ProcessingReport report) : ViewModel, IReportDialogViewModel
    {
        /// <summary>
        /// Summary and Findings read through this get-only property, so they always reflect the
        /// same report object.
        /// </summary>
        public ProcessingReport Report { get; } = report;

        public ReportSummary Summary => Report.Summary;

        public IReadOnlyList<ReportFinding> Findings => Report.Findings;

        /// <summary>
        /// Asks where to save, then writes the summary and one row per finding; cancelling writes
        /// nothing.
        /// </summary>
        public Task ExportToExcel()
        {
            // The suggested name is the report file's name without its extension plus "
            // report.xlsx", so plan.dgn gives "plan report.xlsx", and a null FilePath gives "
            // report.xlsx".
            var dialog = new SaveFileDialog
            {
                Filter = "Excel workbook (*.xlsx)|*.xlsx",
                FileName = Path.GetFileNameWithoutExtension(Report.FilePath) + " report.xlsx"
            };
            // ShowDialog returns a nullable bool, and anything but true ends the export before any
            // workbook is created.
            if (dialog.ShowDialog() != true)
            {
                return Task.CompletedTask;
            }

            using var workbook = new XLWorkbook();
            var sheet = workbook.AddWorksheet("Report");
            // Summary may be null, and the null-conditional reads then give null values in those
            // rows.
            object[][] summary =
            [
                ["File", Report.FilePath],
                ["Rule Set", Report.RuleSetName],
                ["Generated", Report.GeneratedAt.ToString("g")],
                ["Overall Result", Summary?.OverallResult.ToString()],
                ["Passed", Summary?.PassedFindings],
                ["Failed", Summary?.TotalFindings],
                ["Critical", Summary?.CriticalFindings],
                ["Major", Summary?.MajorFindings],
                ["Minor", Summary?.MinorFindings]
            ];
            var row = 1;
            foreach (var line in summary)
            {
                sheet.Cell(row, 1).Value = line[0]?.ToString();
                // Labels go in column A and values in column B, and FromObject keeps numbers as
                // numeric cells rather than text.
                sheet.Cell(row++, 2).Value = XLCellValue.FromObject(line[1]);
            }

            // After nine summary rows, row is 10; this increment makes row 11 the header row,
            // leaves row 10 blank, and starts findings at row 12.
            row++;
            string[] headers = ["Result", "Severity", "Rule", "Description", "Element IDs", "Recommendation"];
            for (var column = 0; column < headers.Length; column++)
            {
                sheet.Cell(row, column + 1).Value = headers[column];
            }

            sheet.Row(row).Style.Font.Bold = true;
            foreach (var finding in Findings)
            {
                // The increment comes first so the first finding lands directly below the header
                // row.
                row++;
                sheet.Cell(row, 1).Value = finding.Result.ToString();
                sheet.Cell(row, 2).Value = finding.Severity.ToString();
                sheet.Cell(row, 3).Value = finding.Category;
                sheet.Cell(row, 4).Value = finding.Description;
                sheet.Cell(row, 5).Value = finding.ElementId;
                sheet.Cell(row, 6).Value = finding.Recommendation;
            }

            // Widens every used column to fit its longest content before the workbook is saved.
            sheet.Columns().AdjustToContents();
            // The workbook is written to the chosen path and then disposed when the method
            // returns.
            workbook.SaveAs(dialog.FileName);
            // All the work above runs synchronously, so the task returned here is already
            // complete.
            return Task.CompletedTask;
        }
    }
}
