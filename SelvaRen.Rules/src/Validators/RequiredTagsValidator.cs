using SelvaRen.Microstation.Models;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended validation used when they are required tags
    /// </summary>
    public class RequiredTagsValidator : IRequiredTagsValidator
    {
        /// <summary>
        /// Checks if required tags are found within the model
        /// </summary>
        /// <param name="tagInfo"></param>
        /// <param name="requiredTags"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateRequiredTags(IEnumerable<TagElementInfo> tagInfo, IEnumerable<string> requiredTags)
        {
            // Both inputs are materialised once so the nested Any calls below do not re-enumerate
            // a lazy source for every required tag.
            var tagsList = tagInfo.ToList();
            var requiredTagsList = requiredTags.ToList();
            // An empty requirement list always passes, whatever tags the file holds.
            if (!requiredTagsList.Any())
            {
                return (true, "No required tags specified.");
            }

            // A required name counts as present if any element of any tag set matches it exactly;
            // the comparison is case-sensitive.
            var missingTags = requiredTagsList
                .Where(required => !tagsList.Any(t => t.TagElements.Any(te => te.TagName == required)))
                .ToList();

            return !missingTags.Any()
                ? (true, $"All required tags ({string.Join(", ", requiredTagsList)}) are present.")
                : (false, $"Missing required tags: {string.Join(", ", missingTags)}");
        }
    }
}
