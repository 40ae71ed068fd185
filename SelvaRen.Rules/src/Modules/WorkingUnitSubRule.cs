/*
 * Checks that the models in a drawing file use a configured sub working unit and reports the
 * result as a finding. SetParameters stores the unit name and the severity, and GetParameters
 * returns the unit under the same key so the setting round-trips with a rule set. Validate asks
 * the model service for the models whose sub unit differs, and the sub-unit validator turns that
 * into a pass or fail with a message. The factory wraps the result, adding an adjustment hint on
 * failure.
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
    [RuleType("SelvaRen.Rules.Modules.WorkingUnitSubRule")]
    public class WorkingUnitSubRule : RuleBase
    {
        private readonly IReportFindingFactory _reportFindingFactory;
        private readonly IModelService _modelPropertiesService;
        private readonly IWorkingUnitSubValidator _workingUnitSubValidator;
        /// <summary>
        /// An empty string until SetParameters provides a unit, and that empty value is what
        /// Validate compares against.
        /// </summary>
        private string _subUnit = "";
       

        public WorkingUnitSubRule(
        IModelService modelPropertiesService,
        IWorkingUnitSubValidator workingUnitSubValidator,
        IReportFindingFactory reportFindingFactory)
        {
            _modelPropertiesService = modelPropertiesService ?? throw new ArgumentNullException(nameof(modelPropertiesService));
            _workingUnitSubValidator = workingUnitSubValidator ?? throw new ArgumentNullException(nameof(workingUnitSubValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }
        public override string Name => "Working Units - Sub";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Working Units - Sub Unit", _subUnit }
            };
        }

        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {

            // A missing key leaves the previous unit in place, but the severity passed in is
            // always applied.
            if (parameters.TryGetValue("Working Units - Sub Unit", out var subUnitObj))
            {
                _subUnit = Convert.ToString(subUnitObj);
            }
            Severity = severity;
        }
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            var result = _modelPropertiesService.GetModelsWithIncorrectSubUnit(file, _subUnit);
            var (isValid, message) = _workingUnitSubValidator.ValidateWorkingSubUnits(result, _subUnit);

            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    "Adjust the SubUnit in each of the named models."
                );
        }

    }
}
