/*
 * Finds element types in a file's normal models that are outside a configured set of allowed
 * types. Each non-zero value of the ElementType enum becomes its own boolean "Allow ..."
 * parameter, and SetParameters folds the true ones into one bit mask. Validate passes that mask to
 * the element service to collect unapproved element types. It then passes the same mask to the
 * validator, which decides the outcome, message and details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models.Enums;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules;

/// <summary>
/// Identifies whether elements of selected types are present in the model.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ElementsAllowedInModelRule")]
public class ElementsAllowedInModelRule : RuleBase
{
    #region Fields

    private readonly IElementService _elementService;

    private readonly IElementTypeValidator _elementTypeValidator;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// A bit mask of permitted types; 0 means no type is allowed.
    /// </summary>
    private ElementType _allowedTypes;

    #endregion

    #region Constructors

    public ElementsAllowedInModelRule(
        IElementService elementService,
        IElementTypeValidator elementTypeValidator,
        IReportFindingFactory reportFindingFactory)
    {
        _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
        _elementTypeValidator = elementTypeValidator ?? throw new ArgumentNullException(nameof(elementTypeValidator));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }
    #endregion

    #region Properties

    /// <inheritdoc />
    public override string Name => "Elements Allowed In Models";

    /// <summary>
    /// Built once per class. Zero is excluded because ANDing with it is always 0, so its parameter
    /// would always read false. The order follows Enum.GetValues, which sorts by value, so the
    /// parameter order stays stable.
    /// </summary>
    private static readonly ElementType[] AvailableTypes = Enum.GetValues(typeof(ElementType)).Cast<ElementType>().Where(t => t != 0).ToArray();

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters()
    {
        var parameters = new Dictionary<string, object>();
        foreach (var type in AvailableTypes)
        {
            // Tests one type's bits against the mask. With a mask of 5 (bits 1 and 4), a type of
            // value 4 reports true and a type of value 2 reports false.
            parameters.Add($"Allow {type}", (_allowedTypes & type) != 0);
        }
        return parameters;
    }

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        // Cleared first, so any type whose key is missing or false ends up disallowed instead of
        // keeping its earlier state.
        _allowedTypes = 0;
        foreach (var type in AvailableTypes)
        {
            // Convert.ToBoolean throws FormatException for text other than "true" or "false", and
            // that aborts the rest of the loop.
            if (parameters.TryGetValue($"Allow {type}", out var value) && Convert.ToBoolean(value))
            {
                _allowedTypes |= type;
            }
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

        // The service receives the mask so it can return only the types not covered by it. The
        // validator receives the same mask to build its message.
        var unapprovedElements = _elementService.GetElementTypesInNormalModels(file, _allowedTypes);
        (bool pass, string message, string details) = _elementTypeValidator.ValidateElementTypes(unapprovedElements, _allowedTypes);
            
        // The details are attached only to a fail finding, together with the fixed remedy.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Remove or replace unapproved element types.", details);
    }

    #endregion
}
