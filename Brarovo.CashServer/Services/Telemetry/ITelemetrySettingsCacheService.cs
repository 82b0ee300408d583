using Brarovo.CashServer.Services.Config;

namespace Brarovo.CashServer.Services.Telemetry
{
    /// <summary>
    /// Keeps the last telemetry settings loaded from the RMS, for a start when they cannot be read.
    /// </summary>
    internal interface ITelemetrySettingsCacheService
    {
        /// <summary>
        /// The cached settings, or null when none were saved.
        /// </summary>
        TelemetryServerSettings TryLoadCachedSettings();

        void SaveCachedSettings(TelemetryServerSettings settings);
    }
}
