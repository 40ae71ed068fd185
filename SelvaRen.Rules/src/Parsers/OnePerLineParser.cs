/*
 * Splits text into trimmed, non-empty lines, treating CR and LF each as a separator so that both
 * line-ending styles work. Null or blank input yields an empty array, and duplicate lines are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Parsers
{
    public class OnePerLineParser : IOnePerLineParser
    {
        public IEnumerable<string> Parse(string approvedLevelsInput)
        {
            if (string.IsNullOrWhiteSpace(approvedLevelsInput))
                return Array.Empty<string>();

            // ToList splits the text once, so callers that enumerate the result several times do
            // not re-split it.
            return approvedLevelsInput
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim())
                .Where(l => !string.IsNullOrEmpty(l))
                .ToList();
        }
    }
}
