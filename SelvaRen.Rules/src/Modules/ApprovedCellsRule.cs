/*
 * Checks a CAD file's cells against a configured list of approved cell codes and returns a pass or
 * fail finding. The approved list is held as one multi-line string, written by SetParameters and
 * read back by GetParameters under the same dictionary key. Validate splits that string with the
 * one-per-line parser and fetches cell information for the file's models from the element service.
 * It passes both to the cell validator, and the verdict picks which factory method builds the
 * finding. SetParameters must supply a non-blank list before Validate runs, or Validate throws.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.ApprovedCellsRule")]
    internal class ApprovedCellsRule : RuleBase
    {
        private readonly IElementService _elementService;
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly ICellValidator _cellValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Empty until SetParameters supplies the key, so a rule that was never configured fails in
        /// Validate instead of passing with an empty list.
        /// </summary>
        private string _approvedCells = "";

        // DI
        public ApprovedCellsRule(
            IElementService elementService,
            ICellValidator cellValidator,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            // A missing dependency fails at construction rather than later, on the first call to
            // Validate.
            _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
            _cellValidator = cellValidator ?? throw new ArgumentNullException(nameof(cellValidator));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Approved Cells";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object> { { "Approved Cells (one per line)", _approvedCells } };
        }

        /// <summary>
        /// The list is replaced only when the key is present, so a missing key keeps the earlier
        /// list; the severity is overwritten on every call.
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Approved Cells (one per line)", out var cells))
                _approvedCells = Convert.ToString(cells);
            Severity = severity;
        }

        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Whitespace-only text counts as missing, so "  \n " throws here rather than yielding
            // an empty approved list.
            if (string.IsNullOrWhiteSpace(_approvedCells))
                throw new InvalidOperationException("Approved cells parameter is required");

            var approvedCodes = _onePerLineParser.Parse(_approvedCells);
            var fileCellsInfo = _elementService.GetCellsInModels(file);
            // Besides the verdict and the offending codes, the validator returns a message that is
            // passed through unchanged as the fail finding's last argument.
            var (isValid, invalidCodes, invalidMsg) = _cellValidator.ValidateCells(fileCellsInfo, approvedCodes);

            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(
                    Name,
                    "All cells in file are approved.",
                    Severity);
            }
            else
            {
                // Codes X and Y give the description "File contains unapproved cells:\nX\nY".
                var result = string.Join("\n", invalidCodes);
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    $"File contains unapproved cells:\n{result}",
                    Severity,
                    "Remove unapproved cells from the file.",
                    invalidMsg);
            }
        }
    }
}
