/*
 * Checks that a file's raster attachments include a configured folder. Validate refuses a blank
 * folder and asks the raster service for the rasters lacking it. It passes that list, with the
 * folder, to the validator, which decides pass or fail and supplies the message. The same folder
 * text is quoted in the fail remediation, and how it is matched against paths is up to the
 * service.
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
    [RuleType("SelvaRen.Rules.Modules.RasterFolderRule")]
    internal class RasterFolderRule : RuleBase
    {
        /// <summary>
        /// Folder text as configured. It stays empty until set, and an empty folder makes Validate
        /// throw.
        /// </summary>
        private string _requiredFolder = "";

        private readonly IRasterService _rasterService;
        private readonly IRasterFolderValidator _rasterFolderValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public RasterFolderRule(IRasterService rasterService, IRasterFolderValidator rasterFolderValidator, IReportFindingFactory reportFindingFactory)
        {
            _rasterService = rasterService ?? throw new ArgumentNullException(nameof(rasterService));
            _rasterFolderValidator = rasterFolderValidator ?? throw new ArgumentNullException(nameof(rasterFolderValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Raster Path Folder";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // This is the same key SetParameters reads, so the returned dictionary can be passed
            // back unchanged.
            return new Dictionary<string, object>
            {
                { "Required Folder", _requiredFolder }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Required Folder", out var requiredFolderValue))
            {
                // Convert.ToString turns a null value into an empty string, which Validate later
                // rejects.
                _requiredFolder = Convert.ToString(requiredFolderValue);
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

            // The check runs before any service call, so a missing folder throws instead of
            // producing a finding.
            if (string.IsNullOrWhiteSpace(_requiredFolder))
                throw new InvalidOperationException("Required folder parameter is required");

            // Get rasters without required folder using the service
            var rastersWithoutFolder = _rasterService.GetRastersWithoutFolder(file, _requiredFolder);

            // Validate using the validator component
            var (isValid, failureMessages) = _rasterFolderValidator.ValidateRasterFolders(rastersWithoutFolder, _requiredFolder);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text even on a pass.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text quotes the folder exactly as configured.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                $"Ensure all raster attachments include the required folder: {_requiredFolder}");
        }
    }
}
