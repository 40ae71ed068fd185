/*
 * Checks that a file uses one named color table. SetParameters stores the expected name. Validate
 * reads the file's color table name from the model service, compares the two exactly, and builds
 * messages that quote both names. A blank expected name makes Validate throw before the file is
 * read.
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
/// Rule that validates a file contains the correct color table
/// </summary>
[RuleType("SelvaRen.Rules.Modules.ColorTableRule")]
public class ColorTableRule : RuleBase
{
    #region Fields

    private readonly IModelService _modelPropertiesService;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// Empty until configured; Validate refuses to run while this is blank.
    /// </summary>
    private string _colorTableName = "";

    #endregion

    #region Constructors

    public ColorTableRule(
        IModelService modelPropertiesService,
        IReportFindingFactory reportFindingFactory)
    {
        _modelPropertiesService = modelPropertiesService ?? throw new ArgumentNullException(nameof(modelPropertiesService));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override string Name => "Color Table";

    #endregion

    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Color Table Name", _colorTableName}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Color Table Name", out var colorTableNameValue))
        {
            // A null value becomes an empty string through Convert.ToString. A missing key keeps
            // the earlier name.
            _colorTableName = Convert.ToString(colorTableNameValue);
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

        // This check comes after the file check, so a null file is reported first even when the
        // name is also missing.
        if (string.IsNullOrWhiteSpace(_colorTableName))
        {
            throw new InvalidOperationException("Color table name parameter is required");
        }

        var fileColorTable = _modelPropertiesService.GetColorTableName(file);

        // String == is ordinal and case-sensitive, so "Standard" and "standard" do not match.
        // Surrounding spaces in the configured name are kept and also cause a mismatch.
        if (fileColorTable == _colorTableName)
        {
            return _reportFindingFactory.CreatePassFinding(Name, $"File contains color table '{fileColorTable}'.", Severity);
        }

        // If the service returns null, the interpolation renders it as empty quotes in the
        // message.
        return _reportFindingFactory.CreateFailFinding(Name, $"File contains color table '{fileColorTable}' but should contain '{_colorTableName}'.", Severity,
            $"Add and use the color table '{_colorTableName}' removing all other colour tables.");
    }

    #endregion
}
