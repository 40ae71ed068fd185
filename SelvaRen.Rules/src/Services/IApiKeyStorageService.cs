/*
 * Contract for keeping one API key: save it, read it back, clear it.
 */
namespace SelvaRen.Rules.Services
{
    public interface IApiKeyStorageService
    {
        void ClearApiKey();

        string GetApiKey();

        void SaveApiKey(string apiKey);
    }
}
