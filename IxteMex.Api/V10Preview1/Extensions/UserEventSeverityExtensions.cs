/*
 * Converts API journal event severity to the server's UserEventSeverity with a three-entry table
 * (High, Middle, Low). Any other value throws KeyNotFoundException.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class UserEventSeverityExtensions
    {
        private static readonly Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity, Brarovo.Data.UserEventSeverity> ApiToFront = new Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity, Brarovo.Data.UserEventSeverity>
        {
            { IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity.High, Brarovo.Data.UserEventSeverity.HIGH },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity.Middle, Brarovo.Data.UserEventSeverity.MIDDLE },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity.Low, Brarovo.Data.UserEventSeverity.LOW }
        };

        /// <summary>
        /// Dictionary indexer, so only the three listed severities convert; there is no default
        /// level.
        /// </summary>
        public static Brarovo.Data.UserEventSeverity FromApi(this IxteMexApiV10Preview1::IxteMex.Api.Data.JournalEvents.Severity severity) => ApiToFront[severity];
    }
}
