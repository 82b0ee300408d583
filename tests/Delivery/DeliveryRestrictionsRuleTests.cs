using System;
using System.Collections.Generic;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Delivery
{
    /// <summary>
    /// The delivery restriction rule (zone by address or point, then the zone's item for the day,
    /// time and sum) and the delivery delay prediction rule.
    /// </summary>
    public class DeliveryRestrictionsRuleTests
    {
        private static readonly Guid StreetId = Guid.NewGuid();
        private static readonly Guid DepartmentId = Guid.NewGuid();

        private static IDeliveryRestrictions Restrictions(DeliveryRestrictionsMode mode, IDeliveryZone zone, decimal? minSum)
        {
            var item = Substitute.For<IDeliveryRestrictionItem>();
            item.Zone.Returns("A");
            item.DepartmentId.Returns(DepartmentId);
            item.WeekMap.Returns(127);
            item.From.Returns(new DayTime(10 * 60));
            item.To.Returns(new DayTime(22 * 60));
            item.MinSum.Returns(minSum);
            item.DeliveryDurationInMinutes.Returns(45L);
            var restrictions = Substitute.For<IDeliveryRestrictions>();
            restrictions.ZonesMode.Returns(mode);
            restrictions.DeliveryZones.Returns(new[] { zone });
            restrictions.Restrictions.Returns(new[] { item });
            restrictions.DefaultDeliveryDurationInMinutes.Returns(60L);
            return restrictions;
        }

        private static IDeliveryZone Zone(IDeliveryZoneAddressBinding binding, params IDeliveryZonePoint[] points)
        {
            var zone = Substitute.For<IDeliveryZone>();
            zone.Name.Returns("A");
            zone.Addresses.Returns(binding == null ? new IDeliveryZoneAddressBinding[0] : new[] { binding });
            zone.Coordinates.Returns(points);
            return zone;
        }

        private static IDeliveryZonePoint Point(decimal x, decimal y)
        {
            var point = Substitute.For<IDeliveryZonePoint>();
            point.X.Returns(x);
            point.Y.Returns(y);
            return point;
        }

        private static DeliveryCheckRestrictionsRequest Request(IDeliveryRestrictions restrictions, int hour, decimal sum, string house = "5", OrderLocation location = null)
        {
            return new DeliveryCheckRestrictionsRequest
            {
                IsCourierDelivery = true,
                DeliveryRestrictions = restrictions,
                DepartmentId = DepartmentId,
                DeliveryDate = new DateTime(2026, 12, 14, hour, 0, 0),
                DeliverySum = sum,
                OrderLocation = location,
                DeliveryAddress = new AssignationAddress("City", StreetId, "Street", house, null, null, null),
            };
        }

        private static IDeliveryRestrictions ByAddress(decimal? minSum = null)
        {
            var binding = Substitute.For<IDeliveryZoneAddressBinding>();
            binding.StreetId.Returns(StreetId);
            binding.Houses.Returns(new HousesRange(HousesRangeType.ODD, 1, 9, false));
            return Restrictions(DeliveryRestrictionsMode.MANUALLY_DEFINED, Zone(binding), minSum);
        }

        [Fact]
        public void AnAddressInTheZonesHousesIsAllowedWithItsItemsDuration()
        {
            var result = CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(ByAddress(), 12, 500));
            Assert.True(result.Allow);
            Assert.Equal(45L, result.DeliveryDurationInMinutes);
            Assert.Equal("A", result.Zone);
            Assert.False(CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(ByAddress(), 12, 500, house: "6")).Allow);
        }

        [Fact]
        public void ALocationIsTakenByTheZonesPolygon()
        {
            var restrictions = Restrictions(DeliveryRestrictionsMode.MAP_POLYGONS, Zone(null, Point(0, 0), Point(10, 0), Point(10, 10), Point(0, 10)), null);
            Assert.True(CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(restrictions, 12, 500, location: new OrderLocation(5, 5))).Allow);
            var outside = CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(restrictions, 12, 500, location: new OrderLocation(5, 15)));
            Assert.False(outside.Allow);
            Assert.Equal(5, outside.Location.Latitude);
        }

        [Fact]
        public void AnOrderOutOfTheItemsHoursOrBelowItsMinimumSumIsRejected()
        {
            Assert.False(CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(ByAddress(), 23, 500)).Allow);
            var lowSum = CommonDeliveryRestrictionService.CheckIfDeliveryAllowed(Request(ByAddress(minSum: 1000), 12, 500));
            Assert.False(lowSum.Allow);
            Assert.NotNull(lowSum.Error);
        }

        [Fact]
        public void TheDelayPredictionSharesTheKitchenQueueAmongCooksAndAddsTheWay()
        {
            var id = Guid.NewGuid();
            var workload = new DeliveryTerminalWorkload { KitchenWorkload = new List<KitchenWorkload> { new KitchenWorkload(new CookingPlaceType(id, null), 30, 2) } };
            var now = new DateTimeOffset(2026, 12, 14, 12, 0, 0, TimeSpan.Zero);
            var order = new Dictionary<CookingPlaceType, int> { { new CookingPlaceType(id, null), 10 } };
            var result = CommonDeliveryDelayPredictionService.CalculateDeliveryDelayPrediction(now, workload, order, 60, 20);
            Assert.True(result.Success);
            Assert.Equal(now.AddMinutes(20), result.PredictedCookingCompleteTime);
            Assert.Equal(TimeSpan.FromMinutes(40), result.PredictedTimeOnWay);
            Assert.Equal(now.AddMinutes(60), result.PredictedDeliveryTime);
        }
    }
}
