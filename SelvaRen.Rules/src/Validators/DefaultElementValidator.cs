/*
 * Compares the number of elements on the Default level, summed over all models, with an expected
 * count.
 */
using SelvaRen.Microstation.Models;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates elements on the Default level
    /// </summary>
    public class DefaultElementValidator : IDefaultElementValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message, string Details) ValidateDefaultElements(
            IEnumerable<ElementInfo> elements,
            int expectedCount)
        {
            var elementsList = elements.ToList();
            // Only the total counts, not how it splits: models with 2 ids and 1 id pass when
            // expectedCount is 3.
            var actualCount = elementsList.Sum(info => info.ElementIds.Count);

            if (actualCount == expectedCount)
            {
                return (true, $"Models in file contain {expectedCount} element(s) on Default level.", "N/A");
            }

            // On failure every model in the input is listed, including ones whose ids are not the
            // cause of the mismatch.
            var details = string.Join(", ",
                elementsList.Select(element =>
                    $"{element.ModelName}: [{string.Join(", ", element.ElementIds)}]"));

            return (false, $"File contains {actualCount} elements on Default level when there should be {expectedCount}.", details);
        }
    }
}
