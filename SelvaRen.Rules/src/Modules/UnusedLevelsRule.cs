/*
 * Checks the number of unused levels in a design file against a configured expected count and
 * reports a pass or fail finding. SetParameters stores the count and the severity. Validate asks
 * the level service for the file's unused-level information and leaves the comparison with the
 * expected count, and the message, to the validator, whose verdict the finding factory turns into
 * the result.
 */
using System;
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models.Enums;
using SelvaRen.Shared.Models;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that validates if the file has the expected number of unused levels.
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.UnusedLevelsRule")]
    internal class UnusedLevelsRule : RuleBase
    {
        /// <summary>
        /// Holds 0 until SetParameters provides a count, so an unconfigured rule validates against
        /// zero.
        /// </summary>
        private int _expectedUnusedLevelsCount;

        private readonly ILevelService _levelService;
        private readonly IUnusedLevelsValidator _unusedLevelsValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnusedLevelsRule"/> class.
        /// </summary>
        /// <param name="levelService"></param>
        /// <param name="unusedLevelsValidator"></param>
        /// <param name="reportFindingFactory"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public UnusedLevelsRule(ILevelService levelService, IUnusedLevelsValidator unusedLevelsValidator, IReportFindingFactory reportFindingFactory)
        {
            _levelService = levelService ?? throw new ArgumentNullException(nameof(levelService));
            _unusedLevelsValidator = unusedLevelsValidator ?? throw new ArgumentNullException(nameof(unusedLevelsValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <inheritdoc />
        public override string Name => "Unused Levels";

        /// <inheritdoc />
        public override Dictionary<string, object> GetParameters()
        {
            // The count is boxed as an int under the same key that SetParameters reads.
            return new Dictionary<string, object>
            {
                { "Expected Unused Levels Count", _expectedUnusedLevelsCount }
            };
        }

        /// <inheritdoc />
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Expected Unused Levels Count", out var unusedLevelsCountObj))
            {
                // Convert.ToInt32 accepts a boxed int, a long or a numeric string such as "3". A
                // non-numeric string throws FormatException and an out-of-range number throws
                // OverflowException. A fractional double is rounded to the nearest integer, with
                // ties going to the even one, so 2.5 becomes 2 and 2.6 becomes 3.
                _expectedUnusedLevelsCount = Convert.ToInt32(unusedLevelsCountObj);
            }

            Severity = severity;
        }

        /// <inheritdoc />
        public override ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // The service result goes to the validator unchanged; this rule does no counting
            // itself.
            var unusedLevelsInfo = _levelService.GetUnusedLevelsCount(file);

            var (isValid, message) = _unusedLevelsValidator.ValidateUnusedLevels(unusedLevelsInfo, _expectedUnusedLevelsCount);

            return isValid
                ? _reportFindingFactory.CreatePassFinding(Name, message, Severity)
                : _reportFindingFactory.CreateFailFinding(Name, message, Severity, "Remove unused levels as necessary.", null);
        }
    }
}
