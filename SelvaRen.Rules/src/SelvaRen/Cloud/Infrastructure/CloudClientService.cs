/*
 * Wraps one HttpClient as a JSON client for a cloud service. The constructor fixes the base
 * address and the Accept header, and SetApiKey adds an X-API-Key default header. Each verb method
 * sends a request to an endpoint relative to that base address and deserializes the JSON reply
 * into T. POST and PUT bodies use one serializer settings object, and all replies are read with
 * the other. A non-success status, an HttpRequestException or a JsonException reaches callers as
 * CloudServiceException; headers and base address live on the injected instance, so every request
 * through it sees them.
 */
using SelvaRen.Rules.Exceptions;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelvaRen.Cloud.Infrastructure
{

    /// <summary>
    ///  Provides cloud communication services
    /// </summary>
    public class CloudClientService : ICloudClientService
    {
        /// <summary>
        /// Injected client whose default state the constructor and SetApiKey change, making it
        /// state shared by every call in this class.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Settings for outgoing bodies: null properties are left out, and TypeNameHandling.Auto
        /// writes a $type property when an object's runtime type differs from its declared type,
        /// e.g. a derived object held in a base-typed property.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            TypeNameHandling = TypeNameHandling.Auto
        };
        /// <summary>
        /// Settings for replies: nulls are ignored, and with TypeNameHandling.None any $type
        /// property in a reply is not used to pick the type, so T alone decides it.
        /// </summary>
        private static readonly JsonSerializerSettings _responseJsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None
        };

        public CloudClientService(HttpClient httpClient, string baseUrl)
        {
            // A null client fails at once; baseUrl must be an absolute URI or the Uri constructor
            // throws, and relative endpoints given to the verb methods resolve against it.
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _httpClient.BaseAddress = new Uri(baseUrl);
            // Clearing before adding leaves exactly one Accept value, application/json, even if
            // the injected client came with others.
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async Task<T> DeleteAsync<T>(string endpoint)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, if there is one, so the
                // code after each await runs where the caller started.
                var response = await _httpClient.DeleteAsync(endpoint).ConfigureAwait(true);
                // A non-success status throws here with the status code as an int;
                // CloudServiceException is not one of the caught types, so it reaches the caller
                // unchanged, with no inner exception.
                if (!response.IsSuccessStatusCode)
                {
                    throw new CloudServiceException($"API request failed: {response.ReasonPhrase}",
                        (int)response.StatusCode);
                }

                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                // A reply that deserializes to null, such as the JSON literal null, becomes an
                // exception instead of a null result.
                return JsonConvert.DeserializeObject<T>(content, _responseJsonSettings) ??
                    throw new CloudServiceException("Failed to deserialize API response");
            }
            catch (HttpRequestException ex)
            {
                // Transport failures surfacing as HttpRequestException are wrapped with the
                // original as inner exception; exception types other than the two caught here pass
                // through unwrapped.
                throw new CloudServiceException("Failed to communicate with cloud service", ex);
            }
            catch (JsonException ex)
            {
                // Newtonsoft's reader and serialization exceptions derive from JsonException, so
                // malformed replies or replies that do not fit T land here.
                throw new CloudServiceException("Failed to parse API response", ex);
            }
        }

        public async Task<T> GetAsync<T>(string endpoint)
        {
            try
            {
                // Same sequence as DeleteAsync: send, check the status, read the body as a string,
                // then deserialize with the reply settings.
                var response = await _httpClient.GetAsync(endpoint).ConfigureAwait(true);
                if (!response.IsSuccessStatusCode)
                {
                    throw new CloudServiceException($"API request failed: {response.ReasonPhrase}",
                        (int)response.StatusCode);
                }

                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return JsonConvert.DeserializeObject<T>(content, _responseJsonSettings) ??
                    throw new CloudServiceException("Failed to deserialize API response");
            }
            catch (HttpRequestException ex)
            {
                throw new CloudServiceException("Failed to communicate with cloud service", ex);
            }
            catch (JsonException ex)
            {
                throw new CloudServiceException("Failed to parse API response", ex);
            }
        }

        public async Task<T> PostAsync<T>(string endpoint, object data)
        {
            try
            {
                // Serialized with the outgoing settings, so null members are omitted and $type may
                // be written; a null data argument becomes the JSON literal null.
                var json = JsonConvert.SerializeObject(data, _jsonSettings);
                // The request Content-Type is application/json with a UTF-8 charset.
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var response = await _httpClient.PostAsync(endpoint, content).ConfigureAwait(true);
                if (!response.IsSuccessStatusCode)
                {
                    throw new CloudServiceException($"API request failed: {response.ReasonPhrase}",
                        (int)response.StatusCode);
                }

                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return JsonConvert.DeserializeObject<T>(responseContent, _responseJsonSettings) ??
                    throw new CloudServiceException("Failed to deserialize API response");
            }
            catch (HttpRequestException ex)
            {
                throw new CloudServiceException("Failed to communicate with cloud service", ex);
            }
            catch (JsonException ex)
            {
                throw new CloudServiceException("Failed to parse API response", ex);
            }
        }

        /// <summary>
        /// Sends a PUT request to the cloud service
        /// </summary>
        public async Task<T> PutAsync<T>(string endpoint, object data)
        {
            try
            {
                // Body building, status check and reply handling match PostAsync; only the HTTP
                // verb differs.
                var json = JsonConvert.SerializeObject(data, _jsonSettings);
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var response = await _httpClient.PutAsync(endpoint, content).ConfigureAwait(true);
                if (!response.IsSuccessStatusCode)
                {
                    throw new CloudServiceException($"API request failed: {response.ReasonPhrase}",
                        (int)response.StatusCode);
                }

                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return JsonConvert.DeserializeObject<T>(responseContent, _responseJsonSettings)
                    ?? throw new CloudServiceException("Failed to deserialize API response");
            }
            catch (HttpRequestException ex)
            {
                throw new CloudServiceException("Failed to communicate with cloud service", ex);
            }
            catch (JsonException ex)
            {
                throw new CloudServiceException("Failed to parse API response", ex);
            }
        }

        public void SetApiKey(string apiKey)
        {
            // Add appends rather than replaces, so removing first keeps a second call from sending
            // two X-API-Key values; the key then goes with every later request on this HttpClient.
            _httpClient.DefaultRequestHeaders.Remove("X-API-Key");
            _httpClient.DefaultRequestHeaders.Add("X-API-Key", apiKey);
        }


    }
}
