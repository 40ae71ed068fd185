/*
 * Carries the result of copying a rule set: the copy's name, its newly assigned numeric id, and
 * its rules as JSON text.
 */
namespace SelvaRen.Rules.Models
{
    /// <summary>
    /// Represents the response from copying a RuleSet
    /// </summary>
    public class CopyRuleSetResponse
    {
        public string Name { get; set; }
        public int NewRuleSetId { get; set; }
        public string RuleSetJson { get; set; }
    }
}
