/*
 * Reports models whose descriptions are blank, with a setting that can permit them. Validate asks
 * the model service for the models with blank descriptions and passes them, together with the
 * allow flag, to the validator. The validator returns only a pass flag and a message, and the rule
 * then builds the finding. The flag is false until SetParameters sets it.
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

namespace SelvaRen.Rules.Modules;

/// <summary>
/// Rule that validates no models have blank descriptions.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.BlankModelDescriptionRule")]
internal class BlankModelDescriptionRule : RuleBase
{
    
    #region Fields

    private readonly IBlankModelDescriptionValidator _blankDescriptionValidator;

    private readonly IModelService _modelService;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// Passed unchanged to the validator, which alone decides how it affects the outcome.
    /// </summary>
    private bool _allowBlankDescriptions;

    #endregion

    #region Constructors

    public BlankModelDescriptionRule(
        IModelService modelService,
        IBlankModelDescriptionValidator blankDescriptionValidator,
        IReportFindingFactory reportFindingFactory)
    {
        _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
        _blankDescriptionValidator = blankDescriptionValidator ?? throw new ArgumentNullException(nameof(blankDescriptionValidator));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }
    #endregion
    #region Properties

    /// <inheritdoc />
    public override string Name => "Blank Model Descriptions";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Allow Blank Model Descriptions", _allowBlankDescriptions}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Allow Blank Model Descriptions", out var allowBlankValue))
        {
            // Null gives false, and text other than "true" or "false" throws FormatException. A
            // missing key leaves the earlier flag in place.
            _allowBlankDescriptions = Convert.ToBoolean(allowBlankValue);
        }

        Severity = severity;
    }

    /// <inheritdoc />
    public override ReportFinding Validate(ICADFile file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }

        // Get all models with blank descriptions from the file
        var modelsWithBlankDescriptions = _modelService.GetModelsWithBlankDescriptions(file);

        // Validate the results
        (bool pass, string message) = _blankDescriptionValidator.ValidateModelDescriptions(modelsWithBlankDescriptions, _allowBlankDescriptions);

        // This validator returns no details, so a fail finding carries only the message and a
        // fixed remedy.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Add descriptions to all models in the file.");
    }

    #endregion
}
