/*
 * Checks that a drawing contains every tag set named in a configured list, and reports a pass or
 * fail finding. The list is one multi-line string split by the one-per-line parser. The element
 * service collects the tag sets found in the file's models, and the tag-set validator compares the
 * two and writes the message. The list starts empty, and Validate throws until SetParameters fills
 * it. The rule itself adds only the choice between pass and fail, the severity and the fixed
 * advice.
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
    /// Rule that checks whether required tag sets are present in the DGN file
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.RequiredTagSetsRule")]
    internal class RequiredTagSetsRule : RuleBase
    {
        private readonly IElementService _elementService;
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly IReportFindingFactory _reportFindingFactory;
        private readonly IRequiredTagSetsValidator _requiredTagSetsValidator;
        /// <summary>
        /// Kept as raw text and parsed on each Validate call; an empty value makes Validate throw.
        /// </summary>
        private string _requiredTagSets = "";

        /// <summary>
        /// Creates a new instance of RequiredTagSetsRule
        /// </summary>
        /// <param name="elementService">Service for element operations</param>
        /// <param name="requiredTagSetsValidator">Validator for required tag sets</param>
        /// <param name="onePerLineParser">Parser for one per line strings</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public RequiredTagSetsRule(
            IElementService elementService,
            IRequiredTagSetsValidator requiredTagSetsValidator,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            // All four dependencies are required, and a null one throws ArgumentNullException
            // naming it.
            _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
            _requiredTagSetsValidator = requiredTagSetsValidator ?? throw new ArgumentNullException(nameof(requiredTagSetsValidator));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Required Tag Sets";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the raw text under the key that SetParameters reads, so the two must stay in
            // step.
            return new Dictionary<string, object>
            {
                { "Required Tag Sets (one per line)", _requiredTagSets }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // An absent key keeps the old list, and a null value becomes empty through
            // Convert.ToString and is refused in Validate.
            if (parameters.TryGetValue("Required Tag Sets (one per line)", out object tagSetsValue))
            {
                _requiredTagSets = Convert.ToString(tagSetsValue);
            }
            Severity = severity;
        }

        /// <summary>
        /// Validates the presence of required tag sets
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Only blank text is refused. A parsed list that turns out empty is passed on to the
            // validator, with no count check made here.
            if (string.IsNullOrWhiteSpace(_requiredTagSets))
                throw new InvalidOperationException("Required tag sets parameter is required");

            // Parse the required tag sets from the one-per-line format
            IEnumerable<string> requiredTagSetsList = _onePerLineParser.Parse(_requiredTagSets);

            // Get all tag sets in the file
            var fileTagSets = _elementService.GetTagSetsInModels(file);

            // Validate the results
            var (isValid, message) = _requiredTagSetsValidator.ValidateRequiredTagSets(fileTagSets, requiredTagSetsList);

            // Create report finding
            if (isValid)
            {
                // The pass message is whatever the validator wrote, with the rule name and stored
                // severity attached.
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice does not name the tag sets, so any detail comes only from the
                // validator's message.
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    $"Add the missing required tag sets to the file.");
            }
        }
    }
}
