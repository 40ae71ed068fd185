/*
 * Finds element types in a file's sheet models that are outside a configured set of allowed types.
 * Each non-zero ElementType value is exposed as a boolean "Allow ..." parameter, and SetParameters
 * combines the enabled ones into one bit mask. Validate gives that mask to the element service,
 * which gathers unapproved types from sheet models only. The result and the mask then go to the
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
/// Identifies whether elements of selected types are present in the sheet models.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ElementsAllowedInSheetsRule")]
public class ElementsAllowedInSheetsRule : RuleBase
{
    #region Fields

    private readonly IElementService _elementService;

    private readonly IElementTypeValidator _elementTypeValidator;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// A bit mask of permitted types in sheets; 0, the starting value, permits nothing.
    /// </summary>
    private ElementType _allowedTypes;

    #endregion

    #region Constructors

    public ElementsAllowedInSheetsRule(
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
    public override string Name => "Elements Allowed In Sheets";

    /// <summary>
    /// Computed once. Zero is dropped because it sets no bit and could never read as allowed. The
    /// values come out sorted by value, which fixes the order of the parameters.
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
            // A type is reported as allowed when any of its bits is in the mask. With a mask of 6
            // (bits 2 and 4), a type of value 2 gives true and a type of value 1 gives false.
            parameters.Add($"Allow {type}", (_allowedTypes & type) != 0);
        }
        return parameters;
    }

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        // Rebuilt from scratch on every call, so an omitted or false key removes a type that an
        // earlier call allowed.
        _allowedTypes = 0;
        foreach (var type in AvailableTypes)
        {
            // A value that Convert.ToBoolean cannot parse throws FormatException and leaves the
            // mask partly built.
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
            
        // The mask narrows the service's scan to disallowed types. The validator gets the same
        // mask for its message.
        var unapprovedElements = _elementService.GetElementTypesInSheetModels(file, _allowedTypes);
        (bool pass, string message, string details) = _elementTypeValidator.ValidateElementTypes(unapprovedElements, _allowedTypes);
            
        // Only a fail finding receives the details and the fixed remedy text.
        return pass
            ? _reportFindingFactory.CreatePassFinding(this.Name, message, Severity)
            : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Remove or replace unapproved element types.", details);
    }

    #endregion
}
