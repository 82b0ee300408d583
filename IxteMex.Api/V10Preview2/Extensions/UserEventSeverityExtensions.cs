/*
 * Converts a Severity value into the API user event severity through a three-entry lookup table.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.JournalEvents;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class UserEventSeverityExtensions
	{
        /// <summary>
        /// Keys are Severity values and values are UserEventSeverity values. High, Middle and Low
        /// map one to one, and any other key makes FromApi throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Severity, UserEventSeverity> ApiToFront = new Dictionary<Severity, UserEventSeverity>
        {
            { Severity.High, UserEventSeverity.HIGH },
            { Severity.Middle, UserEventSeverity.MIDDLE },
            { Severity.Low, UserEventSeverity.LOW }
        };

		public static UserEventSeverity FromApi(this Severity severity)
		{
			return ApiToFront[severity];
		}
	}
}
