using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V5's server enum converters (internal, reached through their types): a pickup order is a
    /// take-out one to a plug-in, a delivery status goes to the API and back unchanged, and a
    /// deselected order is a written-off one.
    /// </summary>
    public class V5ServerEnumConvertersTests
    {
        private static object Call(string type, string method, object value) =>
            typeof(DeliveryStatus).Assembly.GetType("IxteMex.Api.V5.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new[] { value });

        [Fact]
        public void PickupOrderIsTakeOut()
        {
            Assert.Equal("TakeOut", Call("OrderTypeExtensions", "ToApiOrderServiceType", OrderServiceTypes.DeliveryPickup).ToString());
        }

        [Fact]
        public void DeliveryStatusComesBackUnchanged()
        {
            var api = Call("DeliveryStatusExtensions", "ToApiDeliveryStatus", DeliveryStatus.OnWay);
            Assert.Equal("OnWay", api.ToString());
            Assert.Equal(DeliveryStatus.OnWay, Call("DeliveryStatusExtensions", "ToCashServerDeliveryStatus", api));
        }

        [Fact]
        public void DeselectedOrderIsWrittenOff()
        {
            Assert.Equal("WrittenOff", Call("OrderStatusExtensions", "ToApiOrderStatus", OrderStatus.DESELECTED).ToString());
        }
    }
}
