/*
 * Compares the number of point clouds attached to a file with a configured expected count.
 * Validate reads the actual count from the point cloud service and passes both numbers to the
 * validator, which decides pass or fail and supplies the message. The finding factory then builds
 * the finding with the configured severity. The expected count is 0 until SetParameters provides
 * it.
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
    [RuleType("SelvaRen.Rules.Modules.PointCloudRule")]
    internal class PointCloudRule : RuleBase
    {
        /// <summary>
        /// Expected count. It keeps its last value when a later SetParameters call omits the key.
        /// </summary>
        private int _expectedPointCloudsCount;

        private readonly IPointCloudService _pointCloudService;
        private readonly IPointCloudValidator _pointCloudValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public PointCloudRule(IPointCloudService pointCloudService, IPointCloudValidator pointCloudValidator, IReportFindingFactory reportFindingFactory)
        {
            _pointCloudService = pointCloudService ?? throw new ArgumentNullException(nameof(pointCloudService));
            _pointCloudValidator = pointCloudValidator ?? throw new ArgumentNullException(nameof(pointCloudValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Point Clouds Attached";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Expected Point Clouds Count", _expectedPointCloudsCount }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // The parameters dictionary must be non-null. A missing key leaves the count
            // unchanged, but severity is still updated.
            if (parameters.TryGetValue("Expected Point Clouds Count", out var expectedCountValue))
            {
                // A null value becomes 0. A non-numeric string or a value beyond the int range
                // throws FormatException or OverflowException before Severity is set.
                _expectedPointCloudsCount = Convert.ToInt32(expectedCountValue);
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

            // Get point cloud count using the service
            var actualPointCloudCount = _pointCloudService.GetPointCloudCount(file);

            // Validate using the validator component
            var (isValid, failureMessages) = _pointCloudValidator.ValidatePointCloudCount(actualPointCloudCount, _expectedPointCloudsCount);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text on a pass too.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text is fixed, whatever the actual count was.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                "Detach Point Clouds as necessary.");
        }
    }
}
