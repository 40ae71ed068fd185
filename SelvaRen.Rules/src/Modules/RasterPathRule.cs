/*
 * Checks that a file's raster attachments use a configured drive letter. Validate refuses a blank
 * drive letter and asks the raster service for the rasters whose paths it reports as incorrect for
 * it. It hands that list, with the letter, to the validator, which decides pass or fail and
 * supplies the message. The letter is quoted in the fail remediation. The expected format of the
 * letter text is set by the service and validator, not checked here.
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
    [RuleType("SelvaRen.Rules.Modules.RasterPathRule")]
    internal class RasterPathRule : RuleBase
    {
        /// <summary>
        /// Drive letter text as configured. It stays empty until set, and an empty letter makes
        /// Validate throw.
        /// </summary>
        private string _requiredDriveLetter = "";

        private readonly IRasterService _rasterService;
        private readonly IRasterPathValidator _rasterPathValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public RasterPathRule(IRasterService rasterService, IRasterPathValidator rasterPathValidator, IReportFindingFactory reportFindingFactory)
        {
            _rasterService = rasterService ?? throw new ArgumentNullException(nameof(rasterService));
            _rasterPathValidator = rasterPathValidator ?? throw new ArgumentNullException(nameof(rasterPathValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Raster Path Drive Letter";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // Returned under the same key SetParameters reads, so the value round-trips unchanged.
            return new Dictionary<string, object>
            {
                { "Required Drive Letter", _requiredDriveLetter }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Required Drive Letter", out var driveLetterValue))
            {
                // Convert.ToString turns a null value into an empty string, which Validate then
                // rejects.
                _requiredDriveLetter = Convert.ToString(driveLetterValue);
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

            // A blank letter throws InvalidOperationException before the raster service is called,
            // instead of producing a finding.
            if (string.IsNullOrWhiteSpace(_requiredDriveLetter))
                throw new InvalidOperationException("Required drive letter parameter is required");

            // Get rasters with incorrect paths using the service
            var rastersWithIncorrectPaths = _rasterService.GetRastersWithIncorrectPath(file, _requiredDriveLetter);

            // Validate using the validator component
            var (isValid, failureMessages) = _rasterPathValidator.ValidateRasterPaths(rastersWithIncorrectPaths, _requiredDriveLetter);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text even on a pass.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text quotes the letter exactly as configured.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                $"Ensure all raster attachments use the required drive letter: {_requiredDriveLetter}");
        }
    }
}
