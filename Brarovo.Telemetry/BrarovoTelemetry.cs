using System;
using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace Brarovo.Telemetry
{
    /// <summary>
    /// The one activity source and meter of the application, both named "Brarovo" (the name an
    /// exporter listens to). SessionId tells one run of the process from another.
    /// </summary>
    public static class BrarovoTelemetry
    {
        internal const string SourceName = "Brarovo";

        internal static readonly ActivitySource ActivitySource = new ActivitySource(SourceName);

        internal static readonly Meter Meter = new Meter(SourceName);

        public static string SessionId { get; } = Guid.NewGuid().ToString("N");
    }
}
