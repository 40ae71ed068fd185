/*
 * Compares the number of normal models a file holds, as reported by the model service, with a
 * configured count, and reports pass or fail. Unlike the other rules here, it makes the comparison
 * itself rather than through a validator and builds its own messages. SetParameters loads the
 * count, which is 0 until then.
 */
using System;
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.ModelCountRule")]
    public class ModelCountRule : RuleBase
    {
        private readonly IModelService _modelPropertiesService;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Expected model count. It is 0 until SetParameters supplies the key and is left unchanged
        /// when a later call omits it.
        /// </summary>
        private int _expectedModelCount;

        public ModelCountRule(IModelService modelPropertiesService, IReportFindingFactory reportFindingFactory)
        {
            _modelPropertiesService = modelPropertiesService ?? throw new ArgumentNullException(nameof(modelPropertiesService));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Model Count";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
        {
            { "Expected Model Count", _expectedModelCount }
        };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Expected Model Count", out var expectedModelValue))
            {
                // A null value becomes 0. A non-numeric string or a value beyond the int range
                // throws before Severity is updated.
                _expectedModelCount = Convert.ToInt32(expectedModelValue);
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

            // Only the count the service returns as normal models is compared, and the test below
            // needs an exact match.
            var normalModelCount = _modelPropertiesService.GetNormalModelCount(file);

            // This is a strict equality test. With an expected count of 2, a file with 3 models
            // fails with "File contains 3 model spaces but should have exactly 2 model spaces.",
            // while a file with exactly 2 passes.
            return normalModelCount == _expectedModelCount
                ? _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    $"File contains '{_expectedModelCount}' models.",
                    this.Severity)
                : _reportFindingFactory.CreateFailFinding(
                    this.Name,
                    $"File contains {normalModelCount} model spaces but should have exactly {_expectedModelCount} model spaces.",
                    this.Severity,
                    $"Adjust the number of model spaces to match the required count of {_expectedModelCount}.");
    }
    }
}
