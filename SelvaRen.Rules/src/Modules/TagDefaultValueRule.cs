/*
 * Compares tag values read from a design file with expected defaults configured as text, and
 * reports a pass or fail finding. SetParameters stores the raw defaults text and the severity.
 * Validate rejects a blank configuration, has the parser turn the text into a dictionary, reads
 * the file's tag values through the element service, and hands both to the validator. The
 * validator's message and details feed the finding, so SetParameters with non-blank defaults must
 * run before Validate.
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
    /// Rule that validates if tag values match their default values.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.TagDefaultValueRule")]
    internal class TagDefaultValueRule : RuleBase
    {
        private readonly IElementService _elementService;
        private readonly ITagDefaultValueValidator _tagDefaultValueValidator;
        private readonly IOnePerLineDefaultsParser _defaultsParser;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Raw defaults text in the Name:DefaultValue form named by the parameter key; it is parsed
        /// afresh on every Validate call.
        /// </summary>
        private string _tagDefaults = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="TagDefaultValueRule"/> class.
        /// </summary>
        /// <param name="elementService"></param>
        /// <param name="tagDefaultValueValidator"></param>
        /// <param name="defaultsParser"></param>
        /// <param name="reportFindingFactory"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public TagDefaultValueRule(
            IElementService elementService,
            ITagDefaultValueValidator tagDefaultValueValidator,
            IOnePerLineDefaultsParser defaultsParser,
            IReportFindingFactory reportFindingFactory)
        {
            _elementService = elementService ?? throw new ArgumentNullException(nameof(elementService));
            _tagDefaultValueValidator = tagDefaultValueValidator ?? throw new ArgumentNullException(nameof(tagDefaultValueValidator));
            _defaultsParser = defaultsParser ?? throw new ArgumentNullException(nameof(defaultsParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <inheritdoc />
        public override string Name => "Tag Default Values";

        /// <inheritdoc />
        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Tag Defaults (format: Name:DefaultValue)", _tagDefaults }
            };
        }

        /// <inheritdoc />
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // Without the key the earlier text stays; the severity is still replaced.
            if (parameters.TryGetValue("Tag Defaults (format: Name:DefaultValue)", out var tagDefaultsObj))
            {
                _tagDefaults = Convert.ToString(tagDefaultsObj);
            }

            Severity = severity;
        }

        /// <inheritdoc />
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Unlike a failing check, missing configuration is an error: until SetParameters
            // supplies non-blank text, Validate throws instead of returning a finding, and
            // whitespace-only text counts as blank.
            if (string.IsNullOrWhiteSpace(_tagDefaults))
            {
                throw new InvalidOperationException("Tag defaults parameter is required");
            }

            // Defaults are parsed before the file is read, so any exception the parser raises
            // stops the rule before the element service is called.
            var defaultsDictionary = _defaultsParser.Parse(_tagDefaults);
            var tagValues = _elementService.GetTagValues(file);

            // This validator also returns a details value, which only the fail finding uses.
            var (isValid, message, details) = _tagDefaultValueValidator.ValidateTagValues(tagValues, defaultsDictionary);
            
            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Update tag values from their default values.", details);
        }
    }
}
