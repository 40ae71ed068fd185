/*
 * HTTP-verb calls to an endpoint string, each returning a Task of the typed result. The
 * implementation is built with an HttpClient and a base URL.
 */
using System.Threading.Tasks;

namespace SelvaRen.Cloud.Infrastructure
{
    public interface ICloudClientService
    {
        Task<T> DeleteAsync<T>(string endpoint);

        Task<T> GetAsync<T>(string endpoint);

        Task<T> PostAsync<T>(string endpoint, object data);

        Task<T> PutAsync<T>(string endpoint, object data);

        void SetApiKey(string apiKey);
    }
}
