/*
 * Checks a CAD file's levels against a configured list of approved level names and returns a pass
 * or fail finding. The list is one multi-line string, set and read through a single parameter key.
 * Validate parses it into names, asks the level service for every level in the file, and lets the
 * level validator decide. Each unapproved level is listed in the fail description. SetParameters
 * must provide a non-blank list before Validate, which otherwise throws InvalidOperationException.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Modules
{
    [RuleType("SelvaRen.Rules.Modules.ApprovedLevelsRule")]
    internal class ApprovedLevelsRule : RuleBase
    {
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly ILevelService _levelService;
        private readonly ILevelValidator _levelValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Starts empty, which Validate treats as unconfigured and refuses to run with.
        /// </summary>
        private string _approvedLevels = "";
        public ApprovedLevelsRule(
            ILevelService levelService,
            ILevelValidator levelValidator,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            // Null dependencies are rejected here so that Validate can use them without checks.
            _levelService = levelService ?? throw new ArgumentNullException(nameof(levelService));
            _levelValidator = levelValidator ?? throw new ArgumentNullException(nameof(levelValidator));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        public override string Name => "Approved Levels";

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object> { { "Approved Levels (one per line)", _approvedLevels } };
        }

        /// <summary>
        /// A dictionary without the key leaves the previous list in place, but the severity always
        /// takes the value passed in.
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Approved Levels (one per line)", out var levels))
                _approvedLevels = Convert.ToString(levels);
            Severity = severity;
        }

        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Blank or whitespace-only text is rejected, rather than being treated as an empty
            // list that every level would fail against.
            if (string.IsNullOrWhiteSpace(_approvedLevels))
                throw new InvalidOperationException("Approved levels parameter is required");

            var approvedLevels = _onePerLineParser.Parse(_approvedLevels);
            var fileLevels = _levelService.GetAllLevels(file);
            // Unlike the cell validator, this one returns only the verdict and the offending
            // names, so the fail finding gets null as its last argument.
            var (isValid, invalidLevels) = _levelValidator.ValidateLevels(fileLevels, approvedLevels);

            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(
                    Name,
                    "All levels in file are approved.",
                    Severity);
            }
            else
            {
                // Levels A and B give the description "File contains unapproved levels:\nA\nB".
                var result = string.Join("\n", invalidLevels);
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    $"File contains unapproved levels:\n{result}",
                    Severity,
                    "Remove unapproved levels from the file.",
                    null);
            }
        }
    }
}
