using System;

namespace SelvaRen.Rules.Attributes
{
    /// <summary>
    /// The name a rule is saved under in a rule set file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class RuleTypeAttribute(string ruleType) : Attribute
    {
        public string RuleType { get; } = ruleType;
    }
}
