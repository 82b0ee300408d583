using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Extensions
{
    /// <summary>
    /// Maps API journal event severities to the internal severity.
    /// </summary>
    internal static class UserEventSeverityExtensions
    {
        private static readonly Dictionary<Api.Data.JournalEvents.Severity, Brarovo.Data.UserEventSeverity> ApiToFront = new Dictionary<Api.Data.JournalEvents.Severity, Brarovo.Data.UserEventSeverity>
        {
            { Api.Data.JournalEvents.Severity.High, Brarovo.Data.UserEventSeverity.HIGH },
            { Api.Data.JournalEvents.Severity.Middle, Brarovo.Data.UserEventSeverity.MIDDLE },
            { Api.Data.JournalEvents.Severity.Low, Brarovo.Data.UserEventSeverity.LOW }
        };

        /// <summary>
        /// Only High, Middle and Low are mapped; any other value throws KeyNotFoundException.
        /// </summary>
        public static Brarovo.Data.UserEventSeverity FromApi(this Api.Data.JournalEvents.Severity severity) => ApiToFront[severity];
    }
}
