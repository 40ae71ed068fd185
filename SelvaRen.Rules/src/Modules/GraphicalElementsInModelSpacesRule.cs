/*
 * Checks a CAD file's graphical elements in model spaces against a configured expected count and
 * turns the result into a report finding. SetParameters loads the count, and until it runs the
 * count stays 0. Validate gets the element data from the element service and passes it, with the
 * count, to the validator. The validator decides pass or fail and supplies the message and
 * guidance. The finding factory then builds the finding from those values and the configured
 * severity.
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
    /// Rule that validates the expected number of graphical elements in model spaces.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.GraphicalElementsInModelSpacesRule")]
    internal class GraphicalElementsInModelSpacesRule : RuleBase
    {
        /// <summary>
        /// Expected count read by Validate. It starts at 0 and keeps its last value when a later
        /// SetParameters call omits the key.
        /// </summary>
        private int _expectedGraphicalElements;

        private readonly IElementService _elementService;
        private readonly IGraphicalElementValidator _graphicalElementValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public GraphicalElementsInModelSpacesRule(IElementService elementService, IGraphicalElementValidator graphicalElementValidator, IReportFindingFactory reportFindingFactory)
        {
            _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
            _graphicalElementValidator = graphicalElementValidator ?? throw new ArgumentNullException(nameof(graphicalElementValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Graphical Elements In Model Spaces";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // The key here is the same one SetParameters looks up, so a dictionary returned here
            // can be passed back to restore the setting.
            return new Dictionary<string, object>
            {
                { "Expected Graphical Elements Count", _expectedGraphicalElements }
            };
        }

        /// <summary>
        /// Set parameters for this rule
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Expected Graphical Elements Count", out var expectedCountValue))
            {
                // Convert.ToInt32 turns a null value into 0 and parses numeric strings. It throws
                // on a non-numeric string or a number outside the int range, which leaves the
                // previous count and severity unchanged.
                _expectedGraphicalElements = Convert.ToInt32(expectedCountValue);
            }

            // Severity is replaced on every call, even when the count key is absent.
            Severity = severity;
        }

        /// <summary>
        /// Validate the rule against a specific file
        /// </summary>
        public override ReportFinding Validate(ICADFile file)
        {
            if (file is null)
                throw new ArgumentNullException(nameof(file));

            // Get graphical elements data using the element service
            var graphicalElements = _elementService.GetGraphicalElementsInModels(file);

            // Validate using the validator component
            var (isValid, failureMessage, guidance) =
                _graphicalElementValidator.ValidateGraphicalElements(graphicalElements, _expectedGraphicalElements);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text on a pass as well as on a fail.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessage,
                    this.Severity);
            }

            // Only the failing path carries the fixed remediation text and the validator's
            // guidance.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessage,
                this.Severity,
                "Remove elements as necessary. See Element IDs column for all elements.",
                guidance);
        }
    }
}
