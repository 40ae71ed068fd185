/*
 * Checks a file's named views against a list of approved words, entered as one multiline string.
 * Validate requires that text to be non-blank and splits it with the one-per-line parser. It then
 * asks the named view service for views whose words do not satisfy the list and hands that result
 * to the validator, which decides pass or fail and forms the message. The parsed list is also
 * joined into the fail remediation text, so the reader sees the allowed words.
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

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that validates named views contain exactly one approved word from a provided list.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.NamedViewApprovedWordRule")]
    internal class NamedViewApprovedWordRule : RuleBase
    {
        /// <summary>
        /// Raw multiline text as configured, stored unparsed. It is parsed again on every Validate
        /// call.
        /// </summary>
        private string _approvedWords = "";

        private readonly INamedViewService _namedViewService;
        private readonly INamedViewApprovedWordValidator _namedViewApprovedWordValidator;
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly IReportFindingFactory _reportFindingFactory;

        public NamedViewApprovedWordRule(
            INamedViewService namedViewService,
            INamedViewApprovedWordValidator namedViewApprovedWordValidator,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            _namedViewService = namedViewService ?? throw new ArgumentNullException(nameof(namedViewService));
            _namedViewApprovedWordValidator = namedViewApprovedWordValidator ?? throw new ArgumentNullException(nameof(namedViewApprovedWordValidator));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Named View Approved Word";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the raw text rather than the parsed list, so the value passes back through
            // SetParameters unchanged.
            return new Dictionary<string, object>
            {
                { "Approved Words (one per line)", _approvedWords }
            };
        }

        /// <summary>
        /// Set parameters for this rule
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Approved Words (one per line)", out var approvedWordsValue))
            {
                // Convert.ToString turns a null value into an empty string, which Validate then
                // rejects.
                _approvedWords = Convert.ToString(approvedWordsValue);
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

            // A blank or never-set list throws instead of producing a finding, so the caller gets
            // an exception rather than a failed result.
            if (string.IsNullOrWhiteSpace(_approvedWords))
                throw new InvalidOperationException("Approved words parameter is required");

            // Parse approved words
            var approvedWordsList = _onePerLineParser.Parse(_approvedWords);

            // Get views with invalid approved words using the service
            var viewsWithInvalidWords = _namedViewService.GetViewsWithInvalidApprovedWords(file, approvedWordsList);

            // Validate using the validator component
            var (isValid, failureMessages) = _namedViewApprovedWordValidator.ValidateNamedViewApprovedWords(viewsWithInvalidWords, approvedWordsList);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text even on a pass.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // string.Join separates the parsed words with a comma and a space. For example, a list
            // parsed to North and South yields "North, South".
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                $"Ensure all named views contain exactly one approved word: {string.Join(", ", approvedWordsList)}");
        }
    }
}
