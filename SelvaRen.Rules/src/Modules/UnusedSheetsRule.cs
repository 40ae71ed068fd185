/*
 * Checks a drawing file's unused sheets against a configured expected count and turns the outcome
 * into a report finding. SetParameters stores the count and the severity. GetParameters returns
 * the count under the same key, so the setting survives being saved and reloaded with a rule set.
 * Validate asks the model service for the file's unused sheets and lets the validator compare them
 * with the count. The factory then builds a pass finding, or a fail finding with a removal hint.
 * The count is 0 until SetParameters supplies one.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.UnusedSheetsRule")]
    class UnusedSheetsRule : RuleBase
    {
        private int _expectedUnusedSheetsCount;
        private readonly IModelService _modelService;
        private readonly IUnusedSheetsValidator _unusedSheetsValidator;
        private readonly IReportFindingFactory _reportFindingFactory;


        public UnusedSheetsRule(
        IModelService modelService,
        IUnusedSheetsValidator unusedSheetsValidator,
        IReportFindingFactory reportFindingFactory)
        {
            _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
            _unusedSheetsValidator = unusedSheetsValidator ?? throw new ArgumentNullException(nameof(unusedSheetsValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }
        public override string Name => "Unused Sheets";
        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Unused Sheets Count", _expectedUnusedSheetsCount }
            };
        }

   

        /// <summary>
        /// If the key is missing, the earlier count is kept, but Severity is always overwritten.
        /// Convert.ToInt32 accepts the long that a JSON number is read back as, so a saved 3
        /// returns as 3. A non-numeric string would throw a FormatException.
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Unused Sheets Count", out var expectedUnusedSheetsCount))
            {
                _expectedUnusedSheetsCount = Convert.ToInt32(expectedUnusedSheetsCount);
            }
            Severity = severity;

        }
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            var result = _modelService.GetUnusedSheets(file);
            var (isValid, message) = _unusedSheetsValidator.ValidateUnusedSheets(result, _expectedUnusedSheetsCount);

            // Name becomes the finding's category, and the validator's message becomes its
            // description whether the check passed or failed.
            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    "Remove unused sheets as necessary."
                );
        }
    }
}
