/*
 * Stores one API key in a file under the local application data folder, encrypted with a key
 * derived in the constructor from the user's domain, machine and user names. The constructor fixes
 * the file path, creates the folder and derives the key. Save, read and clear then share that one
 * path and key. Saving wraps the key in a small settings object, serializes it, encrypts it and
 * writes the bytes; reading undoes those steps in reverse. Reading returns an empty string when
 * the file is absent or any step fails, while save and clear log and rethrow.
 */
using SelvaRen.Logging;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Exceptions;
using SelvaRen.Shared.Formatters;
using SelvaRen.Shared.Helpers;
using SelvaRen.Shared.Services;
using SelvaRen.Shared.Wrappers;
using Newtonsoft.Json.Serialization;
using System;

namespace SelvaRen.Rules.Services
{
    /// <summary>
    /// Provides logic for saving and retrieving API key used when authenticating with cloud platform
    /// </summary>
    public class ApiKeyStorageService : IApiKeyStorageService
    {
        /// <summary>
        /// Setups instance by gathering required services and generating salt and encryption key
        /// </summary>
        /// <param name="loggingService"></param>
        /// <param name="fileSystemWrapper"></param>
        /// <param name="environmentService"></param>
        /// <param name="saltService"></param>
        /// <param name="apiConfiguration"></param>
        /// <param name="cryptoService"></param>
        /// <param name="serializationService"></param>
        /// <param name="exceptionFormatter"></param>
        public ApiKeyStorageService(
            ILoggingService loggingService,
            IFileSystemWrapper fileSystemWrapper,
            IEnvironmentService environmentService,
            ISaltService saltService,
            IApiConfiguration apiConfiguration,
            ICryptoService cryptoService,
            ISerializationService serializationService,
            IExceptionFormatter exceptionFormatter)
        {
            _loggingService = loggingService;
            _fileSystemWrapper = fileSystemWrapper;
            _environmentService = environmentService;
            _saltService = saltService;
            _apiConfiguration = apiConfiguration;
            _cryptoService = cryptoService;
            _serializationService = serializationService;
            _exceptionFormatter = exceptionFormatter;

            // The settings folder is the local application data path joined with the configured
            // application folder name; it is created here, before any read or write needs it.
            var configFolder = _fileSystemWrapper.Combine(_environmentService.LocalApplicationDataPath, apiConfiguration.ApplicationFolderName);
            _fileSystemWrapper.CreateDirectory(configFolder);

            _filePath = _fileSystemWrapper.Combine(configFolder, _apiConfiguration.DataFileName);

            try
            {
                // The salt comes from the user domain name and the key material from machine name
                // joined to user name, so decryption always uses a key built from the current
                // account's values.
                var salt = _saltService.GenerateSalt(_environmentService.UserDomainName, _apiConfiguration.MinimumSaltLength);
                _encryptionKey = _cryptoService.DeriveKey(_environmentService.MachineName + _environmentService.UserName, salt, _apiConfiguration.KeyDerivationIterations);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so no instance exists without a derived
                // encryption key.
                _loggingService.LogDiagnostics("ApiKeyStorage Initialisation Error: " + _exceptionFormatter.FormatException(ex));
                throw;
            }
        }
        private readonly IApiConfiguration _apiConfiguration;
        private readonly ICryptoService _cryptoService;
        /// <summary>
        /// Set only in the constructor and passed to every encrypt and decrypt call.
        /// </summary>
        private readonly byte[] _encryptionKey;
        private readonly IEnvironmentService _environmentService;
        private readonly IExceptionFormatter _exceptionFormatter;
        private readonly string _filePath;
        private readonly IFileSystemWrapper _fileSystemWrapper;
        private readonly ILoggingService _loggingService;
        private readonly ISaltService _saltService;
        private readonly ISerializationService _serializationService;

        /// <summary>
        /// The shape serialized into the file; ApiKey is its only stored value.
        /// </summary>
        private class CloudSettings
        {
            public string ApiKey { get; set; }
        }

        /// <summary>
        /// Clears API key from settings file
        /// </summary>
        public void ClearApiKey()
        {
            try
            {
                // Deletion is skipped when no file exists, so clearing an already cleared key does
                // not throw; delete errors are logged and rethrown.
                if (_fileSystemWrapper.Exists(_filePath))
                {
                    _fileSystemWrapper.Delete(_filePath);
                }
            }
            catch (Exception ex)
            {
                _loggingService.LogDiagnostics("Error clearing API key: " + _exceptionFormatter.FormatException(ex));
                throw;
            }
        }

        /// <summary>
        /// Gets API key from settings file
        /// </summary>
        /// <returns></returns>
        public string GetApiKey()
        {
            try
            {
                if (!_fileSystemWrapper.Exists(_filePath))
                {
                    // No file means nothing was saved or it was cleared, reported as an empty
                    // string rather than null.
                    return string.Empty;
                }

                var encryptedData = _fileSystemWrapper.ReadAllBytes(_filePath);
                // Any exception from reading, decrypting with the constructor's key, or
                // deserializing falls to the catch below.
                var decryptedData = _cryptoService.DecryptData(encryptedData, _encryptionKey);
                var settings = _serializationService.Deserialize<CloudSettings>(decryptedData);
                // A null settings object and a null ApiKey both become an empty string.
                return settings?.ApiKey ?? string.Empty;
            }
            catch (Exception ex)
            {
                _loggingService.LogDiagnostics("Error retrieving API key: " + _exceptionFormatter.FormatException(ex));
                // Unlike save and clear, errors here are swallowed, so callers cannot tell a
                // failed read from an absent key.
                return string.Empty;
            }
        }

        /// <summary>
        /// Saves API key encrypted to settings file
        /// </summary>
        /// <param name="apiKey">API Key</param>
        public void SaveApiKey(string apiKey)
        {
            try
            {
                // The key is wrapped, serialized, then encrypted, the reverse of the order
                // GetApiKey uses to read it back.
                var settings = new CloudSettings { ApiKey = apiKey };
                var serializedData = _serializationService.Serialize(settings);
                var encryptedData = _cryptoService.EncryptData(serializedData, _encryptionKey);
                _fileSystemWrapper.WriteAllBytes(_filePath, encryptedData);
            }

            catch (Exception ex)
            {
                _loggingService.LogDiagnostics("Error saving API key: " + _exceptionFormatter.FormatException(ex));
                throw;
            }
        }
    }
}
