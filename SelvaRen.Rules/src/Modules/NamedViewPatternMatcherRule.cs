/*
 * Checks that every named view's name contains a configured number pattern. Validate requires a
 * non-blank pattern, reads all named views from the service and tests each name with the pattern
 * parser. Only names that fail are collected, as NamedViewStructureInfo entries tagged with an
 * issue kind. That list, which may be empty, goes with the pattern to the structure validator,
 * which decides pass or fail and supplies the message for the finding factory. The pattern syntax
 * belongs to the parser; this class only stores and forwards it.
 */
using System;
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// The RuleType key ends in NamedViewPatternMatcher, while the class is named
    /// NamedViewPatternMatcherRule. Renaming the class does not change this key.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.NamedViewPatternMatcher")]
    internal class NamedViewPatternMatcherRule : RuleBase
    {
        /// <summary>
        /// Pattern text as configured. It stays empty until SetParameters supplies it, and an empty
        /// pattern makes Validate throw.
        /// </summary>
        private string _structurePattern = "";

        private readonly INamedViewService _namedViewService;
        private readonly INamedViewStructureValidator _namedViewStructureValidator;
        private readonly IPatternParser _patternParser;
        private readonly IReportFindingFactory _reportFindingFactory;

        public NamedViewPatternMatcherRule(
            INamedViewService namedViewService,
            INamedViewStructureValidator namedViewStructureValidator,
            IPatternParser patternParser,
            IReportFindingFactory reportFindingFactory)
        {
            _namedViewService = namedViewService ?? throw new ArgumentNullException(nameof(namedViewService));
            _namedViewStructureValidator = namedViewStructureValidator ?? throw new ArgumentNullException(nameof(namedViewStructureValidator));
            _patternParser = patternParser ?? throw new ArgumentNullException(nameof(patternParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Named View Pattern Matcher";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // The bracketed text is part of the key name and must match the key that SetParameters
            // looks up.
            return new Dictionary<string, object>
            {
                { "Number Pattern ([Pattern])", _structurePattern }
            };
        }

        /// <summary>
        /// Set parameters for this rule without validation
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Number Pattern ([Pattern])", out var structurePatternValue))
            {
                // Convert.ToString turns a null value into an empty string, which Validate then
                // rejects.
                _structurePattern = Convert.ToString(structurePatternValue);
            }

            Severity = severity;
        }

        /// <summary>
        /// Validate the rule against a specific file
        /// </summary>
        public override ReportFinding Validate(ICADFile file)
        {
            if (file is null)
                throw new ArgumentNullException(nameof(file));

            // A blank pattern throws InvalidOperationException before any view is read, instead of
            // yielding a finding.
            if (string.IsNullOrWhiteSpace(_structurePattern))
                throw new InvalidOperationException("Pattern is required");

            // Get all named views using the service
            var allNamedViews = _namedViewService.GetAllNamedViews(file);

            // Create list to collect structure validation issues
            var structureValidationIssues = new List<NamedViewStructureInfo>();

            foreach (var namedView in allNamedViews)
            {
                // A null view name is treated as empty, so the parser never receives null. If the
                // parser rejects such a name, it is tagged Missing below.
                var viewName = namedView.Name ?? string.Empty;

                // Check if view name contains the required structure number
                if (!_patternParser.ContainsStructureNumber(viewName, _structurePattern))
                {
                    // Blank or whitespace names are marked Missing, and any other name lacking the
                    // pattern is marked InvalidPattern.
                    var issue = string.IsNullOrWhiteSpace(viewName)
                        ? StructureValidationIssue.Missing
                        : StructureValidationIssue.InvalidPattern;

                    // Entries keep the order in which the service returned the views. Views that
                    // match are not recorded, so an empty list means every name contained the
                    // pattern.
                    structureValidationIssues.Add(new NamedViewStructureInfo
                    {
                        Name = viewName,
                        ValidationIssue = issue
                    });
                }
            }

            // Validate using the validator component
            var (isValid, failureMessages) = _namedViewStructureValidator.ValidateNamedViewStructureNumbers(structureValidationIssues, _structurePattern);

            // Create finding based on validation result
            if (isValid)
            {
                // On a pass, the validator's message becomes the finding text.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text quotes the pattern exactly as configured.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                $"Ensure all named views contain a valid name including the pattern: {_structurePattern}");
        }
    }
}
