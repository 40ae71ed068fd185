/*
 * Parses approvedLevelsInput text into a sequence of strings.
 */
using System.Collections.Generic;

namespace SelvaRen.Rules.Parsers
{
    public interface IOnePerLineParser
    {
        IEnumerable<string> Parse(string approvedLevelsInput);
    }
}
