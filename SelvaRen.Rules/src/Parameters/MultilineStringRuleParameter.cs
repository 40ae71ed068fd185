/*
 * Declares a string-typed rule parameter, set up the same way as StringRuleParameter.
 */
namespace SelvaRen.Rules.Parameters
{
    public class MultilineStringRuleParameter : RuleParameter
    {
        public MultilineStringRuleParameter(string name) : base(name)
        {
            ParameterType = typeof(string);
        }
    }
}
