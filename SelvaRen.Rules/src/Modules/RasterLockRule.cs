/*
 * Checks the lock setting of a file's raster attachments against a configured boolean. Validate
 * asks the raster service for the rasters it reports as wrongly locked for that value. It passes
 * them, with the same value, to the validator, which decides pass or fail and supplies the message
 * for the finding factory. The value is false until SetParameters sets it, so an unconfigured rule
 * checks against false.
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
    [RuleType("SelvaRen.Rules.Modules.RasterLockRule")]
    internal class RasterLockRule : RuleBase
    {
        /// <summary>
        /// Lock value given to both the service and the validator. It is false by default.
        /// </summary>
        private bool _locateValue;

        private readonly IRasterService _rasterService;
        private readonly IRasterLockValidator _rasterLockValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public RasterLockRule(IRasterService rasterService, IRasterLockValidator rasterLockValidator, IReportFindingFactory reportFindingFactory)
        {
            _rasterService = rasterService ?? throw new ArgumentNullException(nameof(rasterService));
            _rasterLockValidator = rasterLockValidator ?? throw new ArgumentNullException(nameof(rasterLockValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Raster Lock";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // Exposed under "Lock Enabled", the same key SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Lock Enabled", _locateValue }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Lock Enabled", out var lockValue))
            {
                // Convert.ToBoolean maps null to false and accepts "true" or "false" in any case
                // and numbers (nonzero is true). Any other string throws FormatException before
                // Severity is set.
                _locateValue = Convert.ToBoolean(lockValue);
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

            // Get rasters with incorrect lock settings using the service
            var rastersWithIncorrectLock = _rasterService.GetRastersWithIncorrectLock(file, _locateValue);

            // Validate using the validator component
            var (isValid, failureMessages) = _rasterLockValidator.ValidateRasterLock(rastersWithIncorrectLock, _locateValue);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text on a pass too.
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
                "Change lock on rasters as necessary.");
        }
    }
}
