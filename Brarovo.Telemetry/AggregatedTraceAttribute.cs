using System;

namespace Brarovo.Telemetry
{
    /// <summary>Marks a method whose calls are traced together, as one aggregated telemetry activity, rather than one activity a call.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class AggregatedTraceAttribute : Attribute
    {
    }
}
