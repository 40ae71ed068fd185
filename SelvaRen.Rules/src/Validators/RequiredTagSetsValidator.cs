/*
 * Checks that every required tag set name appears among the tag sets found in the file. It passes
 * when none are required or none are missing. Otherwise it fails and lists the missing names in
 * sorted order.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{

    public class RequiredTagSetsValidator : IRequiredTagSetsValidator, IValidator
    {
        /// <inheritdoc cref="IRequiredTagSetsValidator.ValidateRequiredTagSets(IEnumerable{TagSetInfo}, IEnumerable{string})"/>
        public (bool result, string message) ValidateRequiredTagSets(IEnumerable<TagSetInfo> tagInfo, IEnumerable<string> requiredTagSets)
        {
            var tagInfoList = tagInfo.ToList();
            var requiredTagSetsList = requiredTagSets.ToList();

            if (!requiredTagSetsList.Any())
                return (true, "No tag sets are required.");

            // Names are matched with List.Contains, so the comparison is exact and case-sensitive,
            // and a name required twice is reported twice. For example, required "Title" and
            // "Sheet" with only "Title" present give "Missing required tag sets: Sheet".
            var existingTagSets = tagInfoList.Select(t => t.TagSetName).Distinct().ToList();
            var missingTagSets = requiredTagSetsList
                .Where(required => !existingTagSets.Contains(required))
                .OrderBy(name => name)
                .ToList();

            if (!missingTagSets.Any())
                return (true, $"All required tag sets ({string.Join(", ", requiredTagSetsList)}) are present in the file.");

            return (false, $"Missing required tag sets: {string.Join(", ", missingTagSets)}");
        }
    }
}
