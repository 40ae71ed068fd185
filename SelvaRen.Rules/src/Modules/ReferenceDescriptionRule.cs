/*
 * Checks a CAD file for references whose descriptions are blank and reports a pass or fail
 * finding, depending on a configurable allowance. SetParameters stores the allowance flag and
 * severity. Validate gets the blank-description references from the reference service and passes
 * them, the flag and a property label to a shared property validator. The finding factory then
 * builds the result from the validator's verdict and message.
 */
using System;
using System.Collections.Generic;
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
    /// Rule that validates references don't have blank descriptions
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceDescriptionRule")]
    internal class ReferenceDescriptionRule : RuleBase
    {
        private readonly IReferencePropertyValidator _propertyValidator; 
        private readonly IReferenceService _referenceService;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Defaults to false until SetParameters supplies a value, and is passed unchanged to the
        /// property validator on each Validate call.
        /// </summary>
        private bool _allowBlankDescriptions;

        /// <summary>
        /// Initializes a new instance of the ReferenceDescriptionRule class
        /// </summary>
        public ReferenceDescriptionRule(
            IReferenceService referenceService, 
            IReferencePropertyValidator propertyValidator,
            IReportFindingFactory reportFindingFactory)
        {
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _propertyValidator = propertyValidator ?? throw new ArgumentNullException(nameof(propertyValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Blank Reference Descriptions";

        /// <summary>
        /// Gets the current parameters
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // The key matches the one SetParameters reads, so parameters can round-trip between
            // the two methods.
            return new Dictionary<string, object>
            {
                { "Allow Blank Reference Descriptions", _allowBlankDescriptions }
            };
        }

        /// <summary>
        /// Sets the parameters from a dictionary
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // An absent key leaves the earlier flag in place. Convert.ToBoolean parses "true" or
            // "False" regardless of case and turns a nonzero number such as 1 into true. Other
            // strings throw.
            if (parameters.TryGetValue("Allow Blank Reference Descriptions", out var blankAllowedValue))
            {
                _allowBlankDescriptions = Convert.ToBoolean(blankAllowedValue);
            }
            
            // Severity is updated even when the flag key is missing.
            Severity = severity;
        }

        /// <summary>
        /// Validates reference descriptions in the file
        /// </summary>
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            
            // Filtering by blankness happens in the service. Whether blanks are acceptable is left
            // to the validator through the flag.
            var blankReferences = _referenceService.GetReferencesWithBlankDescriptions(file);
            // The "description" label tells the general-purpose property validator which property
            // it is judging.
            var (isValid, message) = _propertyValidator.ValidateReferenceProperty(blankReferences, _allowBlankDescriptions, "description");
            
            // The fail finding carries fixed remediation text. The pass finding carries only the
            // validator's message.
            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name, 
                    message, 
                    Severity,
                    "Add descriptions to all references in the file.");
        }
    }
}
