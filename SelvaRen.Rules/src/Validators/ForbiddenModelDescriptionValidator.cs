/*
 * Flags models whose description equals one of the forbidden descriptions. Each match is listed as
 * model name and quoted description, one per line.
 */
using SelvaRen.Microstation.Models;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates if model descriptions contain any forbidden words or phrases
    /// </summary>
    public class ForbiddenModelDescriptionValidator : IForbiddenModelDescriptionValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message) ValidateForbiddenDescriptions(
            IEnumerable<ModelDescriptionInfo> models,
            IEnumerable<string> forbiddenDescriptions)
        {
            var modelsList = models.ToList();
            var forbiddenList = forbiddenDescriptions.ToList();

            // An empty forbidden list passes at once, without looking at the models.
            if (!forbiddenList.Any())
            {
                return (true, "No forbidden descriptions specified.");
            }

            // Matching is on the whole string and case-sensitive: "draft" matches only a
            // description that is exactly "draft", not "Draft" or "draft copy".
            var forbiddenModels = modelsList
                .Where(m => forbiddenList.Contains(m.Description))
                .ToList();

            if (!forbiddenModels.Any())
            {
                return (true, "No models found with forbidden descriptions.");
            }

            // Matches are joined by newlines, e.g. "Sheet1: 'temp'\nSheet2: 'test'".
            var modelDetails = string.Join("\n",
                forbiddenModels.Select(m => $"{m.ModelName}: '{m.Description}'"));

            return (false, $"Found models with forbidden descriptions:\n{modelDetails}");
        }
    }
}
