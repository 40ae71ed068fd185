/*
 * Reports named views that still carry untitled default names, with a configurable switch that
 * allows them. Validate gets the untitled views from the named view service and passes them, with
 * the switch, to the validator. The validator's verdict and message decide which finding the
 * factory builds. The switch is false until SetParameters sets it.
 */
using System;
using System.Collections.Generic;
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
    [RuleType("SelvaRen.Rules.Modules.NamedViewRule")]
    internal class NamedViewRule : RuleBase
    {
        /// <summary>
        /// False by default, so without a SetParameters call the validator is told that untitled
        /// names are not allowed.
        /// </summary>
        private bool _allowUntitledViewNames;

        private readonly INamedViewService _namedViewService;
        private readonly INamedViewValidator _namedViewValidator;
        private readonly IReportFindingFactory _reportFindingFactory;

        public NamedViewRule(INamedViewService namedViewService, INamedViewValidator namedViewValidator, IReportFindingFactory reportFindingFactory)
        {
            _namedViewService = namedViewService ?? throw new ArgumentNullException(nameof(namedViewService));
            _namedViewValidator = namedViewValidator ?? throw new ArgumentNullException(nameof(namedViewValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// This text, not the class name, is the rule name passed into every finding this class
        /// creates.
        /// </summary>
        public override string Name => "Named View Names";

        /// <summary>
        /// Get parameters that can be configured for this rule
        /// </summary>
        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                { "Allow Untitled View Names", _allowUntitledViewNames }
            };
        }

        /// <summary>
        /// Set parameters for this rule
        /// </summary>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            if (parameters.TryGetValue("Allow Untitled View Names", out var allowUntitledViewNamesValue))
            {
                // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the strings
                // "true" and "false" in any case. Null gives false, and any other string throws
                // FormatException.
                _allowUntitledViewNames = Convert.ToBoolean(allowUntitledViewNamesValue);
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

            // Get untitled views from the service
            var untitledViews = _namedViewService.GetUntitledViews(file);

            // Validate using the validator component
            var (isValid, failureMessages) = _namedViewValidator.ValidateNamedViews(untitledViews, _allowUntitledViewNames);

            // Create finding based on validation result
            if (isValid)
            {
                // The validator's message becomes the finding text on a pass too.
                return _reportFindingFactory.CreatePassFinding(
                    this.Name,
                    failureMessages,
                    this.Severity);
            }

            // The remediation text is fixed and does not depend on the switch.
            return _reportFindingFactory.CreateFailFinding(
                this.Name,
                failureMessages,
                this.Severity,
                "Rename all named views that are currently using default 'Untitled' names.");
        }
    }
}
