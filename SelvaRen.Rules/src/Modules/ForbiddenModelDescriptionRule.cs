/*
 * Fails files whose models carry any description from a configured forbidden list. The list is
 * stored as raw multi-line text and split by the one-per-line parser on each Validate. The parsed
 * list is checked against the model descriptions that the model service returns, and the validator
 * decides the outcome and message. Validate throws while the list is blank, so SetParameters must
 * supply it first.
 */
using System;
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules;

/// <summary>
/// Rule that validates no models have forbidden descriptions.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ForbiddenModelDescriptionRule")]
internal class ForbiddenModelDescriptionRule : RuleBase
{
    
    #region Fields

    private readonly IForbiddenModelDescriptionValidator _forbiddenDescriptionValidator;

    private readonly IModelService _modelService;

    private readonly IOnePerLineParser _onePerLineParser;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// Raw text as entered; it is parsed only inside Validate, never on set.
    /// </summary>
    private string _forbiddenDescriptions = "";

    #endregion

    #region Constructors

    public ForbiddenModelDescriptionRule(
        IModelService modelService,
        IForbiddenModelDescriptionValidator forbiddenDescriptionValidator,
        IOnePerLineParser onePerLineParser,
        IReportFindingFactory reportFindingFactory)
    {
        _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
        _forbiddenDescriptionValidator = forbiddenDescriptionValidator ?? throw new ArgumentNullException(nameof(forbiddenDescriptionValidator));
        _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }
    #endregion
    #region Properties

    /// <inheritdoc />
    public override string Name => "Forbidden Model Descriptions";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Forbidden Descriptions (one per line)", _forbiddenDescriptions}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Forbidden Descriptions (one per line)", out var forbiddenValue))
        {
            // A null value becomes an empty string through Convert.ToString. A missing key keeps
            // the earlier text.
            _forbiddenDescriptions = Convert.ToString(forbiddenValue);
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

        // Rejected before parsing or reading the file, so a blank setting never reaches the
        // service or the validator.
        if (string.IsNullOrWhiteSpace(_forbiddenDescriptions))
        {
            throw new InvalidOperationException("Forbidden descriptions parameter is required");
        }
            
        // Parsed on every call, so changes made through SetParameters take effect on the next
        // Validate.
        var forbiddenList = _onePerLineParser.Parse(_forbiddenDescriptions);
            
        var modelDescriptions = _modelService.GetModelDescriptions(file);
            
        (bool pass, string message) = _forbiddenDescriptionValidator.ValidateForbiddenDescriptions(modelDescriptions, forbiddenList);

        // The validator returns no details, so a fail finding holds only the message and a fixed
        // remedy.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Change the descriptions of models to allowed values.");
    }

    #endregion
}
