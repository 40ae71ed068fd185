/*
 * Parses multi-line text of "name: value" lines into a dictionary that maps parameter names to
 * default values. Null or blank input gives an empty dictionary. Lines are split on CR and LF and
 * trimmed, and lines left empty are dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Parsers
{
    public class OnePerLineDefaultsParser : IOnePerLineDefaultsParser
    {
        public IDictionary<string, string> Parse(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return new Dictionary<string, string>();

            var result = new Dictionary<string, string>();
            var lines = input.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)
                             .Select(line => line.Trim())
                             .Where(line => !string.IsNullOrEmpty(line));

            foreach (var line in lines)
            {
                // Lines without a colon are skipped; the split is at the first colon, so "Path:
                // C:\x" maps Path to "C:\x".
                if (line.Contains(":"))
                {
                    var separatorIndex = line.IndexOf(':');
                    var paramName = line.Substring(0, separatorIndex).Trim();
                    var defaultValue = line.Substring(separatorIndex + 1).Trim();

                    if (!string.IsNullOrEmpty(paramName))
                    {
                        // A repeated name overwrites the earlier entry, so the last line wins; an
                        // empty value after the colon is stored as an empty string.
                        result[paramName] = defaultValue;
                    }
                }
            }

            return result;
        }
    }
}
