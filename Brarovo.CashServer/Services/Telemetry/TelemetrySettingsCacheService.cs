/*
 * Persists telemetry settings as a TelemetrySettingsCache singleton in the front entity storage
 * and reads it back. Only the enabled flag and the collector endpoint are kept. The auth token is
 * not part of this entity, so loaded settings carry no token. SaveCachedSettings writes only when
 * one of the two stored values differs from what is already cached.
 */
namespace Brarovo.CashServer.Services.Telemetry;

using System;
using Brarovo.CashServer.Data.Telemetry;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Extensions;
using log4net;
using Brarovo.Framework.Common;

/// <summary>
/// Caches the last successfully loaded telemetry settings in the front entities storage so the services can
/// restore them at the next startup when the RMS properties are unavailable.
/// </summary>
internal sealed class TelemetrySettingsCacheService : ITelemetrySettingsCacheService
{
    private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(TelemetrySettingsCacheService));

    private readonly IEntitiesManager entitiesManager;

    public TelemetrySettingsCacheService(IEntitiesManager entitiesManager)
    {
        this.entitiesManager = entitiesManager;
    }

    /// <inheritdoc/>
    public TelemetryServerSettings? TryLoadCachedSettings()
    {
        // A null result means nothing is cached, and that null is passed on to the caller.
        var cachedSettings = this.entitiesManager.FrontEntities.TryGetSingleton<TelemetrySettingsCache>();
        if (cachedSettings == null)
        {
            Log.Debug("Cached telemetry settings not found");
            return null;
        }

        Log.InfoFormat("Cached telemetry settings loaded: enabled={0}, endpoint configured={1}",
            cachedSettings.TelemetryEnabled,
            !string.IsNullOrWhiteSpace(cachedSettings.CollectorEndpoint));

        return ToSettings(cachedSettings);
    }

    /// <inheritdoc/>
    public void SaveCachedSettings(TelemetryServerSettings settings)
    {
        if (settings == null)
        {
            throw new ArgumentNullException(nameof(settings));
        }

        // A null endpoint is stored as empty, so null and empty compare equal against the cached
        // value.
        var collectorEndpoint = settings.CollectorEndpoint ?? string.Empty;

        var currentCachedSettings = this.entitiesManager.FrontEntities.TryGetSingleton<TelemetrySettingsCache>();
        // Skips the write when both values match. For example, cached (true, "") and incoming
        // (true, null) produce no save.
        if (currentCachedSettings != null &&
            currentCachedSettings.TelemetryEnabled == settings.TelemetryEnabled &&
            string.Equals(currentCachedSettings.CollectorEndpoint, collectorEndpoint, StringComparison.Ordinal))
        {
            return;
        }

        // An existing entity is modified and saved; a new one is created only when none exists.
        var cachedSettings = currentCachedSettings ?? new TelemetrySettingsCache();
        cachedSettings.TelemetryEnabled = settings.TelemetryEnabled;
        cachedSettings.CollectorEndpoint = collectorEndpoint;

        this.entitiesManager.FrontEntities.Save(false, LockedObjectsTokenExtensions.Empty, cachedSettings);
    }

    /// <summary>
    /// AuthToken is left unset; TelemetryService fills it from its token store.
    /// </summary>
    private static TelemetryServerSettings ToSettings(TelemetrySettingsCache cached)
    {
        return new TelemetryServerSettings
        {
            TelemetryEnabled = cached.TelemetryEnabled,
            CollectorEndpoint = cached.CollectorEndpoint
        };
    }
}
