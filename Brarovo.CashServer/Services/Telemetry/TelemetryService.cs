/*
 * Decides whether telemetry is active by combining the cash-server config flag, a license module
 * check and collector settings. Those settings come either from RMS-backed properties or from a
 * local cache. InitTelemetrySettings must run first: it fills the shared telemetrySettings field,
 * and IsTelemetryActive and LogTelemetryState read that field afterwards. On the RMS path the
 * settings go to the settings cache and the auth token to a separate token store; on the cache
 * path both are read back from those stores. Storage failures are logged as warnings rather than
 * thrown.
 */
namespace Brarovo.CashServer.Services.Telemetry;

using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CrossPlatformUtils;
using Brarovo.Telemetry;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Agent;

/// <summary>
/// Gets telemetry settings from brarovo.properties (with a cached-settings fallback) and decides
/// whether telemetry recording should be enabled.
/// </summary>
internal sealed class TelemetryService : ITelemetryService
{
    private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(TelemetryService));

    /// <summary>
    /// Token-store key for the telemetry auth token.
    /// </summary>
    private static readonly Guid TelemetryAuthTokenKey = new("C5D8E2A1-4B7F-4A6E-9D3C-0F8B1A7E6D95");

    /// <summary>
    /// License module number passed to IsModulePresent in both IsTelemetryActive and
    /// LogTelemetryState.
    /// </summary>
    private const int TelemetryServiceModuleId = 21101201;

    private readonly ILicensingService licensingService;

    private readonly ISerializableConfigService configService;

    private readonly IRmsConfigService rmsConfigService;

    private readonly ITelemetrySettingsCacheService telemetrySettingsCache;

    private readonly IAuthenticationTokenStore authenticationTokenStore;

    /// <summary>
    /// Guards only the initialization in InitTelemetrySettings; IsTelemetryActive and
    /// LogTelemetryState read telemetrySettings without taking it.
    /// </summary>
    private readonly object telemetrySettingsLock;

    /// <summary>
    /// Null until InitTelemetrySettings runs, and still null after it if RMS settings were not
    /// loaded and nothing was cached.
    /// </summary>
    private TelemetryServerSettings? telemetrySettings;

    public TelemetryService(
        ILicensingService licensingService,
        ISerializableConfigService configService,
        IRmsConfigService rmsConfigService,
        ITelemetrySettingsCacheService telemetrySettingsCache,
        IAuthenticationTokenStore authenticationTokenStore)
    {
        this.licensingService = licensingService;
        this.configService = configService;
        this.rmsConfigService = rmsConfigService;
        this.telemetrySettingsCache = telemetrySettingsCache;
        this.authenticationTokenStore = authenticationTokenStore;
        this.telemetrySettingsLock = new object();
    }

    /// <inheritdoc/>
    public bool IsTelemetryActive
    {
        get
        {
            // Throws rather than returning false when settings are missing, including after an
            // InitTelemetrySettings call that found nothing cached.
            if (this.telemetrySettings == null)
            {
                throw new InvalidOperationException("Telemetry settings are not initialized.");
            }

            // A missing CashServerConfig counts as disabled, because comparing null with true
            // gives false.
            var telemetryEnabled = this.configService.CashServerConfig?.TelemetryEnabled == true;
            var serviceActive = this.licensingService.IsModulePresent(TelemetryServiceModuleId);
            var settingsActive = this.telemetrySettings.TelemetryEnabled;
            var endpointConfigured = !string.IsNullOrWhiteSpace(this.telemetrySettings.CollectorEndpoint);
            var authTokenConfigured = !string.IsNullOrWhiteSpace(this.telemetrySettings.AuthToken);

            // All five checks must pass. For example, settings restored from cache with telemetry
            // enabled and an endpoint, but with an empty token store, give an empty AuthToken and
            // so false.
            var isActive = telemetryEnabled
                           && serviceActive
                           && settingsActive
                           && endpointConfigured
                           && authTokenConfigured;

            return isActive;
        }
    }

    /// <inheritdoc/>
    public void LogTelemetryState(string serviceName, string serviceVersion)
    {
        // Unlike IsTelemetryActive, this only warns and returns, so it can be called when no
        // settings exist.
        if (this.telemetrySettings == null)
        {
            Log.Warn("Telemetry state: settings are not initialized (no settings from brarovo.properties or cache)");
            return;
        }

        var configTelemetryEnabled = this.configService.CashServerConfig?.TelemetryEnabled == true;
        var serviceInLicense = this.licensingService.IsModulePresent(TelemetryServiceModuleId);
        var settingsEnabled = this.telemetrySettings.TelemetryEnabled;
        var endpointConfigured = !string.IsNullOrWhiteSpace(this.telemetrySettings.CollectorEndpoint);
        var authTokenConfigured = !string.IsNullOrWhiteSpace(this.telemetrySettings.AuthToken);
        // Uses the RMS flag as read now, the same flag InitTelemetrySettings used to choose
        // between building and loading.
        var source = this.rmsConfigService.TelemetrySettingsLoaded ? "brarovo.properties" : "cache";

        // IsTelemetryActive cannot throw here because the null case already returned above.
        Log.Info($"Telemetry state: active={this.IsTelemetryActive}; source={source}; " +
            $"SessionId={BrarovoTelemetry.SessionId}; service.name={serviceName}; service.version={serviceVersion}; " +
            $"flushInterval={this.configService.CashServerConfig?.MetricsSendingInterval}; " +
            $"crmid={this.licensingService.GetCrmOrganizationId()}; terminalId={this.configService.CashServerConfig?.TerminalId}; " +
            $"config.xml TelemetryEnabled={configTelemetryEnabled}; " +
            $"license TelemetryService={serviceInLicense}; " +
            $"settings TelemetryEnabled={settingsEnabled}; collector endpoint configured={endpointConfigured} (value='{this.telemetrySettings.CollectorEndpoint}'); " +
            $"authToken configured={authTokenConfigured}");
    }

    /// <inheritdoc/>
    public TelemetryServerSettings InitTelemetrySettings()
    {
        lock (this.telemetrySettingsLock)
        {
            // The first non-null result is kept, and later calls return it even if the RMS
            // properties load afterwards. A null result is stored as null, so the next call runs
            // the selection again.
            if (this.telemetrySettings != null)
            {
                return this.telemetrySettings;
            }

            this.telemetrySettings = this.rmsConfigService.TelemetrySettingsLoaded
                ? this.BuildAndCacheServerSettings()
                : this.LoadCachedSettings();

            return this.telemetrySettings;
        }
    }

    /// <summary>
    /// Builds the actual settings from the RMS-backed properties (online path) and caches them:
    /// the settings themselves into the front cache, and the auth token into the token store.
    /// </summary>
    private TelemetryServerSettings BuildAndCacheServerSettings()
    {
        // Precondition: TelemetrySettingsLoaded being true means all three RMS properties have
        // values, since each is read through the null-forgiving Value.
        var settings = new TelemetryServerSettings
        {
            TelemetryEnabled = this.rmsConfigService.TelemetryEnabled!.Value,
            CollectorEndpoint = this.rmsConfigService.TelemetryCollectorEndpoint!.Value,
            AuthToken = this.rmsConfigService.TelemetryAuthToken!.Value
        };

        // A cache write failure is only logged, so the built settings are still returned and used
        // for this run.
        try
        {
            this.telemetrySettingsCache.SaveCachedSettings(settings);
        }
        catch (Exception exception)
        {
            Log.Warn($"Cannot cache telemetry settings: {exception.Message}");
        }

        // The token is stored separately because the settings cache keeps only the enabled flag
        // and the endpoint.
        this.CacheAuthToken(settings.AuthToken);

        return settings;
    }

    /// <summary>
    /// Loads settings from the front cache and restores the auth token from the token store.
    /// Returns null if nothing is cached.
    /// </summary>
    private TelemetryServerSettings? LoadCachedSettings()
    {
        var cachedSettings = this.telemetrySettingsCache.TryLoadCachedSettings();
        if (cachedSettings == null)
        {
            return null;
        }

        // A missing or unreadable token becomes an empty string, which makes IsTelemetryActive
        // report false.
        return new TelemetryServerSettings
        {
            TelemetryEnabled = cachedSettings.TelemetryEnabled,
            CollectorEndpoint = cachedSettings.CollectorEndpoint,
            AuthToken = this.LoadStoredAuthToken() ?? string.Empty
        };
    }

    private void CacheAuthToken(string? token)
    {
        try
        {
            var value = token ?? string.Empty;

            // TryLoadStoredToken returns null if nothing is cached.
            var currentToken = this.authenticationTokenStore.TryLoadStoredToken(TelemetryAuthTokenKey) ?? string.Empty;
            // Leaves the store untouched when the token is unchanged under ordinal comparison;
            // null and empty count as the same value on both sides.
            if (string.Equals(currentToken, value, StringComparison.Ordinal))
            {
                return;
            }

            // An empty incoming token clears the stored entry instead of saving an empty value.
            if (string.IsNullOrEmpty(value))
            {
                this.authenticationTokenStore.ClearStoredToken(TelemetryAuthTokenKey);
            }
            else
            {
                this.authenticationTokenStore.SaveToken(TelemetryAuthTokenKey, value);
            }
        }
        catch (Exception exception)
        {
            Log.Warn($"Cannot cache telemetry auth token: {exception.Message}");
        }
    }

    /// <summary>
    /// Returns null both when nothing is stored and when the store throws, so callers cannot tell
    /// the two apart.
    /// </summary>
    private string? LoadStoredAuthToken()
    {
        try
        {
            return this.authenticationTokenStore.TryLoadStoredToken(TelemetryAuthTokenKey);
        }
        catch (Exception exception)
        {
            Log.Warn($"Cannot load telemetry auth token: {exception.Message}");
            return null;
        }
    }
}
