/*
 * Checks that the models in a drawing file use a configured precision format for their working
 * units, and reports the result as a finding. SetParameters accepts the format in whatever shape
 * it arrives, turns it into the PrecisionFormat enum, and stores it with the severity. Validate
 * asks the model service for the models whose accuracy differs from that format and has the
 * validator judge the result. The factory builds the finding, and on failure the hint names the
 * required format by its display text. Until SetParameters runs, the format is the enum's default
 * value.
 */
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Helpers;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.WorkingUnitsAccuracyRule")]
    public class WorkingUnitsAccuracyRule : RuleBase
    {
        private PrecisionFormat _precisionFormat;
        private readonly IModelService _modelService;
        private readonly IWorkingUnitsAccuracyValidator _workingUnitsAccuracyValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public WorkingUnitsAccuracyRule(
        IModelService modelService,
        IWorkingUnitsAccuracyValidator workingUnitsAccuracyValidator,
        IReportFindingFactory reportFindingFactory)
        {
            _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
            _workingUnitsAccuracyValidator = workingUnitsAccuracyValidator ?? throw new ArgumentNullException(nameof(workingUnitsAccuracyValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }
        public override string Name => "Working Units - Accuracy";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Precision Format", _precisionFormat }
            };
        }

        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // The value reaches this method in different forms depending on its source, so each
            // form is converted to the enum separately.
            if (parameters.TryGetValue("Precision Format", out var precisionFormatValue))
            {
                // Json.NET reads an untyped integer as a long, so a numerically stored format
                // arrives here. It is cast to the enum.
                if (precisionFormatValue is long longValue)
                {
                    _precisionFormat = (PrecisionFormat)longValue;
                }
                else if (precisionFormatValue is string strValue)
                {
                    // In case it's stored as a string like "Fractional8"
                    _precisionFormat = (PrecisionFormat)Enum.Parse(typeof(PrecisionFormat), strValue);
                }
                else
                {
                    // Covers a value already held as the enum, for example one taken directly from
                    // GetParameters without passing through JSON.
                    _precisionFormat = (PrecisionFormat)precisionFormatValue;
                }
            }


            Severity = severity;
        }
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // The format is passed to both the lookup and the validator, so the list of failing
            // models and the message describe the same expected format.
            var result = _modelService.GetModelsWithIncorrectAccuracy(file, _precisionFormat);
            var (isValid, message) = _workingUnitsAccuracyValidator.ValidateAccuracy(result, _precisionFormat);

            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                     Severity,
                   "Adjust the precision format in each of the named models to " + _precisionFormat.GetDisplayText() + "."
                );
        }
    }
}
