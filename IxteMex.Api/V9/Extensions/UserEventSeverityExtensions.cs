/*
 * Maps API severity to the user event severity through a fixed three-entry dictionary, with Medium
 * becoming MIDDLE; an unlisted value throws KeyNotFoundException.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;

using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.JournalEvents;

namespace IxteMex.Api.V9.Extensions
{
	internal static partial class UserEventSeverityExtensions
	{
		private static readonly IDictionary<Severity, UserEventSeverity> ApiToFront;

		public static UserEventSeverity FromApi(this Severity severity)
		{
			return ApiToFront[severity];
		}

		static UserEventSeverityExtensions()
		{
			ApiToFront = new Dictionary<Severity, UserEventSeverity>
			{
				{ Severity.High, UserEventSeverity.HIGH },
				{ Severity.Medium, UserEventSeverity.MIDDLE },
				{ Severity.Low, UserEventSeverity.LOW },
			};
		}
	}
}
