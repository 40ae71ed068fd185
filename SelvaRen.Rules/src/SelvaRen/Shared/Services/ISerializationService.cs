/*
 * Converts objects to and from JSON text. The overloads with JsonSerializerSettings apply those
 * settings; the others use Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace SelvaRen.Shared.Services
{
    public interface ISerializationService
    {
        string Serialize(object obj);

        string Serialize(object obj, JsonSerializerSettings settings);

        T Deserialize<T>(string data);

        T Deserialize<T>(string json, JsonSerializerSettings settings);
    }
}
