/*
 * Finds reference attachments whose logical name is blank and reports whether that is acceptable
 * under a configured allow flag. The reference service returns the blank-named attachments without
 * regard to the flag. The property validator receives that list, the flag and the label "logical
 * name", and decides the outcome and the message. The flag defaults to false, so blank names count
 * as not allowed until SetParameters says otherwise. The result becomes a pass or fail finding
 * with the stored severity.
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
    /// Rule that checks reference attachments for blank logical names
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceLogicalNameRule")]
    internal class ReferenceLogicalNameRule : RuleBase
    {
        private readonly IReferencePropertyValidator _propertyValidator;
        private readonly IReferenceService _referenceService;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// False until it is set, so a rule that was never configured does not allow blank logical
        /// names.
        /// </summary>
        private bool _allowBlankLogicalNames;

        /// <summary>
        /// Creates a new instance of ReferenceLogicalNameRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="propertyValidator">Validator for reference property checks</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public ReferenceLogicalNameRule(
            IReferenceService referenceService,
            IReferencePropertyValidator propertyValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // Every dependency is required up front, and a null one throws ArgumentNullException
            // naming it.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _propertyValidator = propertyValidator ?? throw new ArgumentNullException(nameof(propertyValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Blank Reference Logical Names";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // The key string is shared with SetParameters, so a change to it must be made in both
            // places together.
            return new Dictionary<string, object>
            {
                { "Allow Blank Reference Logical Names", _allowBlankLogicalNames }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // Keeps the earlier flag when the key is absent. Otherwise the value goes through
            // Convert.ToBoolean, so a null value clears the flag to false.
            if (parameters.ContainsKey("Allow Blank Reference Logical Names"))
                _allowBlankLogicalNames = Convert.ToBoolean(parameters["Allow Blank Reference Logical Names"]);
            Severity = severity;
        }

        /// <summary>
        /// Validates reference attachments for blank logical names
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            // No other setup is checked, because the flag always has a value.
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Get references with blank logical names
            var blankLogicalNameReferences = _referenceService.GetReferencesWithBlankLogicalNames(file);

            // Validate the results
            var (isValid, message) = _propertyValidator.ValidateReferenceProperty(
                blankLogicalNameReferences, _allowBlankLogicalNames, "logical name");

            // Create report finding
            if (isValid)
            {
                // The pass message comes entirely from the property validator.
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice is fixed text and is shown only when the validator has rejected the
                // list of blank-named references.
                var consequence = "Add logical names to all references in the file.";
                return _reportFindingFactory.CreateFailFinding(Name, message, Severity, consequence);
            }
        }
    }
}
