/*
 * Turns a list of named views already flagged for approved-word problems into a pass/fail result
 * with a readable message. An empty list passes, and the message names every approved word.
 * Otherwise the flagged views are split by ApprovedWordCount into those with none and those with
 * more than one, and each non-empty group adds its own sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{

    public class NamedViewApprovedWordValidator : INamedViewApprovedWordValidator, IValidator
    {
        /// <inheritdoc cref="INamedViewApprovedWordValidator.ValidateNamedViewApprovedWords(IEnumerable{NamedViewApprovedWordInfo}, IEnumerable{string})"/>
        public ( bool result, string message ) ValidateNamedViewApprovedWords( IEnumerable< NamedViewApprovedWordInfo > viewsWithIssues, IEnumerable< string > approvedWords )
        {
            var viewsWithIssuesList = viewsWithIssues.ToList();
            var approvedWordsList = approvedWords.ToList();
            
            if ( !viewsWithIssuesList.Any() )
                return ( true, "All named views contain exactly one approved word from: " + string.Join(", ", approvedWordsList) );

            // A view with count 0 goes to the first group and a view with count 2 or more to the
            // second; a view with count exactly 1 lands in neither.
            var viewsWithNoApprovedWords = viewsWithIssuesList.Where(v => v.ApprovedWordCount == 0).ToList();
            var viewsWithMultipleApprovedWords = viewsWithIssuesList.Where(v => v.ApprovedWordCount > 1).ToList();
            
            var message = "";

            if (viewsWithNoApprovedWords.Any())
            {
                var viewNames = string.Join(", ", viewsWithNoApprovedWords.Select(v => $"\"{v.Name}\""));
                // The newline separates this sentence from the multiple-words sentence, and Trim
                // drops it when this is the only one. For example, views A and B give "Found 2
                // views without any approved words: "A", "B"".
                message += $"Found {viewsWithNoApprovedWords.Count} views without any approved words: {viewNames}\n";
            }

            if (viewsWithMultipleApprovedWords.Any())
            {
                var viewDetails = string.Join(", ", viewsWithMultipleApprovedWords.Select(v =>
                    $"\"{v.Name}\" (Contains: {string.Join(", ", v.ContainedApprovedWords)})"));
                message += $"Found {viewsWithMultipleApprovedWords.Count} views with multiple approved words: {viewDetails}";
            }

            return (false, message.Trim());
        }
    }
}
