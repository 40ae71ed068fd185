/*
 * Checks a design file's sheet space names against a configurable approved list and turns the
 * outcome into a pass or fail finding. SetParameters stores the list as one multi-line string
 * together with the severity. Validate splits that string into names on every call, asks the model
 * service for the unapproved sheet space names, and lets the validator decide the verdict and
 * message, so SetParameters must run first for the configured list and severity to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that validates if the sheet spaces use approved names only.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.SheetSpacesApprovedNamesRule")]
    internal class SheetSpacesApprovedNamesRule : RuleBase
    {
        private readonly IModelService _modelService;
        private readonly ISheetSpacesNameValidator _sheetSpacesNameValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Raw approved-name text exactly as configured, one name per line; it is kept unsplit so
        /// GetParameters can hand it back unchanged.
        /// </summary>
        private string _approvedNames = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetSpacesApprovedNamesRule"/> class.
        /// </summary>
        /// <param name="modelService"></param>
        /// <param name="sheetSpacesNameValidator"></param>
        /// <param name="reportFindingFactory"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public SheetSpacesApprovedNamesRule(IModelService modelService, ISheetSpacesNameValidator sheetSpacesNameValidator, IReportFindingFactory reportFindingFactory)
        {
            _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
            _sheetSpacesNameValidator = sheetSpacesNameValidator ?? throw new ArgumentNullException(nameof(sheetSpacesNameValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <inheritdoc />
        public override string Name => "Sheet Spaces Approved Names";

        /// <inheritdoc />
        public override Dictionary<string, object> GetParameters()
        {
            // The key must match the one SetParameters looks up, or a round trip through these
            // parameters loses the configured list.
            return new Dictionary<string, object>
            {
                { "Approved Sheet Space Names (one per line)", _approvedNames }
            };
        }
     
        /// <inheritdoc />
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // A missing key leaves the previous list in place, while the severity below is applied
            // regardless.
            if (parameters.TryGetValue("Approved Sheet Space Names (one per line)", out var sheetSpacesNamesObj))
            {
                _approvedNames = Convert.ToString(sheetSpacesNamesObj);
            }

            Severity = severity;
        }

        /// <inheritdoc />
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Splitting on both '\r' and '\n' with empty entries removed handles Windows and Unix
            // line endings alike; for "A\r\n  B \r\n   " this yields "A", "  B " and "   ", and
            // trimming plus the filter leave ["A", "B"].
            var approvedNames = _approvedNames.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Trim())
                .Where(line => !string.IsNullOrEmpty(line))
                .ToList();

            var sheetSpacesNameInfo = _modelService.GetUnapprovedSheetSpaceNames(file, approvedNames);
            var (isValid, message) = _sheetSpacesNameValidator.ValidateSheetSpaceNames(sheetSpacesNameInfo);

            // Failures carry a rename hint and no details object.
            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Rename unapproved Sheet Spaces.", null);
        }
    }
}
