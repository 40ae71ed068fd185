/*
 * Matches text against a small pattern language in which bracketed segments such as [NUMBER:3] or
 * [LETTER:2-4] stand for runs of a character class, and everything else is literal. Both public
 * methods turn the pattern into a regular expression. SplitPattern cuts the pattern into literal
 * and bracketed segments, and GetSegmentRegex renders each bracketed one. MatchesPattern anchors
 * the result to the whole string, while ContainsStructureNumber searches anywhere in it. Null or
 * empty text or pattern returns false from either.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Parsers
{
    public class PatternParser : IPatternParser
    {
        public bool MatchesPattern(string textToCheck, string pattern)
        {
            if (string.IsNullOrEmpty(textToCheck) || string.IsNullOrEmpty(pattern))
                return false;

            string regexPattern = ConvertPatternToRegex(pattern);

            // Use exact match (^ and $) since we're checking the complete string
            return Regex.IsMatch(textToCheck, $"^{regexPattern}$", RegexOptions.CultureInvariant);
        }

        public bool ContainsStructureNumber(string textToCheck, string pattern)
        {
            if (string.IsNullOrEmpty(textToCheck) || string.IsNullOrEmpty(pattern))
                return false;

            string regexPattern = ConvertPatternToRegex(pattern);

            // Check if pattern exists anywhere in the string
            return Regex.IsMatch(textToCheck, regexPattern, RegexOptions.CultureInvariant);
        }

        private string ConvertPatternToRegex(string pattern)
        {
            var segments = SplitPattern(pattern);
            var regexBuilder = new StringBuilder();

            foreach (var segment in segments)
            {
                // A bracketed segment whose inner text is not exactly type:length, or whose length
                // does not parse, appends nothing and drops out of the expression entirely.
                if (segment.StartsWith("[") && segment.EndsWith("]"))
                {
                    var inner = segment.Substring(1, segment.Length - 2);
                    var parts = inner.Split(':');

                    if (parts.Length == 2)
                    {
                        var segmentType = parts[0];
                        var lengthSpec = parts[1];

                        if (int.TryParse(lengthSpec, out int exactLength))
                        {
                            // [NUMBER:3] becomes [0-9]{3}.
                            regexBuilder.Append(GetSegmentRegex(segmentType, exactLength, exactLength));
                        }
                        else if (lengthSpec.Contains("-"))
                        {
                            var rangeParts = lengthSpec.Split('-');
                            if (rangeParts.Length == 2 && 
                                int.TryParse(rangeParts[0], out int minLength) && 
                                int.TryParse(rangeParts[1], out int maxLength))
                            {
                                // [LETTER:2-4] becomes [A-Za-z]{2,4}.
                                regexBuilder.Append(GetSegmentRegex(segmentType, minLength, maxLength));
                            }
                        }
                    }
                }
                else
                {
                    // Literal text - escape it for regex safety
                    regexBuilder.Append(Regex.Escape(segment));
                }
            }

            return regexBuilder.ToString();
        }

        private List<string> SplitPattern(string pattern)
        {
            var segments = new List<string>();
            var currentSegment = new StringBuilder();
            bool inBrackets = false;

            foreach (char c in pattern)
            {
                // A '[' seen inside brackets, or a ']' seen outside them, is kept as ordinary text
                // in the current segment.
                if (c == '[' && !inBrackets)
                {
                    if (currentSegment.Length > 0)
                    {
                        segments.Add(currentSegment.ToString());
                        currentSegment.Clear();
                    }
                    currentSegment.Append(c);
                    inBrackets = true;
                }
                else if (c == ']' && inBrackets)
                {
                    currentSegment.Append(c);
                    segments.Add(currentSegment.ToString());
                    currentSegment.Clear();
                    inBrackets = false;
                }
                else
                {
                    currentSegment.Append(c);
                }
            }

            // Trailing text becomes a final segment; an unclosed "[NUMBER:3" lacks the closing ']'
            // and is therefore treated as literal text.
            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString());
            }

            return segments;
        }

        private string GetSegmentRegex(string segmentType, int minLength, int maxLength)
        {
            // Type names are case-insensitive, so "number" works; an unknown type falls back to
            // ".", which matches any character except a newline.
            string baseRegex = segmentType.ToUpperInvariant() switch
            {
                "LETTER" => "[A-Za-z]",
                "NUMBER" => "[0-9]",
                "ALPHANUM" => "[A-Za-z0-9]",
                _ => "."
            };

            if (minLength == maxLength)
            {
                return $"{baseRegex}{{{minLength}}}";
            }
            return $"{baseRegex}{{{minLength},{maxLength}}}";
        }
    }
}
