using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Models;

namespace SelvaRen.Rules.Binders
{
    /// <summary>
    /// Names a rule by its RuleType attribute and finds it again by that name; every other type is
    /// named and found as Json.NET does by default.
    /// </summary>
    public class RuleTypeSerializationBinder : ISerializationBinder
    {
        private readonly DefaultSerializationBinder _defaultBinder = new();

        public static Type FindRuleType(string ruleTypeName) =>
            typeof(RuleBase).Assembly.GetTypes().FirstOrDefault(t =>
                typeof(RuleBase).IsAssignableFrom(t) && t.GetCustomAttribute<RuleTypeAttribute>()?.RuleType == ruleTypeName);

        public Type BindToType(string assemblyName, string typeName) =>
            FindRuleType(typeName) ?? _defaultBinder.BindToType(assemblyName, typeName);

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            var ruleType = serializedType.GetCustomAttribute<RuleTypeAttribute>()?.RuleType;
            if (ruleType == null)
            {
                _defaultBinder.BindToName(serializedType, out assemblyName, out typeName);
                return;
            }

            assemblyName = null;
            typeName = ruleType;
        }
    }
}
