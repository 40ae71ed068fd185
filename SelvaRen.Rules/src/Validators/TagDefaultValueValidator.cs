using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates that tags do not contain their default values
    /// Default values are configured per-tag in the ruleset configuration
    /// </summary>
    public class TagDefaultValueValidator : ITagDefaultValueValidator
    {
        /// <summary>
        /// Checks if any tags found within the model contain default values
        /// </summary>
        /// <param name="tags">Collection of tag names with their values extracted from the file</param>
        /// <param name="tagDefaults">Dictionary of tag names and their default values to check against</param>
        /// <returns>Validation result with success status, message, and detailed context about found tags</returns>
        public (bool Success, string Message, string Context) ValidateTagValues(IEnumerable<TagValueInfo> tags, IDictionary<string, string> tagDefaults)
        {
            // With no defaults configured, the check always passes and reports "N/A" as its
            // context.
            var tagsList = tags.ToList();

            if (!tagDefaults.Any())
            {
                return (true, "No tag default values specified to check.", "N/A");
            }

            // Find all tags that match their default values
            var foundDefaultTags = tagsList
                .Where(t => tagDefaults.ContainsKey(t.TagName) && t.TagValue == tagDefaults[t.TagName])
                .ToList();

            if (!foundDefaultTags.Any())
            {
                return (true, "No tags found with default values.", "N/A");
            }

            // Build context showing which models contain the default tags
            var modelContext = string.Join("\n", foundDefaultTags
                .GroupBy(t => t.ModelName)
                .Select(g => $"{g.Key}: [{string.Join(", ", g.Select(t => t.ElementId))}]"));

            // Build context showing which tag values were found
            var tagValueContext = string.Join("\n", foundDefaultTags
                .GroupBy(t => t.TagName)
                .Select(g => $"'{g.Key}' (default value: '{tagDefaults[g.Key]}') - found {g.Count()} instance(s)"));

            // The message lists tags and defaults; the per-model element ids travel separately as
            // the context.
            return (false, $"Found tags with default values:\n{tagValueContext}", modelContext);
        }
    }
}
