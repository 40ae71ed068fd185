/*
 * Checks the snap setting of a file's raster attachments against a configured boolean. Validate
 * asks the raster service for the rasters it reports as wrongly set for that value. It then gives
 * them, with the same value, to the validator, which decides pass or fail and supplies the
 * message. The value is false until SetParameters sets it, so an unconfigured rule checks against
 * false.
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
    [RuleType("SelvaRen.Rules.Modules.RasterSnapRule")]
    internal class RasterSnapRule : RuleBase
    {
        /// <summary>
        /// Snap value given to both the service and the validator. It is false by default.
        /// </summary>
        private bool _snapValue;

        private readonly IRasterService _rasterService;
        private readonly IRasterSnapValidator _rasterSnapValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public RasterSnapRule(IRasterService rasterService, IRasterSnapValidator rasterSnapValidator, IReportFindingFactory reportFindingFactory)
        {
            _rasterService = rasterService ?? throw new ArgumentNullException(nameof(rasterService));
            _rasterSnapValidator = rasterSnapValidator ?? throw new ArgumentNullException(nameof(rasterSnapValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Raster Snap";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // Exposed under "Snap Enabled", the same key SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Snap Enabled", _snapValue }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Snap Enabled", out var snapValue))
            {
                // Convert.ToBoolean maps null to false and accepts "true" or "false" in any case
                // and numbers (nonzero is true). Any other string throws FormatException before
                // Severity is set.
                _snapValue = Convert.ToBoolean(snapValue);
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

            // Get rasters with incorrect snap settings using the service
            var rastersWithIncorrectSnap = _rasterService.GetRastersWithIncorrectSnap(file, _snapValue);

            // Validate using the validator component
            var (isValid, failureMessages) = _rasterSnapValidator.ValidateRasterSnap(rastersWithIncorrectSnap, _snapValue);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text even on a pass.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text is fixed, whether the configured value is true or false.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                "Change snap on rasters as necessary.");
        }
    }
}
