using System;

namespace Brarovo.Telemetry
{
    /// <summary>Marks a method whose calls are traced as telemetry activities (a user action of the front).</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class TraceAttribute : Attribute
    {
    }
}
