/*
 * Checks that the locate setting on every reference attachment equals a configured true or false
 * value, and reports a pass or fail finding. Unlike the folder and drive checks, it needs no
 * setup, because the expected value is false when no parameters have been set. Validate asks the
 * reference service for the attachments whose locate differs from the expected value and lets the
 * locate validator judge that list. It passes the validator's message to the finding factory
 * unchanged and adds only the advice on failure.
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
using System.Linq;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that checks reference attachments for locate property setting
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceLocateRule")]
    internal class ReferenceLocateRule : RuleBase
    {
        /// <summary>
        /// Defaults to false, so a rule that was never configured expects locate to be off on every
        /// reference.
        /// </summary>
        private bool _locateValue;
        private readonly IReferenceService _referenceService;
        private readonly IReferenceLocateValidator _referenceLocateValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Creates a new instance of ReferenceLocateRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="referenceLocateValidator">Validator for reference locate checks</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public ReferenceLocateRule(
            IReferenceService referenceService,
            IReferenceLocateValidator referenceLocateValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // Null dependencies are refused at construction, so Validate never has to test them.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referenceLocateValidator = referenceLocateValidator ?? throw new ArgumentNullException(nameof(referenceLocateValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "References Locate";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the current expected value, boxed as a bool, under the same key that
            // SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Locate Enabled", _locateValue }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // A missing key leaves the earlier value. Text such as "True" or "false" is parsed by
            // Convert.ToBoolean, a null value becomes false, and other text throws
            // FormatException.
            if (parameters.ContainsKey("Locate Enabled"))
                _locateValue = Convert.ToBoolean(parameters["Locate Enabled"]);
            Severity = severity;
        }

        /// <summary>
        /// Validates reference attachments for locate setting
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            // Only the file is checked here, because the expected value is a bool and always has a
            // usable value.
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Get references with incorrect locate setting
            var incorrectLocateReferences = _referenceService.GetReferencesWithIncorrectLocate(file, _locateValue);

            // Validate the results
            var (isValid, message) = _referenceLocateValidator.ValidateReferenceLocate(incorrectLocateReferences, _locateValue);

            // Create report finding
            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice is the same fixed text whichever locate value was expected.
                var consequence = $"Change locate on references as necessary.";
                return _reportFindingFactory.CreateFailFinding(Name, message, Severity, consequence);
            }
        }
    }
}
