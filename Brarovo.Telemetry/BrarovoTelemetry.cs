using System;
using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace Brarovo.Telemetry
{
    /// <summary>
    /// The one activity source and meter of the application, both named "Brarovo"; an exporter
    /// listens to that name. SessionId tells one run of the process from another.
    /// </summary>
    public static class BrarovoTelemetry
    {
        public const string SourceName = "Brarovo";

        public static readonly ActivitySource ActivitySource = new ActivitySource(SourceName);

        public static readonly Meter Meter = new Meter(SourceName);

        public static string SessionId { get; } = Guid.NewGuid().ToString("N");
    }
}
