using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Telemetry
{
    /// <summary>
    /// Persisted cache of telemetry settings.
    /// </summary>
    [FrontRootEntity]
    public sealed class TelemetrySettingsCache : FrontEntity
    {
        /// <summary>
        /// Fixed ID of the single instance.
        /// </summary>
        private static readonly Guid InstanceId = new Guid("C4E2D1B7-8A3F-4E6C-9B5D-0F1A2B3C4D5E");

        /// <summary>Whether telemetry collection is enabled.</summary>
        public bool TelemetryEnabled { get; set; }

        /// <summary>Collector endpoint (may be empty).</summary>
        public string CollectorEndpoint { get; set; } = string.Empty;

        /// <summary>
        /// Every instance uses the same fixed id, so there is only one persisted settings record.
        /// </summary>
        public TelemetrySettingsCache() : base(InstanceId) { }
    }
}
