/*
 * Reports whether any model carries unapproved element types. It builds a per-model list of
 * element ids from the infos it receives.
 */
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates element types in models
    /// </summary>
    public class ElementTypeValidator : IElementTypeValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message, string Details) ValidateElementTypes(
            IEnumerable<UnapprovedElementTypesInfo> elementTypeInfos,
            ElementType allowedTypes)
        {
            // Validity depends only on whether any info was passed in; an info whose element lists
            // are empty still fails.
            var unapprovedElementTypes = elementTypeInfos.ToList();

            // Built before the check and returned in both outcomes; a model's ids from all its
            // groups are flattened and joined without spaces, e.g. "M1: [4,7,9]".
            var details = string.Join(", ",
                elementTypeInfos.Select(info =>
                {
                    var collectedElements = info.UnapprovedElements
                        .SelectMany(e => e.ElementIds)
                        .ToList();
                    return $"{info.ModelName}: [{string.Join(",", collectedElements)}]";
                })
            );

            if (!unapprovedElementTypes.Any())
            {
                return (true, "All elements in models are of approved types.", details);
            }

            return (false, $"Found unapproved element types in models.", details);
        }
    }
}
