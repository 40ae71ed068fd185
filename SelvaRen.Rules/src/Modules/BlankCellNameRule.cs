/*
 * Reports cells in a file that have blank names, with a setting that can permit them. Validate
 * gets the blank-named cells from the element service and passes them, together with the allow
 * flag, to the validator. The validator decides the outcome, message and details; the rule only
 * turns that result into a finding. The flag is false until SetParameters sets it.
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
/// Rule that validates no cells have blank names.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.BlankCellNameRule")]
internal class BlankCellNameRule : RuleBase
{
    
    #region Fields

    private readonly IBlankCellNameValidator _blankCellNameValidator;

    private readonly IElementService _elementService;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// Passed unchanged to the validator, which alone decides how it affects the outcome.
    /// </summary>
    private bool _allowBlankNames;

    #endregion

    #region Constructors

    public BlankCellNameRule(
        IElementService elementService,
        IBlankCellNameValidator blankCellNameValidator,
        IReportFindingFactory reportFindingFactory)
    {
        _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
        _blankCellNameValidator = blankCellNameValidator ?? throw new ArgumentNullException(nameof(blankCellNameValidator));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }
    #endregion
    #region Properties

    /// <inheritdoc />
    public override string Name => "Blank Cell Names";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Allow Blank Cell Names", _allowBlankNames}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Allow Blank Cell Names", out var allowBlankNamesValue))
        {
            // Null gives false, and text other than "true" or "false" throws FormatException. A
            // missing key leaves the earlier flag in place.
            _allowBlankNames = Convert.ToBoolean(allowBlankNamesValue);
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

        // Get all cells with blank names from the file
        var cellsWithBlankNames = _elementService.GetCellsWithBlankNames(file);

        // Validate the results
        (bool pass, string message, string details) = _blankCellNameValidator.ValidateBlankCellNames(cellsWithBlankNames, _allowBlankNames);

        // The remedy text is fixed whatever the validator reported, and the details are attached
        // only when the result is a fail.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Add names to all cells in the file.", details);
    }

    #endregion
}
