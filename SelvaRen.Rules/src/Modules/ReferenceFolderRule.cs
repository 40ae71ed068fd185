/*
 * Checks that every reference attachment in a drawing points into a configured folder, and turns
 * the outcome into a pass or fail finding. SetParameters must run before Validate, because
 * Validate throws while the folder setting is blank. Validate asks the reference service for the
 * attachments that lack the folder. It hands that list and the folder to the folder validator,
 * then uses the validator's verdict and message to choose a pass or fail finding from the factory.
 * The folder is the rule's only setting, and GetParameters reads it back under the same key.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Services;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Validators;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Modules
{
    /// <summary>
    /// Rule that checks reference attachments for required folder paths
    /// </summary>
    [RuleType("SelvaRen.Rules.Modules.ReferenceFolderRule")]
    internal class ReferenceFolderRule : RuleBase
    {
        private readonly IReferenceService _referenceService;
        private readonly IReferenceFolderValidator _referenceFolderValidator;
        private readonly IReportFindingFactory _reportFindingFactory;
        /// <summary>
        /// Starts empty, which Validate rejects, so the rule cannot run until SetParameters
        /// supplies a folder that is not blank.
        /// </summary>
        private string _requiredFolder = "";

        /// <summary>
        /// Creates a new instance of ReferenceFolderRule
        /// </summary>
        /// <param name="referenceService">Service for reference operations</param>
        /// <param name="referenceFolderValidator">Validator for reference folder checks</param>
        /// <param name="reportFindingFactory">Factory for report findings</param>
        public ReferenceFolderRule(
            IReferenceService referenceService,
            IReferenceFolderValidator referenceFolderValidator,
            IReportFindingFactory reportFindingFactory)
        {
            // Each dependency is checked once at construction, so Validate can call them without
            // null checks; a null one throws ArgumentNullException naming the argument.
            _referenceService = referenceService ?? throw new ArgumentNullException(nameof(referenceService));
            _referenceFolderValidator = referenceFolderValidator ?? throw new ArgumentNullException(nameof(referenceFolderValidator));
            _reportFindingFactory = reportFindingFactory ?? throw new ArgumentNullException(nameof(reportFindingFactory));
        }

        /// <summary>
        /// Gets the name of the rule
        /// </summary>
        public override string Name => "Reference Path Folder";

        /// <summary>
        /// Gets the parameter dictionary with current values
        /// </summary>
        /// <returns>Dictionary of parameter names and values</returns>
        public override Dictionary<string, object> GetParameters()
        {
            // The key must match the one SetParameters reads, so a dictionary returned here can be
            // passed back in unchanged; a new dictionary is built on each call.
            return new Dictionary<string, object>
            {
                { "Required Folder", _requiredFolder }
            };
        }

        /// <summary>
        /// Sets rule parameters from a dictionary
        /// </summary>
        /// <param name="parameters">Dictionary of parameter names and values</param>
        /// <param name="severity">Severity level for findings</param>
        public override void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity)
        {
            // A missing key keeps the earlier folder, and a null value becomes an empty string
            // through Convert.ToString, which Validate then refuses. Severity is replaced on every
            // call, whatever the dictionary holds.
            if (parameters.TryGetValue("Required Folder", out object folderValue))
            {
                _requiredFolder = Convert.ToString(folderValue);
            }
            Severity = severity;
        }

        /// <summary>
        /// Validates the reference attachments for required folder paths
        /// </summary>
        /// <param name="file">CAD file to validate</param>
        /// <returns>Report finding for the validation</returns>
        public override Shared.Models.ReportFinding Validate(ICADFile file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));

            // Blank or whitespace-only folders are refused here, so the reference service is never
            // asked to match an empty folder.
            if (string.IsNullOrWhiteSpace(_requiredFolder))
                throw new InvalidOperationException("Required folder parameter is required");

            // Get references that don't have the required folder path
            var invalidReferences = _referenceService.GetReferencesWithoutFolder(file, _requiredFolder);

            // Validate the results
            var (isValid, message) = _referenceFolderValidator.ValidateReferenceFolders(invalidReferences, _requiredFolder);

            // Create report finding
            if (isValid)
            {
                return _reportFindingFactory.CreatePassFinding(Name, message, Severity);
            }
            else
            {
                // The advice quotes the configured folder, e.g. a folder of Standards gives
                // "Ensure all reference attachments include the required folder: Standards".
                return _reportFindingFactory.CreateFailFinding(
                    Name,
                    message,
                    Severity,
                    $"Ensure all reference attachments include the required folder: {_requiredFolder}");
            }
        }
    }
}
