/*
 * Checks that every reference attachment uses a configured drive letter, and reports the outcome
 * as a pass or fail finding. The drive letter is the rule's only setting. It starts empty, and
 * Validate throws until SetParameters supplies a value that is not blank, so configuration must
 * come first. Validate gets the attachments whose path does not match the letter from the
 * reference service and lets the path validator judge them and write the message. It then picks
 * the pass or fail finding from that verdict. The letter is passed on as typed, with no trimming
 * or format check here.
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
    /// Rule that checks reference attachments for required drive letter
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferencePathRule")]
    internal class ReferencePathRule : RuleBase
    {
        private readonly IReferenceService _referenceService;
        private readonly IReferencePathValidator _referencePathValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Empty on creation, which Validate treats as not configured.
        /// </summary>
        private string _requiredDriveLetter = "";

        /// <summary>
        /// Creates a new instance of ReferencePathRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="referencePathValidator">Validator for reference path checks</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public ReferencePathRule(
            IReferenceService referenceService,
            IReferencePathValidator referencePathValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // Each constructor argument is mandatory, and none is replaced by a default.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referencePathValidator = referencePathValidator ?? throw new ArgumentNullException(nameof(referencePathValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Reference Path Drive Letter";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Reports the letter exactly as stored, under the key that SetParameters expects.
            return new Dictionary<string, object>
            {
                { "Required Drive Letter", _requiredDriveLetter }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // An absent key keeps the current letter. A null value becomes empty through
            // Convert.ToString and is rejected later in Validate rather than here.
            if (parameters.TryGetValue("Required Drive Letter", out object driveValue))
            {
                _requiredDriveLetter = Convert.ToString(driveValue);
            }
            Severity = severity;
        }

        /// <summary>
        /// Validates the reference attachments for required drive letter
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Whitespace-only values count as missing, so " " throws just as "" does.
            if (string.IsNullOrWhiteSpace(_requiredDriveLetter))
                throw new InvalidOperationException("Required drive letter parameter is required");

            // Get references that don't have the required drive letter
            var invalidReferences = _referenceService.GetReferencesWithIncorrectPath(file, _requiredDriveLetter);

            // Validate the results
            var (isValid, message) = _referencePathValidator.ValidateReferencePaths(invalidReferences, _requiredDriveLetter);

            // Create report finding
            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice names the configured letter, e.g. a letter of P gives "Ensure all
                // reference attachments use the required drive letter: P".
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    $"Ensure all reference attachments use the required drive letter: {_requiredDriveLetter}");
            }
        }
    }
}
