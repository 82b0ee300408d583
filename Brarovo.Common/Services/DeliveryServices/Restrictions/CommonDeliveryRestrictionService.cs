using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.Common.Services.DeliveryServices.Restrictions
{
    /// <summary>
    /// Delivery restriction rules shared by the cash server's services.
    /// </summary>
    public static class CommonDeliveryRestrictionService
    {
        /// <summary>
        /// Tells whether head office can be reached now; the checks that ask head office read it
        /// at each call. Set by <see cref="InitializeCustom"/>.
        /// </summary>
        internal static Func<bool> IsServerAvailable { get; private set; }

        /// <summary>
        /// Gives the service the host's own test of head office's reachability (the cash server
        /// reads its connection status each time).
        /// </summary>
        public static void InitializeCustom(Func<bool> isServerAvailable)
        {
            IsServerAvailable = isServerAvailable;
        }

        /// <summary>
        /// Whether a house of a street falls in a zone binding's range of houses. SPECIFIC_NUMBERS
        /// lists the houses as written (case and outer spaces aside); the other types take the
        /// number the house starts with ("12A" and "12/1" are house 12) from startingNumber up to
        /// maxNumber, which an unlimited range does not apply, EVEN and ODD only even or odd ones.
        /// </summary>
        public static bool HousesRangeIncludes(HousesRangeType type, IReadOnlyList<string> specificNumbers, bool isUnlimitedRange, int startingNumber, int maxNumber, string houseNumber)
        {
            var house = (houseNumber ?? string.Empty).Trim();
            if (type == HousesRangeType.SPECIFIC_NUMBERS)
                return specificNumbers != null && specificNumbers.Any(n => string.Equals((n ?? string.Empty).Trim(), house, StringComparison.OrdinalIgnoreCase));

            int number;
            if (!int.TryParse(new string(house.TakeWhile(char.IsDigit).ToArray()), out number))
                return false;
            if (type == HousesRangeType.EVEN && number % 2 != 0 || type == HousesRangeType.ODD && number % 2 == 0)
                return false;
            return number >= startingNumber && (isUnlimitedRange || number <= maxNumber);
        }

        /// <summary>The restrictions of the last check; <see cref="IsExternalAssignationEnabled"/> reads their setting.</summary>
        private static volatile IDeliveryRestrictions lastCheckedRestrictions;

        /// <summary>
        /// Whether delivery to the request's address or location, at its time, with its sum, is
        /// allowed by its restrictions. Self-service and a disabled check are allowed with their
        /// duration. A courier delivery's zone is found by the address's street and house
        /// (MANUALLY_DEFINED) or by the location in a zone's polygon (MAP_POLYGONS); then the
        /// restriction items of that zone and of this terminal (or, without one, of this
        /// department) that apply on that day and time are taken by Priority, lowest first, and
        /// the first whose minimum sum the order reaches allows it. No restriction items at all
        /// allow every delivery.
        /// Our choices, no file shows them: WeekMap bit n is the day (int)DayOfWeek n (bit 0 is
        /// Sunday); an interval whose end is not after its start runs past midnight (equal ends: the
        /// whole day); a zone point's X is the longitude and Y the latitude.
        /// </summary>
        public static CheckConditionResult CheckIfDeliveryAllowed(DeliveryCheckRestrictionsRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var restrictions = request.DeliveryRestrictions;
            lastCheckedRestrictions = restrictions;
            var location = request.OrderLocation;
            var hash = request.CalculateHash();
            if (!request.IsCourierDelivery || request.DisableCheckRestrictions || restrictions == null)
            {
                var duration = request.OverrideTerminalDeliveryDurationInMinutes
                    ?? (request.IsCourierDelivery && restrictions != null ? restrictions.DefaultDeliveryDurationInMinutes : request.SelfServiceDeliveryDuration);
                return new CheckConditionResult(true, null, null, duration, location, null, request.DeliveryTerminalId, hash, duration, null, null, null, null);
            }

            var defaultDuration = request.OverrideTerminalDeliveryDurationInMinutes ?? restrictions.DefaultDeliveryDurationInMinutes;
            var zones = (restrictions.DeliveryZones ?? Enumerable.Empty<IDeliveryZone>()).Where(z => !z.IsDeleted).ToList();
            List<string> zoneNames = null;
            if (restrictions.ZonesMode == DeliveryRestrictionsMode.MANUALLY_DEFINED)
            {
                var address = request.DeliveryAddress;
                zoneNames = address == null ? new List<string>() : zones
                    .Where(z => z.Addresses != null && z.Addresses.Any(b => b.StreetId == address.StreetId && b.Houses != null
                        && HousesRangeIncludes(b.Houses.Type, b.Houses.SpecificNumbers, b.Houses.IsUnlimitedRange, b.Houses.StartingNumber, b.Houses.MaxNumber, address.House)))
                    .OrderByDescending(z => z.Addresses.Any(b => b.StreetId == address.StreetId && b.Index == address.Index))
                    .Select(z => z.Name).ToList();
            }
            else if (restrictions.ZonesMode == DeliveryRestrictionsMode.MAP_POLYGONS)
            {
                if (location == null)
                {
                    return restrictions.RejectOnGeocodingError
                        ? CheckConditionResult.Reject(BrdLocalResources.CanNotGeocodingOrderAddress, defaultDuration)
                        : CheckConditionResult.CreateAllow(defaultDuration, BrdLocalResources.CanNotGeocodingOrderAddress);
                }
                zoneNames = zones.Where(z => z.Coordinates != null && IsInPolygon(z.Coordinates, location)).Select(z => z.Name).ToList();
            }

            if (zoneNames != null && zoneNames.Count == 0)
                return CheckConditionResult.Reject(DeliveryRestrictionsLocalResources.AddressOutOfDeliveryZones, defaultDuration, null, location);

            var allItems = (restrictions.Restrictions ?? Enumerable.Empty<IDeliveryRestrictionItem>()).ToList();
            if (allItems.Count == 0)
                return new CheckConditionResult(true, null, null, defaultDuration, location, null, request.DeliveryTerminalId, hash, restrictions.DefaultDeliveryDurationInMinutes, null, null, null, zoneNames?.FirstOrDefault());

            var items = allItems
                .Where(i => zoneNames == null || zoneNames.Contains(i.Zone))
                .Where(i => request.DeliveryTerminalId != null
                    ? i.DeliveryTerminalId == null || i.DeliveryTerminalId == request.DeliveryTerminalId
                    : i.DepartmentId == request.DepartmentId)
                .ToList();
            if (items.Count == 0)
                return CheckConditionResult.Reject(DeliveryRestrictionsLocalResources.AddressOutOfDeliveryZones, defaultDuration, null, location);

            var time = request.DeliveryDate;
            var inTime = items
                .Where(i => restrictions.UseSameRestrictionsOnAllWeek || (i.WeekMap & (1 << (int)time.DayOfWeek)) != 0)
                .Where(i => restrictions.UseSameWorkTimeInterval
                    ? IsInInterval(restrictions.DefaultFrom, restrictions.DefaultTo, time)
                    : IsInInterval(i.From, i.To, time))
                .OrderBy(i => i.Priority)
                .ToList();
            if (inTime.Count == 0)
                return CheckConditionResult.Reject(DeliveryRestrictionsLocalResources.DeliveryTimeOutOfWorkTime, defaultDuration, null, location);

            Func<IDeliveryRestrictionItem, decimal> minSum = i => (restrictions.UseSameMinSum ? restrictions.DefaultMinSum : i.MinSum) ?? 0m;
            var item = inTime.FirstOrDefault(i => request.DeliverySum >= minSum(i));
            if (item == null)
            {
                return CheckConditionResult.Reject(
                    string.Format(DeliveryRestrictionsLocalResources.OrderSumLessThanMinSumFormat, inTime.Min(minSum).ToString("0.##", CultureInfo.CurrentCulture)),
                    defaultDuration, null, location);
            }

            var itemDuration = restrictions.UseSameDeliveryDuration ? restrictions.DefaultDeliveryDurationInMinutes : item.DeliveryDurationInMinutes;
            var productId = restrictions.UseSameDeliveryServiceProduct ? restrictions.DefaultDeliveryServiceProductId : item.DeliveryServiceProductId;
            return new CheckConditionResult(true, null, null, request.OverrideTerminalDeliveryDurationInMinutes ?? itemDuration, location, item,
                item.DeliveryTerminalId ?? request.DeliveryTerminalId, hash, itemDuration, null, null, productId, item.Zone);
        }

        /// <summary>
        /// Whether the last checked restrictions use the external assignation service and head
        /// office, which runs it, can be reached.
        /// </summary>
        public static bool IsExternalAssignationEnabled()
        {
            var restrictions = lastCheckedRestrictions;
            return restrictions != null && restrictions.UseExternalAssignationService && IsServerAvailable != null && IsServerAvailable();
        }

        /// <summary>
        /// The address line sent to geocoding. An empty format joins the non-empty parts (index,
        /// city, street, house, building) with ", "; otherwise the format takes them by position:
        /// {0} city, {1} street, {2} house, {3} building, {4} index (our choice of placeholders).
        /// </summary>
        public static string GetAddressForGeocoding(string city, string street, string house, string building, string index, string format)
        {
            if (string.IsNullOrWhiteSpace(format))
                return string.Join(", ", new[] { index, city, street, house, building }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
            return string.Format(format, city, street, house, building, index).Trim();
        }

        private static bool IsInInterval(DayTime from, DayTime to, DateTime time)
        {
            if (from == null || to == null)
                return true;
            var minutes = (int)time.TimeOfDay.TotalMinutes;
            return from.Minutes < to.Minutes
                ? minutes >= from.Minutes && minutes < to.Minutes
                : minutes >= from.Minutes || minutes < to.Minutes;
        }

        /// <summary>Ray casting: whether the point lies inside the polygon of the zone's points.</summary>
        private static bool IsInPolygon(IReadOnlyList<IDeliveryZonePoint> points, OrderLocation location)
        {
            var x = (decimal)location.Longitude;
            var y = (decimal)location.Latitude;
            var inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                var a = points[i];
                var b = points[j];
                if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
