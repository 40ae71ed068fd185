/*
 * Decides pass or fail from the names of models already known to have blank descriptions, plus a
 * flag that allows them. The result carries only a flag and a message, with no details.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates blank model descriptions in the file
    /// </summary>
    public class BlankModelDescriptionValidator : IBlankModelDescriptionValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message) ValidateModelDescriptions(
            IEnumerable<string> modelsWithBlankDescriptions,
            bool allowBlankDescriptions)
        {
            var blankDescriptionModels = modelsWithBlankDescriptions.ToList();
            // Allowed blanks pass whatever the list holds; otherwise only an empty list passes.
            if (!blankDescriptionModels.Any() || allowBlankDescriptions)
            {
                var message = allowBlankDescriptions
                    ? "Blank model descriptions are allowed."
                    : "No models with blank descriptions found.";
                return (true, message);
            }

            var modelNames = string.Join(", ", blankDescriptionModels);
            // The count is the number of list entries, duplicates included, and the names follow
            // in input order.
            return (false, $"Found {blankDescriptionModels.Count} models with blank descriptions when they are not allowed: {modelNames}");
        }
    }
}
