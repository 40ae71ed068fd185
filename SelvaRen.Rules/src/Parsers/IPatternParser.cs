/*
 * Two tests of text against a pattern string, each answering true or false.
 */
namespace SelvaRen.Rules.Parsers
{
    public interface IPatternParser
    {
        bool MatchesPattern(string textToCheck, string pattern);

        bool ContainsStructureNumber(string textToCheck, string pattern);
    }
}
