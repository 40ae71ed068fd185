/*
 * Checks that a drawing contains the tag elements named in a configured list, and reports a pass
 * or fail finding. The list is kept as one multi-line string and split by the one-per-line parser
 * when Validate runs. The element service returns the tag elements found in the file's models, and
 * the tags validator compares them with the list and writes the message. The list starts empty, so
 * SetParameters must fill it before Validate, which otherwise throws. Only the pass or fail
 * choice, the severity and the fixed advice are added here.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that checks whether required tag elements are present in the DGN file
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.RequiredTagsRule")]
    internal class RequiredTagsRule : RuleBase
    {
        private readonly IElementService _elementService;
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly IReportFindingFactory _reportFindingFactory;
        private readonly IRequiredTagsValidator _requiredTagsValidator;
        /// <summary>
        /// Raw one-per-line text, which starts empty and is rejected by Validate until it is set.
        /// </summary>
        private string _requiredTags = "";

        /// <summary>
        /// Creates a new instance of RequiredTagsRule
        /// </summary>
        /// <param name="elementService">Service for element operations</param>
        /// <param name="requiredTagsValidator">Validator for required tags</param>
        /// <param name="onePerLineParser">Parser for one per line strings</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public RequiredTagsRule(
            IElementService elementService,
            IRequiredTagsValidator requiredTagsValidator,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            // Every dependency must be supplied, and a null one throws ArgumentNullException
            // naming it.
            _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
            _requiredTagsValidator = requiredTagsValidator ?? throw new ArgumentNullException(nameof(requiredTagsValidator));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Required Tags";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the raw text unchanged, under the key that SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Required Tags (one per line)", _requiredTags }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // When the key is absent the earlier list stays. A null value becomes an empty string,
            // which Validate later refuses.
            if (parameters.TryGetValue("Required Tags (one per line)", out object tagsValue))
            {
                _requiredTags = Convert.ToString(tagsValue);
            }
            Severity = severity;
        }

        /// <summary>
        /// Validates the presence of required tags
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            // The file is checked before the settings, so a null file throws ArgumentNullException
            // even when the rule is unconfigured.
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Whitespace-only text counts as missing. A list that parses to no names is not
            // refused here but handed to the validator.
            if (string.IsNullOrWhiteSpace(_requiredTags))
                throw new InvalidOperationException("Required tags parameter is required");

            // Parse the required tags from the one-per-line format
            IEnumerable<string> requiredTagsList = _onePerLineParser.Parse(_requiredTags);

            // Get all tag elements in the models
            var fileTagElements = _elementService.GetTagElementsInModels(file);

            // Validate the results
            var (isValid, message) = _requiredTagsValidator.ValidateRequiredTags(fileTagElements, requiredTagsList);

            // Create report finding
            if (isValid)
            {
                // The validator's message is passed through unchanged in both outcomes.
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice is fixed text and names no tags.
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    $"Add the missing required tags to the file.");
            }
        }
    }
}
