/*
 * Checks that every model in a file has exactly the configured number of attached references.
 * Validate fetches per-model reference data from the model service and keeps the models whose
 * attachment count differs from the target. It passes only when no such model remains; otherwise
 * it names each offending model with its count in the fail message. The expected count is 0 until
 * SetParameters supplies one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules;

/// <summary>
/// Rule that checks if all models in a file have the expected number of attached references.
/// </summary>
[RuleType("SelvaRen.Rules.Modules.AttachedReferencesRule")]
internal class AttachedReferencesRule : RuleBase
{
    #region Fields

    private readonly IModelService _modelService;

    private readonly IReportFindingFactory _reportFindingFactory;

    /// <summary>
    /// This is an exact target, not a limit: a model with fewer references fails just as one with
    /// more does.
    /// </summary>
    private int _expectedReferencesCount;

    #endregion

    #region Constructors

    public AttachedReferencesRule(
        IModelService modelService,
        IReportFindingFactory reportFindingFactory)
    {
        _modelService = modelService ?? throw new ArgumentNullException(nameof(modelService));
        _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
    }

    #endregion
    #region Properties

    /// <inheritdoc />
    public override string Name => "No of Attached References";

    #endregion
    #region Methods

    /// <inheritdoc />
    public override Dictionary<string, object> GetParameters() => new()
    {
        {"Expected References Count", _expectedReferencesCount}
    };

    /// <inheritdoc />
    public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
    {
        if (parameters.TryGetValue("Expected References Count", out var expectedCountValue))
        {
            // A null value gives 0. Non-numeric text throws FormatException, and numbers outside
            // the int range throw OverflowException. A missing key keeps the earlier count.
            _expectedReferencesCount = Convert.ToInt32(expectedCountValue);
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

        // Get all model references from the file
        var modelReferences = _modelService.GetModelReferences(file);

        // Check if any models have unexpected reference counts
        var modelsWithIncorrectReferenceCount = modelReferences
            .Where(m => m.AttachmentCount != _expectedReferencesCount)
            .ToList();

        // Return pass or fail finding based on results
        if (!modelsWithIncorrectReferenceCount.Any())
        {
            // A file whose model list is empty also passes here, because nothing in it can
            // mismatch.
            return _reportFindingFactory.CreatePassFinding(
                Name,
                $"Models in file contain {_expectedReferencesCount} attached references.",
                Severity);
        }

        // With an expected count of 2 and models Design: 2, Sheet: 3 and Detail: 0, this builds
        // "Sheet: [3], Detail: [0]", keeping the service's model order.
        string details = string.Join(", ",
            modelsWithIncorrectReferenceCount.Select(model => $"{model.ModelName}: [{model.AttachmentCount}]"));

        // The list of offending models is embedded in the message itself; no separate details
        // argument is passed to the factory.
        return _reportFindingFactory.CreateFailFinding(
            Name,
            $"File contains models with incorrect number of references attached: {details}",
            Severity,
            "Detach references as necessary.");
    }

    #endregion
}
