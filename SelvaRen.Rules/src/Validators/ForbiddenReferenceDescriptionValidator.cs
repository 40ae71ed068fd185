/*
 * Flags references whose description equals one of the forbidden descriptions. Matches are grouped
 * by the model that holds them.
 */
using SelvaRen.Microstation.Models;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates if reference descriptions contain any forbidden words or phrases
    /// </summary>
    public class ForbiddenReferenceDescriptionValidator : IForbiddenReferenceDescriptionValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message) ValidateForbiddenDescriptions(
            IEnumerable<ReferenceDescriptionInfo> references,
            IEnumerable<string> forbiddenDescriptions)
        {
            var referencesList = references.ToList();
            var forbiddenList = forbiddenDescriptions.ToList();

            // With nothing forbidden the check passes without inspecting any reference.
            if (!forbiddenList.Any())
            {
                return (true, "No forbidden descriptions specified.");
            }

            // Whole-description, case-sensitive equality, because List.Contains uses default
            // string comparison.
            var forbiddenRefs = referencesList
                .Where(r => forbiddenList.Contains(r.Description))
                .ToList();

            if (!forbiddenRefs.Any())
            {
                return (true, "No references found with forbidden descriptions.");
            }

            // One line per model, in order of first appearance, with that model's matches quoted
            // and comma-separated; refs (M1,'old'), (M2,'x'), (M1,'tmp') give "M1: 'old', 'tmp'"
            // then "M2: 'x'".
            var refDetails = string.Join("\n",
                forbiddenRefs.GroupBy(r => r.ModelName)
                    .Select(g => $"{g.Key}: {string.Join(", ", g.Select(r => $"'{r.Description}'"))}"));

            return (false, $"Found references with forbidden descriptions:\n{refDetails}");
        }
    }
}
