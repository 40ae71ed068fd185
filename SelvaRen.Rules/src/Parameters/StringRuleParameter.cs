/*
 * Declares a rule parameter whose value type is string.
 */
namespace SelvaRen.Rules.Parameters
{
    public class StringRuleParameter : RuleParameter
    {
        public StringRuleParameter(string name) : base(name)
        {
            ParameterType = typeof(string);
        }
    }
}
