/*
 * Checks, model by model, how many references are not displayed, against a configured expected
 * count. Validate combines two reads from the reference service: the list of models and the
 * non-displayed references grouped by model name. Every listed model is kept, given an empty list
 * when it has no hidden-reference entry. Only models whose hidden count differs from the expected
 * one are handed to the validator, which decides pass or fail and supplies the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that validates the count of non-displaying references.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.NonDisplayingReferencesRule")]
    internal class NonDisplayingReferencesRule : RuleBase
    {
        /// <summary>
        /// Expected number of hidden references per model, not per file. It is 0 until
        /// SetParameters supplies it.
        /// </summary>
        private int _expectedReferencesCount;

        private readonly IReferenceService _referenceService;
        private readonly IReferenceDisplayValidator _referenceDisplayValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Initializes a new instance of the NonDisplayingReferencesRule class.
        /// </summary>
        public NonDisplayingReferencesRule(IReferenceService referenceService, IReferenceDisplayValidator referenceDisplayValidator, IReportFindingFactory reportFindingFactory)
        {
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referenceDisplayValidator = referenceDisplayValidator ?? throw new ArgumentNullException(nameof(referenceDisplayValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Non-Displaying References";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Expected Non-Displaying References Count", _expectedReferencesCount }
            };
        }

        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Expected Non-Displaying References Count", out var expectedCountValue))
            {
                // A null value becomes 0. A non-numeric string or a value beyond the int range
                // throws and keeps the old count.
                _expectedReferencesCount = Convert.ToInt32(expectedCountValue);
            }

            Severity = severity;
        }

        public override ReportFinding Validate(ICADFile file)
        {
            if (file is null)
                throw new ArgumentNullException(nameof(file));

            // Every model, with its non-displayed references (none when the service omits it),
            // whose count differs from the expected one
            var hiddenByModel = _referenceService.GetNonDisplayedReferences(file).ToDictionary(r => r.ModelName);
            // Models come from GetModelReferences, so hidden-reference entries for names absent
            // from that list are dropped. Take an expected count of 0, model A with two hidden
            // references and model B with no entry: A is kept because 2 differs from 0, while B
            // gets an empty list and is dropped. With an expected count of 1, both are kept.
            var nonDisplayedReferences = _referenceService.GetModelReferences(file)
                .Select(m => hiddenByModel.GetValueOrDefault(m.ModelName) ?? new ReferenceDisplayInfo { ModelName = m.ModelName, NonDisplayedReferences = [] })
                .Where(r => r.NonDisplayedReferences.Count != _expectedReferencesCount)
                .ToList();

            // Validate using the validator component
            var (isValid, failureMessages) = _referenceDisplayValidator.ValidateNonDisplayedReferences(
                nonDisplayedReferences,
                _expectedReferencesCount);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text even on a pass.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text is fixed, whichever models were reported.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                "Detach or display references as necessary.");
        }
    }
}
