using System;

using NodaTime.TimeZones;

namespace IxteMex.Api.Delivery
{
	internal static class TimeZoneUtils
	{
		public static string WindowsToTz(string windowsId, TzdbDateTimeZoneSource tzdbSource)
		{
			if (tzdbSource == null)
			{
				throw new ArgumentNullException("tzdbSource");
			}

			// Всегда есть UTC и GMT
			if (windowsId.Equals("UTC", StringComparison.Ordinal))
			{
				return "Etc/UTC";
			}

			// FindSystemTimeZoneById throws for an unknown id rather than returning null.
			var winZone = TimeZoneInfo.FindSystemTimeZoneById(windowsId);
			if (winZone == null)
			{
				return null;
			}

			// The result stays null when the source has no mapping for this zone, and the
			// method then returns null.
			tzdbSource.WindowsMapping.PrimaryMapping.TryGetValue(winZone.Id, out string result);
			if (result == null)
			{
				return null;
			}
			// Map gives us back the canonical ID for this Windows time zone already, in win-to-tz
			// if there's an alias link. We want the canonical ID, so look that up in TZDB.
			return tzdbSource.CanonicalIdMap[result];
		}
	}
}
