/*
 * Parses input text into a dictionary of string keys and values.
 */
using System.Collections.Generic;

namespace SelvaRen.Rules.Parsers
{
    public interface IOnePerLineDefaultsParser
    {
        IDictionary<string, string> Parse(string input);
    }
}
