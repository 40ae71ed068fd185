/*
 * Checks that named references are attached to a drawing, requiring either all of them or at least
 * one, depending on a configured mode. The names arrive as one multi-line string that the
 * one-per-line parser splits. The reference service supplies the model attachments, and their
 * names are gathered into a case-insensitive set. Each required name is then sorted into found or
 * missing, and the mode decides pass or fail as well as the wording of the message and advice.
 * Unlike the other reference checks, the decision and message are built here rather than in a
 * validator. SetParameters must supply at least one name before Validate runs.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that checks whether one or more required references are attached to the DGN file
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.RequiredReferenceRule")]
    internal class RequiredReferenceRule : RuleBase
    {
        private readonly IReferenceService _referenceService;
        private readonly IOnePerLineParser _onePerLineParser;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Stays at the enum's default value until SetParameters receives a mode value it can read.
        /// </summary>
        private RequiredReferenceMode _referenceMode;
        /// <summary>
        /// Holds the raw multi-line text as entered. It is split only when Validate runs, and empty
        /// text makes Validate throw.
        /// </summary>
        private string _requiredReferences = "";

        /// <summary>
        /// Creates a new instance of RequiredReferenceRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="onePerLineParser">Parser for one per line strings</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public RequiredReferenceRule(
            IReferenceService referenceService,
            IOnePerLineParser onePerLineParser,
            IReportFindingFactory reportFindingFactory)
        {
            // Null dependencies are rejected at construction with ArgumentNullException.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _onePerLineParser = onePerLineParser ?? throw new ArgumentNullException(nameof(onePerLineParser));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Required References";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // Returns the raw text and the mode as the enum itself, which SetParameters accepts
            // back directly.
            return new Dictionary<string, object>
            {
                { "Required References (one per line)", _requiredReferences },
                { "Reference Mode", _referenceMode }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // An absent key keeps the old text, and a null value becomes empty and fails later in
            // Validate.
            if (parameters.TryGetValue("Required References (one per line)", out object referencesValue))
            {
                _requiredReferences = Convert.ToString(referencesValue);
            }

            // Handle the reference mode parameter - handle both enum and string types
            if (parameters.TryGetValue("Reference Mode", out object modeValue))
            {
                // The mode may arrive as the enum, an int or its name as text, and is tested in
                // that order. Any other type, or text that Enum.TryParse cannot read, leaves the
                // previous mode in place.
                if (modeValue is RequiredReferenceMode refMode)
                {
                    _referenceMode = refMode;
                }
                else if (modeValue is int intMode)
                {
                    // The int is cast without a range check, so any number is stored as it is.
                    _referenceMode = (RequiredReferenceMode)intMode;
                }
                else if (modeValue is string strMode && Enum.TryParse<RequiredReferenceMode>(strMode, out var enumMode))
                {
                    // Enum.TryParse is case-sensitive here, and numeric text such as "1" also
                    // parses.
                    _referenceMode = enumMode;
                }
            }

            Severity = severity;
        }

        /// <summary>
        /// Validates the presence of required references
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Checked before parsing, so a blank setting throws instead of reaching the parser.
            if (string.IsNullOrWhiteSpace(_requiredReferences))
                throw new InvalidOperationException("Required references parameter is required");

            // Get the list of required reference names
            var requiredReferenceNames = _onePerLineParser.Parse(_requiredReferences).ToList();

            // Guards against the parser returning no names even though the text was not blank.
            if (!requiredReferenceNames.Any())
                throw new InvalidOperationException("At least one required reference must be specified");

            // Get all model attachments in the file
            var modelAttachments = _referenceService.GetModelAttachments(file);

            // Create a set of all attachment names for quick lookup
            var attachmentNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Attachments are pooled across all models, so a name attached in any model counts.
            // Blank names are skipped, and duplicates collapse in the set.
            foreach (var model in modelAttachments)
            {
                foreach (var attachment in model.Attachments)
                {
                    if (!string.IsNullOrWhiteSpace(attachment.Name))
                    {
                        attachmentNames.Add(attachment.Name);
                    }
                }
            }

            // Check which required references are present and which are missing
            var foundReferences = new List<string>();
            // Both lists keep the required names in their given spelling and order, e.g. a
            // required "Border" matches an attachment named "BORDER" and is listed as "Border".
            var missingReferences = new List<string>();

            // A name that appears twice in the required list is checked and listed once for each
            // appearance.
            foreach (var reqName in requiredReferenceNames)
            {
                if (attachmentNames.Contains(reqName))
                    foundReferences.Add(reqName);
                else
                    missingReferences.Add(reqName);
            }

            // Determine pass/fail based on the reference mode
            bool isValid;
            // Any mode other than RequireAny is judged by the all-required test. For example, with
            // A, B and C required and only B attached, found is [B] and missing is [A, C], so
            // RequireAny passes and RequireAll fails.
            if (_referenceMode == RequiredReferenceMode.RequireAny)
            {
                // RequireAny mode - valid if at least one required reference is found
                isValid = foundReferences.Any();
            }
            else
            {
                // RequireAll mode - valid if all required references are found
                isValid = !missingReferences.Any();
            }

            // Create report finding
            if (isValid)
            {
                // The pass message lists only the found names, so under RequireAny it can leave
                // out required names that are missing.
                string successMessage = _referenceMode != RequiredReferenceMode.RequireAny
                    ? $"All required references were found in the file"
                    : $"At least one required reference was found in the file";

                return _reportFindingFactory.CreatePassFinding(
                    Name,
                    $"{successMessage}: {string.Join(", ", foundReferences)}",
                    Severity);
            }
            else
            {
                string failureMessage;
                if (_referenceMode != RequiredReferenceMode.RequireAny)
                {
                    // Under RequireAll only the missing names are listed, e.g. "Missing required
                    // references: A, C".
                    failureMessage = $"Missing required references: {string.Join(", ", missingReferences)}";
                }
                else
                {
                    // Under RequireAny nothing was found, so every required name is listed
                    // instead.
                    failureMessage = $"The file does not contain any of the required references: {string.Join(", ", requiredReferenceNames)}";
                }

                string consequence;
                if (_referenceMode != RequiredReferenceMode.RequireAny)
                {
                    consequence = "Ensure all the specified references are attached to the file.";
                }
                else
                {
                    consequence = "Ensure at least one of the specified references is attached to the file.";
                }

                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    failureMessage,
                    Severity,
                    consequence);
            }
        }
    }
}
