using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelvaRen.Rules.Attributes;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;

namespace SelvaRen.Rules.Binders
{
    /// <summary>
    /// Writes a rule as its RuleType name and reads it back as a new rule from the factory, with
    /// the services it needs; its parameters are kept beside it in the rule configuration.
    /// </summary>
    public class RuleConverter(IRuleFactory ruleFactory) : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(RuleBase).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var rule = (RuleBase)value;
            writer.WriteStartObject();
            writer.WritePropertyName("$type");
            writer.WriteValue(rule.GetType().GetCustomAttribute<RuleTypeAttribute>()?.RuleType);
            writer.WritePropertyName(nameof(RuleBase.Name));
            writer.WriteValue(rule.Name);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var ruleTypeName = (string)JObject.Load(reader)["$type"];
            var ruleType = RuleTypeSerializationBinder.FindRuleType(ruleTypeName)
                ?? throw new JsonSerializationException($"Unknown rule type: {ruleTypeName}");
            return ruleFactory.CreateRule(ruleType);
        }
    }
}
