/*
 * Compares the elements placed on the default level against a configured expected count. Validate
 * collects those elements through the element service and hands them, with the count, to the
 * validator. The validator returns a pass flag, a message and details, and the rule turns that
 * result into a finding. The count is 0 until SetParameters supplies one.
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
/// Rule that checks if elements are on the default level.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ElementsOnDefaultLevelRule")]
internal class ElementsOnDefaultLevelRule : RuleBase
{
    #region Fields

    /// <summary>
    /// Passed unchanged to the validator, which alone decides how the collected elements are judged
    /// against it.
    /// </summary>
    private int _expectedElementCount;
    
    private readonly IElementService _elementScanService;
    
    private readonly IDefaultElementValidator _elementValidator;

    private readonly IReportFindingFactory _reportFindingFactory;

    #endregion

    #region Constructors

    public ElementsOnDefaultLevelRule(
        IElementService elementScanService,
        IDefaultElementValidator elementValidator,
        IReportFindingFactory reportFindingFactory)
    {
        _elementScanService = elementScanService ?? throw new ArgumentNullException(nameof(elementScanService));
        _elementValidator = elementValidator ?? throw new ArgumentNullException(nameof(elementValidator));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }

    #endregion
    #region Properties

    /// <inheritdoc />
    public override string Name => "Elements On Default Level";

    #endregion
    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Expected Elements Count", _expectedElementCount}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Expected Elements Count", out var expectedCountValue))
        {
            // A null value gives 0. Non-numeric text throws FormatException, and numbers outside
            // the int range throw OverflowException. A missing key keeps the earlier count.
            _expectedElementCount = Convert.ToInt32(expectedCountValue);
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

        // Get all elements on default level from the file
        var elementsOnDefaultLevel = _elementScanService.GetElementsOnDefaultLevel(file);
            
        // Validate the results
        (bool pass, string message, string details) = _elementValidator.ValidateDefaultElements(elementsOnDefaultLevel, _expectedElementCount);
            
        // Details go only into a fail finding, together with the fixed remedy.
        return pass
            ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Change element levels as necessary.", details);
    }

    #endregion
}
