/*
 * Compares the number of sheets in a drawing with a configured expected count and reports a pass
 * or fail finding. The model service reports the sheet count information, the sheet count
 * validator compares it with the expected number and writes the message, and the finding factory
 * wraps the result. The expected count defaults to 0, and Validate does not require it to be set
 * first.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that checks if the number of sheets in the DGN file matches a required count
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.SheetCountRule")]
    internal class SheetCountRule : RuleBase
    {
        private readonly IReportFindingFactory _reportFindingFactory;
        private readonly IModelService _modelPropertiesService;
        private readonly ISheetCountValidator _sheetCountValidator;
        /// <summary>
        /// Zero until configured, with no range check made on it here or in SetParameters.
        /// </summary>
        private int _expectedSheetCount;

        /// <summary>
        /// Creates a new instance of SheetCountRule
        /// </summary>
        /// <param name="modelPropertiesService">Service for model operations</param>
        /// <param name="sheetCountValidator">Validator for sheet counts</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public SheetCountRule(
            IModelService modelPropertiesService,
            ISheetCountValidator sheetCountValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // A null dependency throws at construction, so Validate can use all three without
            // checks.
            _modelPropertiesService = modelPropertiesService ?? throw new ArgumentNullException(nameof(modelPropertiesService));
            _sheetCountValidator = sheetCountValidator ?? throw new ArgumentNullException(nameof(sheetCountValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Sheet Count";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the expected count, boxed as an int, under the key that SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Expected Sheet Count", _expectedSheetCount }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // Convert.ToInt32 accepts numbers and numeric text such as "3". Null gives 0, and text
            // that is not a number throws FormatException.
            if (parameters.TryGetValue("Expected Sheet Count", out object countValue))
            {
                _expectedSheetCount = Convert.ToInt32(countValue);
            }
            Severity = severity;
        }

        /// <summary>
        /// Validates the number of sheets in the DGN file against the required count
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            // Only the file is checked, because the count always has a value, even when that value
            // is 0.
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Get sheet count information
            var sheetCountInfo = _modelPropertiesService.GetSheetCount(file);

            // Validate the results
            var (isValid, message) = _sheetCountValidator.ValidateSheetCount(sheetCountInfo, _expectedSheetCount);

            // Create report finding
            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice quotes the expected count, e.g. a count of 4 gives "Adjust the number
                // of sheet spaces to match the required count of 4.".
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    $"Adjust the number of sheet spaces to match the required count of {_expectedSheetCount}.");
            }
        }
    }
}
