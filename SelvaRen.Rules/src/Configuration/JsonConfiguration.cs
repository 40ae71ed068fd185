/*
 * Holds the one Json.NET settings object used to save and load rule sets, built from the rule
 * factory passed in.
 */
using SelvaRen.Rules.Binders;
using SelvaRen.Rules.Factories;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace SelvaRen.Rules.Configuration
{
    public class JsonConfiguration : IJsonConfiguration
    {
        public JsonConfiguration(IRuleFactory ruleFactory)
        {
            // Type names are written for objects and are resolved through
            // RuleTypeSerializationBinder. Shared objects are written once and then referenced,
            // and reference loops are kept rather than rejected. Enums are written as names, which
            // is why rules must accept string values on load. RuleConverter is given the rule
            // factory.
            serializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
                SerializationBinder = new RuleTypeSerializationBinder(),
                Formatting = Formatting.Indented,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                Converters = new List<JsonConverter>
                {
                    new StringEnumConverter(),
                    new RuleConverter(ruleFactory)
                }
            };
        }
        public JsonSerializerSettings serializerSettings { get; }
    }
}
