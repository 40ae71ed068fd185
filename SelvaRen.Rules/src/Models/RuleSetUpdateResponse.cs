/*
 * Reports whether a rule set update succeeded, with a message describing the outcome.
 */
namespace SelvaRen.Rules.Models
{
    // Response model
    public class RuleSetUpdateResponse
    {
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
