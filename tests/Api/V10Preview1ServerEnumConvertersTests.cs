using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview1's server enum converters (internal, reached through their types): the order
    /// type keeps only its delivery and room service flags, a prebill shows as a bill, ride and cooking
    /// statuses map as the preview names them.
    /// </summary>
    public class V10Preview1ServerEnumConvertersTests
    {
        private static object Convert(string type, string method, object value) =>
            typeof(OrderStatus).Assembly.GetType("IxteMex.Api.V10Preview1.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new[] { value });

        [Fact]
        public void CourierDeliveryIsDeliveryAndOtherFlagsAreDropped()
        {
            var apiTypes = Convert("OrderTypesExtensions", "ToApiOrderServiceTypes",
                OrderServiceTypes.DeliveryByCourier | OrderServiceTypes.Common);
            Assert.Equal("Delivery", apiTypes.ToString());
        }

        [Fact]
        public void PrebillShowsAsBill()
        {
            Assert.Equal("Bill", Convert("OrderStatusExtensions", "ToApiOrderStatus", OrderStatus.Prebill).ToString());
        }

        [Fact]
        public void RideStatusMapsToTheSameNamedApiStatusAndBack()
        {
            var api = Convert("RideStatusExtensions", "ToApiRideStatus", Brarovo.CashServer.Services.Data.Deliveries.RideStatus.OutsideDeliveryOnWay);
            Assert.Equal("OutsideDeliveryOnWay", api.ToString());
            Assert.Equal(Brarovo.CashServer.Services.Data.Deliveries.RideStatus.OutsideDeliveryOnWay, Convert("RideStatusExtensions", "ToCashServerRideStatus", api));
        }

        [Fact]
        public void PausedCookingShowsAsInterrupted()
        {
            Assert.Equal("Interrupted", Convert("CookingScenarioExtensions", "ToApi", Brarovo.CashServer.Services.KitchenProductCookingStatus.Paused).ToString());
        }
    }
}
