/*
 * Compares whether a design file has cell libraries attached against one configured boolean
 * expectation. The flag set through SetParameters decides which outcome passes and which message
 * and remedy are reported. Validate asks the reference service once and compares the answer with
 * the flag. If parameters are never set, the flag is false, so any attached library makes the rule
 * fail.
 */
using System;
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules;

/// <summary>
/// Rule that checks if design file has attached cell libraries.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.AttachedCellLibrariesRule")]
public class AttachedCellLibrariesRule : RuleBase
{
    #region Fields

    private readonly IReferenceService _referenceService;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// True means libraries must be attached and false means none may be. The parameter is labelled
    /// "Allow", but a true value makes a file without libraries fail.
    /// </summary>
    private bool _shouldHaveAttachedLibraries;

    #endregion

    #region Constructors

    public AttachedCellLibrariesRule(
        IReferenceService referenceService,
        IReportFindingFactory reportFindingFactory)
    {
        _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override string Name => "Attached Cell Libraries";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Allow Attached Cell Libraries", _shouldHaveAttachedLibraries},
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        // Convert.ToBoolean accepts a bool or a "true"/"false" string, returns false for null, and
        // throws FormatException for other text. A missing key keeps the earlier value.
        if (parameters.TryGetValue("Allow Attached Cell Libraries", out var shouldHaveLibrariesValue))
        {
            _shouldHaveAttachedLibraries = Convert.ToBoolean(shouldHaveLibrariesValue);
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

        // The reference service is called once per Validate, and its single boolean drives the
        // rest of the method.
        bool hasAttachedLibraries = _referenceService.CellLibrariesAttached(file);

        // Check if the file matches the rule expectations
        if (hasAttachedLibraries == _shouldHaveAttachedLibraries)
        {
            // Reached only when the file matches the flag, so the flag alone describes what was
            // found. For example, a false flag and no libraries reports "File has no attached cell
            // libraries."
            string resultMessage = _shouldHaveAttachedLibraries
                ? "File has attached cell libraries."
                : "File has no attached cell libraries.";

            return _reportFindingFactory.CreatePassFinding(Name, resultMessage, Severity);
        }

        // Rule failed - generate appropriate message
        string failureDesc = _shouldHaveAttachedLibraries
            ? "File has no attached cell libraries when they are required."
            : "File has attached cell libraries when they are not allowed.";

        string action = _shouldHaveAttachedLibraries
            ? "Attach required cell libraries to the file."
            : "Detach all cell libraries from the file.";

        return _reportFindingFactory.CreateFailFinding(Name, failureDesc, Severity, action);
    }

    #endregion
}
