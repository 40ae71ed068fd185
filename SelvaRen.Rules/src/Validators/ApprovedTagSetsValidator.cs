/*
 * Checks each tag set found in a file against a list of approved names. It returns a pass flag, a
 * summary message, and a per-model list of element ids for the failures.
 */
using SelvaRen.Microstation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates tag sets in the model
    /// </summary>
    public class ApprovedTagSetsValidator : IApprovedTagSetsValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message, string Details) ValidateTagSets(
            IEnumerable<TagSetInfo> tagInfo,
            IEnumerable<string> approvedTagSets)
        {
            // Both inputs are materialized once; matching against the approved list is exact and
            // case-sensitive, since List.Contains uses default string equality.
            var tagInfoList = tagInfo.ToList();
            var approvedSetsList = approvedTagSets.ToList();

            if (!tagInfoList.Any())
            {
                return (true, "No tag sets found in file.", "N/A");
            }

            var unapprovedTagInfos = tagInfoList
                .Where(t => !approvedSetsList.Contains(t.TagSetName))
                .ToList();

            if (!unapprovedTagInfos.Any())
            {
                return (true, "All tag sets in file are approved.", "N/A");
            }

            // One entry per unapproved TagSetInfo, so a model can appear more than once, e.g. "M1:
            // [10, 11], M1: [12]".
            var details = string.Join(", ",
                unapprovedTagInfos.Select(info =>
                    $"{info.ModelName}: [{string.Join(", ", info.ElementIds)}]"));

            // The message names each unapproved set once, sorted, so sets B, A, B give "A, B".
            var unapprovedTagSets = string.Join(", ",
                unapprovedTagInfos.Select(t => t.TagSetName)
                    .Distinct()
                    .OrderBy(n => n));

            return (false, $"Found unapproved tag sets: {unapprovedTagSets}", details);
        }
    }
}
