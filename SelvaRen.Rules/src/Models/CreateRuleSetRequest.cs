/*
 * Holds the name and description supplied when a new rule set is created.
 */
namespace SelvaRen.Rules.Models
{
    // Request model
    public class CreateRuleSetRequest
    {
        public string Description { get; set; }
        public string Name { get; set; }
    }
}
