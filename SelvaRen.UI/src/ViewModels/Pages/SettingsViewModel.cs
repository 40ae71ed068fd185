/*
 * Backs the settings page: on construction it reads the executing assembly's version, asks the
 * license checker whether the cloud product is licensed, and only then loads the stored API key
 * into ApiKey. The save and clear commands are built lazily through the command factory. They push
 * ApiKey into or out of the key storage and report each outcome, including any exception message,
 * through the notification service instead of letting errors escape.
 */
using SelvaRen.Licensing;
using SelvaRen.Rules.Services;
using SelvaRen.UI.Factories;
using SelvaRen.UI.Services;
using System;
using System.Reflection;
using System.Windows.Input;

namespace SelvaRen.UI.ViewModels.Pages;

public sealed class SettingsViewModel : ViewModel
{
    private readonly IApiKeyStorageService _apiKeyStorage;
    private readonly ILicenseCheckerService _licenseCheckerService;
    private readonly INotificationService _notificationService;
    private readonly ICommandFactory _commandFactory;
    private string _apiKey;
    private string _appVersion = string.Empty;
    private ICommand _clearApiKeyCommand;
    private ICommand _saveApiKeyCommand;
    private bool _isCloudLicensed;

    public SettingsViewModel(
        IApiKeyStorageService apiKeyStorage,
        ILicenseCheckerService licenseCheckerService,
        INotificationService notificationService,
        ICommandFactory commandFactory)
    {
        _apiKeyStorage = apiKeyStorage ?? throw new ArgumentNullException(nameof(apiKeyStorage));
        _licenseCheckerService = licenseCheckerService ?? throw new ArgumentNullException(nameof(licenseCheckerService));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _commandFactory = commandFactory ?? throw new ArgumentNullException(nameof(commandFactory));

        // The version is set before the license check, so AppVersion is filled even when the cloud
        // product is unlicensed; in that case ApiKey is never read from storage and stays null.
        InitializeViewModel();
        IsCloudLicensed = _licenseCheckerService.IsProductLicensed(SelvaRen.Shared.Enumerations.ProductName.SelvaRenCloud);
        if (IsCloudLicensed)
        {
            ApiKey = _apiKeyStorage.GetApiKey();
        }
    }

    public string ApiKey
    {
        get => _apiKey;
        set
        {
            if (_apiKey != value)
            {
                _apiKey = value;
                OnPropertyChanged(nameof(ApiKey));
            }
        }
    }

    public string AppVersion
    {
        get => _appVersion;
        set
        {
            if (_appVersion == value) return;
            _appVersion = value;
            OnPropertyChanged(nameof(AppVersion));
        }
    }

    /// <summary>
    /// The ??= caches the command on first read, so repeated reads by bindings all get the same
    /// instance.
    /// </summary>
    public ICommand ClearApiKeyCommand => _clearApiKeyCommand ??= _commandFactory.CreateCommand(ClearApiKey);

    public ICommand SaveApiKeyCommand => _saveApiKeyCommand ??= _commandFactory.CreateCommand(SaveApiKey);

    public bool IsCloudLicensed
    {
        get => _isCloudLicensed;
        private set
        {
            if (_isCloudLicensed != value)
            {
                _isCloudLicensed = value;
                OnPropertyChanged(nameof(IsCloudLicensed));
            }
        }
    }

    /// <summary>
    /// If the assembly name carries no version, the null-conditional chain yields an empty string
    /// rather than null.
    /// </summary>
    private static string GetAssemblyVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty;
    }

    private void ClearApiKey()
    {
        try
        {
            // Storage is cleared before the property, so if ClearApiKey throws, ApiKey keeps its
            // old text and only the error notification appears.
            _apiKeyStorage.ClearApiKey();
            ApiKey = string.Empty;
            _notificationService.ShowSuccess("Success", "API Key cleared successfully");
        }
        catch (Exception ex)
        {
            _notificationService.ShowError("Error", $"Failed to clear API Key: {ex.Message}");
        }
    }

    private void InitializeViewModel()
    {
        AppVersion = GetAssemblyVersion() ?? "";
    }

    private void SaveApiKey()
    {
        try
        {
            // Null, empty and whitespace-only keys such as "   " are rejected here without
            // touching storage.
            if (string.IsNullOrWhiteSpace(ApiKey))
            {
                _notificationService.ShowError("Error", "API Key cannot be empty");
                return;
            }

            _apiKeyStorage.SaveApiKey(ApiKey);
            _notificationService.ShowSuccess("Success", "API Key saved successfully");
        }
        catch (Exception ex)
        {
            _notificationService.ShowError("Error", $"Failed to save API Key: {ex.Message}");
        }
    }
}
