/*
 * Checks that the snap setting on every reference attachment equals a configured true or false
 * value, and reports a pass or fail finding. The expected value defaults to false, so Validate
 * runs without any earlier configuration. The reference service supplies the attachments whose
 * snap differs from the expected value. The snap validator turns that list into a verdict and a
 * message, and the finding factory wraps them with the rule name and the stored severity.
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
    /// Rule that checks reference attachments for snap property setting
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceSnapRule")]
    internal class ReferenceSnapRule : RuleBase
    {
        /// <summary>
        /// False until it is configured, so by default snap is expected to be off on every
        /// reference.
        /// </summary>
        private bool _snapValue;
        private readonly IReferenceService _referenceService;
        private readonly IReferenceSnapValidator _referenceSnapValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Creates a new instance of ReferenceSnapRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="referenceSnapValidator">Validator for reference snap checks</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public ReferenceSnapRule(
            IReferenceService referenceService,
            IReferenceSnapValidator referenceSnapValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // Any null dependency throws here, so Validate can rely on all three being present.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referenceSnapValidator = referenceSnapValidator ?? throw new ArgumentNullException(nameof(referenceSnapValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "References Snap";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the expected snap value, boxed as a bool, under the key that SetParameters
            // reads.
            return new Dictionary<string, object>
            {
                { "Snap Enabled", _snapValue }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // An absent key keeps the earlier value. Otherwise Convert.ToBoolean parses it, so
            // null gives false and text other than true or false throws FormatException.
            if (parameters.ContainsKey("Snap Enabled"))
                _snapValue = Convert.ToBoolean(parameters["Snap Enabled"]);
            Severity = severity;
        }

        /// <summary>
        /// Validates reference attachments for snap setting
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            // Only the file needs checking, because the snap value is a bool and always set.
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Get references with incorrect snap setting
            var incorrectSnapReferences = _referenceService.GetReferencesWithIncorrectSnap(file, _snapValue);

            // Validate the results
            var (isValid, message) = _referenceSnapValidator.ValidateReferenceSnap(incorrectSnapReferences, _snapValue);

            // Create report finding
            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The fail advice is fixed text and does not depend on the expected snap value.
                var consequence = $"Change snap on references as necessary.";
                return _reportFindingFactory.CreateFailFinding(Name, message, Severity, consequence);
            }
        }
    }
}
