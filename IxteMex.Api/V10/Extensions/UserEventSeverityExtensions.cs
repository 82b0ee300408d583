/*
 * Maps API event severity to the server's user event severity through a fixed table: High, Middle
 * and Low go to HIGH, MIDDLE and LOW.
 */
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Api.Data.JournalEvents;

using UserEventSeverity = Brarovo.Data.UserEventSeverity;

namespace IxteMex.Api.V10.Extensions
{
    internal static class UserEventSeverityExtensions
    {
        /// <summary>
        /// Any severity not in the table throws KeyNotFoundException.
        /// </summary>
        public static UserEventSeverity FromApi(this Severity severity)
        {
            return ApiToFront[severity];
        }

        private static readonly Dictionary<Severity, UserEventSeverity> ApiToFront = new Dictionary<Severity, UserEventSeverity>
        {
            { Severity.High, UserEventSeverity.HIGH },
            { Severity.Middle, UserEventSeverity.MIDDLE },
            { Severity.Low, UserEventSeverity.LOW }
        };
    }
}
