/*
 * Checks a CAD file's reference attachments against a configurable maximum depth and turns the
 * outcome into a pass or fail report finding. SetParameters stores the limit under the same key
 * that GetParameters reports. Validate then asks the reference service for the references beyond
 * that limit, hands them and the limit to the depth validator, and lets the finding factory build
 * the result. SetParameters should run before Validate, or the limit stays at zero.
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
    /// Rule that validates reference attachment depths don't exceed expected maximum
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceDepthRule")]
    internal class ReferenceDepthRule : RuleBase
    {
        private readonly IReferenceService _referenceService;
        private readonly IReferenceDepthValidator _referenceDepthValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Mutable rule state shared by SetParameters and Validate; it stays 0 until a parameter
        /// supplies it.
        /// </summary>
        private int _expectedMaximumReferenceDepth;

        /// <summary>
        /// Initializes a new instance of the ReferenceDepthRule class
        /// </summary>
        public ReferenceDepthRule(
            IReferenceService referenceService,
            IReferenceDepthValidator referenceDepthValidator,
            IReportFindingFactory reportFindingFactory)
        {
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referenceDepthValidator = referenceDepthValidator ?? throw new ArgumentNullException(nameof(referenceDepthValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Maximum Reference Depth";

        /// <summary>
        /// Gets the current parameters
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // The key is the same string SetParameters looks up, so a dictionary read from here
            // can be passed back in unchanged.
            return new Dictionary<string, object>
            {
                { "Expected Maximum Reference Depth", _expectedMaximumReferenceDepth }
            };
        }

        /// <summary>
        /// Sets the parameters from a dictionary
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // A missing key keeps the previous limit. Convert.ToInt32 accepts boxed numbers or
            // numeric strings, so "3" becomes 3, while non-numeric text throws.
            if (parameters.TryGetValue("Expected Maximum Reference Depth", out var depthValue))
            {
                _expectedMaximumReferenceDepth = Convert.ToInt32(depthValue);
            }
            
            // Severity is assigned whether or not the depth key was present.
            Severity = severity;
        }

        /// <summary>
        /// Validates reference depths in the file
        /// </summary>
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            
            // The same limit goes to both calls, so the validator judges the list against the
            // threshold the service filtered with.
            var depthExceedingReferences = _referenceService.GetReferencesExceedingDepth(file, _expectedMaximumReferenceDepth);
            var (isValid, message) = _referenceDepthValidator.ValidateReferenceDepth(depthExceedingReferences, _expectedMaximumReferenceDepth);
            
            // The validator's message is used in both branches. Only the fail finding adds
            // remediation text.
            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name, 
                    message, 
                    Severity,
                    "Change references depths as necessary.");
        }
    }
}
