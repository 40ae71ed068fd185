/*
 * Returns a newly created rule set's id and name, together with its rules serialized as JSON text.
 */
namespace SelvaRen.Rules.Models
{
    /// <summary>
    /// Represents the response from creating a RuleSet
    /// </summary>
    public class CreateRuleSetResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string RuleSetJson { get; set; }
    }
}
