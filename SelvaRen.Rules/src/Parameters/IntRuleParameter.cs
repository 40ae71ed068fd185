/*
 * Declares a rule parameter whose value type is int.
 */
namespace SelvaRen.Rules.Parameters
{
    public class IntRuleParameter : RuleParameter
    {
        public IntRuleParameter(string name) : base(name)
        {
            ParameterType = typeof(int);
        }
    }
}
