using Newtonsoft.Json;

namespace SelvaRen.Shared.Services
{
    /// <summary>
    /// Json.NET: the plain overloads for small settings files, the settings overloads for rule sets.
    /// </summary>
    public class SerializationService : ISerializationService
    {
        public string Serialize(object obj) => JsonConvert.SerializeObject(obj);

        public string Serialize(object obj, JsonSerializerSettings settings) => JsonConvert.SerializeObject(obj, settings);

        public T Deserialize<T>(string data) => JsonConvert.DeserializeObject<T>(data);

        public T Deserialize<T>(string json, JsonSerializerSettings settings) => JsonConvert.DeserializeObject<T>(json, settings);
    }
}
