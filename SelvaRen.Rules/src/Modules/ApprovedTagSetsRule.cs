/*
 * Checks that every tag set found in a file's models appears in a configured list of approved tag
 * sets. SetParameters stores the list as raw multi-line text. Validate splits that text with the
 * one-per-line parser, collects the tag sets in use through the element service, and hands both to
 * the validator, whose pass flag picks a pass or fail finding. The text stays unparsed between
 * calls, so it is parsed again on every Validate, and non-blank text must be set before Validate
 * runs.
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
/// Rule that validates all tag sets used in models of a file
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ApprovedTagSetsRule")]
internal class ApprovedTagSetsRule(
    IElementService elementService,
    IApprovedTagSetsValidator approvedTagSetsValidator,
    IOnePerLineParser onePerLineParser,
    IReportFindingFactory reportFindingFactory) : RuleBase
{
    
    #region Fields

    /// <summary>
    /// The primary constructor arguments are null-checked in these initializers, so a missing
    /// dependency fails when the rule is built rather than on the first Validate.
    /// </summary>
    private readonly IApprovedTagSetsValidator _approvedTagSetsValidator = approvedTagSetsValidator ?? throw new ArgumentNullException(nameof(approvedTagSetsValidator));

    private readonly IElementService _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));

    private readonly IOnePerLineParser _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));

    private readonly IReportFindingFactory _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));

    /// <summary>
    /// Holds the raw text exactly as configured. It starts empty, so Validate throws until
    /// SetParameters supplies a value.
    /// </summary>
    private string _approvedTagSets = "";

    #endregion

    #region Properties

    /// <inheritdoc />
    public override string Name => "Approved Tag Sets";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Approved Tag Sets (one per line)", _approvedTagSets}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        // A missing key keeps the previous text. A null value becomes an empty string through
        // Convert.ToString, which Validate then rejects.
        if (parameters.TryGetValue("Approved Tag Sets (one per line)", out var tagSetsValue))
        {
            _approvedTagSets = Convert.ToString(tagSetsValue);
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

        // Blank or whitespace-only text is rejected before any parsing or file scan takes place.
        if (string.IsNullOrWhiteSpace(_approvedTagSets))
        {
            throw new InvalidOperationException("Approved tag sets parameter is required");
        }
            
        var approvedTagSets = _onePerLineParser.Parse(_approvedTagSets);
        var tagSetsInModels = _elementService.GetTagSetsInModels(file);

        (bool pass, string message, string details) = _approvedTagSetsValidator.ValidateTagSets(tagSetsInModels, approvedTagSets);

        // Only a fail finding gets the validator's details and the fixed remedy text; a pass
        // carries just the message.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Remove or change unapproved tag sets in the file.", details);
    }

    #endregion
}
