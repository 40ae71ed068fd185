/*
 * Checks that each model holds exactly the expected number of graphical elements. The result
 * reports only the models that do not.
 */
using SelvaRen.Microstation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates the number of graphical elements in models
    /// </summary>
    public class GraphicalElementValidator : IGraphicalElementValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message, string Details) ValidateGraphicalElements(
            IEnumerable<GraphicalElementInfo> elements,
            int expectedCount)
        {
            // The test is per model, not on a total: with expectedCount 1, models holding 1 and 1
            // pass, but 0 and 2 both fail.
            var elementsList = elements.Where(e => e.ElementIds.Count != expectedCount).ToList();
            if (!elementsList.Any())
            {
                return (true, $"Models in file contain {expectedCount} graphical element(s).", "N/A");
            }

            var details = string.Join(", ",
                elementsList.Select(element =>
                    $"{element.ModelName}: [{string.Join(", ", element.ElementIds)}]"));

            // The total covers only mismatching models; with expected 1 and models holding 1, 3
            // and 0 ids, the message reports 3.
            var totalGraphicalElements = elementsList.Sum(info => info.ElementIds.Count);

            return (false, $"File contains {totalGraphicalElements} graphical elements in Model spaces when there should be {expectedCount}", details);
        }
    }
}
