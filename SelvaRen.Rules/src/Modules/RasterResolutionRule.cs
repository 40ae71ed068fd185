/*
 * Checks whether a file's raster attachments can be resolved, with a configurable switch that
 * allows unresolved ones. Validate gets the non-resolving rasters from the raster service and
 * passes them, with the switch, to the validator. The validator decides pass or fail and supplies
 * the message used by the finding factory. The switch is false until SetParameters sets it.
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
    [RuleType("SelvaRen.Rules.Modules.RasterResolutionRule")]
    internal class RasterResolutionRule : RuleBase
    {
        /// <summary>
        /// False by default, so without a SetParameters call the validator is told that
        /// non-resolving rasters are not allowed.
        /// </summary>
        private bool _allowNonResolvingRasters;

        private readonly IRasterService _rasterService;
        private readonly IRasterResolutionValidator _rasterResolutionValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public RasterResolutionRule(IRasterService rasterService, IRasterResolutionValidator rasterResolutionValidator, IReportFindingFactory reportFindingFactory)
        {
            _rasterService = rasterService ?? throw new ArgumentNullException(nameof(rasterService));
            _rasterResolutionValidator = rasterResolutionValidator ?? throw new ArgumentNullException(nameof(rasterResolutionValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Raster Resolution";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // Returned under the same key SetParameters reads, so the setting round-trips.
            return new Dictionary<string, object>
            {
                { "Allow Non-Resolving Rasters", _allowNonResolvingRasters }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Allow Non-Resolving Rasters", out var allowValue))
            {
                // Convert.ToBoolean maps null to false and accepts "true" or "false" in any case
                // and numbers (nonzero is true). Any other string throws FormatException, leaving
                // the switch and severity as they were.
                _allowNonResolvingRasters = Convert.ToBoolean(allowValue);
            }

            Severity = severity;
        }

        /// <summary>
        /// Validate the rule against a specific file
        /// </summary>
        public override ReportFinding Validate(ICADFile file)
        {
            if (file is null)
                throw new ArgumentNullException(nameof(file));

            // Get non-resolving rasters using the service
            var nonResolvingRasters = _rasterService.GetNonResolvingRasters(file);

            // Validate using the validator component
            var (isValid, failureMessages) = _rasterResolutionValidator.ValidateRasterResolution(nonResolvingRasters, _allowNonResolvingRasters);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text on a pass too.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text is fixed and does not depend on the switch.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                "Ensure all raster attachments can be properly resolved. Check file paths and verify that referenced files exist.");
        }
    }
}
