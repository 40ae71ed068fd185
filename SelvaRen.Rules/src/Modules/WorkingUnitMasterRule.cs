/*
 * Checks that the models in a drawing file use a configured master working unit and reports the
 * result as a finding. SetParameters stores the unit name and the severity, and GetParameters
 * returns the unit under the same key used to read it. Validate first asks the model service for
 * the models whose master unit differs from the configured one. The validator turns that result
 * into a pass or fail with a message. The finding factory wraps it, adding a hint to adjust the
 * named models on failure.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.WorkingUnitMasterRule")]
    public class WorkingUnitMasterRule : RuleBase
    {
        private readonly IModelService _modelPropertiesService;
        private readonly IWorkingUnitValidator _workingUnitValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Starts as an empty string, so Validate compares against an empty unit name until
        /// SetParameters has supplied one.
        /// </summary>
        private string _masterUnit = "";
           

        public WorkingUnitMasterRule(
        IModelService modelPropertiesService,
        IWorkingUnitValidator workingUnitValidator,
        IReportFindingFactory reportFindingFactory)
        {
            _modelPropertiesService = modelPropertiesService ?? throw new ArgumentNullException(nameof(modelPropertiesService));
            _workingUnitValidator = workingUnitValidator ?? throw new ArgumentNullException(nameof(workingUnitValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }
        public override string Name => "Working Units - Master";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Working Units - Master Unit", _masterUnit }
            };
        }

        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // The key must match the one written by GetParameters. When it is absent, the previous
            // unit is kept while the severity is still replaced.
            if (parameters.TryGetValue("Working Units - Master Unit", out var masterUnitObj))
            {
                _masterUnit = Convert.ToString(masterUnitObj);
            }

            Severity = severity;
        }
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // The same configured unit is passed to both the lookup and the validator, so the
            // message can name the expected unit alongside the offending models.
            var result = _modelPropertiesService.GetModelsWithIncorrectMasterUnit(file, _masterUnit);
            var (isValid, message) = _workingUnitValidator.ValidateWorkingUnits(result, _masterUnit);

            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    "Adjust the MasterUnit in each of the named models."
                );
        }
    }
}
