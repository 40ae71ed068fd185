/*
 * Declares a rule parameter whose value type is bool.
 */
namespace SelvaRen.Rules.Parameters
{
    public class BooleanRuleParameter : RuleParameter
    {
        public BooleanRuleParameter(string name) : base(name)
        {
            ParameterType = typeof(bool);
        }
    }
}
