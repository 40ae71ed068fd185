/*
 * Supplies the JsonSerializerSettings; it is registered as a single shared instance.
 */
using Newtonsoft.Json;

namespace SelvaRen.Rules.Configuration
{
    public interface IJsonConfiguration
    {
        JsonSerializerSettings serializerSettings { get; }
    }
}
