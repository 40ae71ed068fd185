/*
 * Fails files whose references carry any description from a configured forbidden list. The list is
 * kept as raw multi-line text, split by the one-per-line parser on each Validate, and matched
 * against the reference descriptions returned by the reference service. The validator's pass flag
 * and message become the finding. Validate throws while the list is blank, so SetParameters must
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
/// Rule that checks if any references have forbidden descriptions.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ForbiddenReferenceDescriptionRule")]
internal class ForbiddenReferenceDescriptionRule(
    IReferenceService referenceService,
    IForbiddenReferenceDescriptionValidator forbiddenDescriptionValidator,
    IOnePerLineParser onePerLineParser,
    IReportFindingFactory reportFindingFactory) : RuleBase
{
    /// <summary>
    /// The primary constructor arguments are null-checked in these initializers, so a missing
    /// dependency fails when the rule is built.
    /// </summary>
    private readonly IReferenceService _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));

    private readonly IForbiddenReferenceDescriptionValidator _forbiddenDescriptionValidator = forbiddenDescriptionValidator ?? throw new ArgumentNullException(nameof(forbiddenDescriptionValidator));

    private readonly IOnePerLineParser _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));

    private readonly IReportFindingFactory _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));

    /// <summary>
    /// Raw text as entered; it is parsed only inside Validate.
    /// </summary>
    private string _forbiddenDescriptions = "";

    /// <inheritdoc />
    public override string Name => "Forbidden Reference Descriptions";

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Forbidden Descriptions (one per line)", _forbiddenDescriptions}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        // A null value becomes an empty string through Convert.ToString. A missing key keeps the
        // earlier text.
        if (parameters.TryGetValue("Forbidden Descriptions (one per line)", out var forbiddenValue))
        {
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

        // Rejected before the reference service is called, so a blank setting costs no file scan.
        if (string.IsNullOrWhiteSpace(_forbiddenDescriptions))
        {
            throw new InvalidOperationException("Forbidden descriptions parameter is required");
        }

        // Parse the forbidden descriptions
        var forbiddenList = _onePerLineParser.Parse(_forbiddenDescriptions);
            
        // Get all reference descriptions from the file
        var referenceDescriptions = _referenceService.GetReferenceDescriptions(file);
            
        // Validate the results
        (bool pass, string message) = _forbiddenDescriptionValidator.ValidateForbiddenDescriptions(referenceDescriptions, forbiddenList);

        // The validator returns no details, so a fail finding has only the message and the fixed
        // remedy.
        return pass
            ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Change the descriptions of references to allowed values.");
    }

}
