using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's delivery status converter (internal, reached through its type): a server status goes to
    /// the API under V6's spelling and back unchanged. A cash register status field goes to V6's of
    /// the same name.
    /// </summary>
    public class V6ServerEnumConvertersTests
    {
        private static object Call(string method, object value, string type = "DeliveryStatusExtensions") =>
            typeof(DeliveryStatus).Assembly.GetType("IxteMex.Api.V6.Extensions." + type, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, new[] { value });

        [Fact]
        public void DeliveryStatusComesBackUnchanged()
        {
            var api = Call("ToApiDeliveryStatus", DeliveryStatus.OnWay);
            Assert.Equal("ON_WAY", api.ToString());
            Assert.Equal(DeliveryStatus.OnWay, Call("ToCashServerDeliveryStatus", api));
        }

        [Fact]
        public void KitchenItemStatusGoesToV6sSpellingAndAnUnknownOneIsRefused()
        {
            Assert.Equal("COOKING_STARTED", Call("ToApiProcessingStatus", ProductProcessingStatus.Started, "KitchenOrderItemExtensions").ToString());
            Assert.Equal("PROCESSED_PART", Call("ToApiProcessingStatus", ProductProcessingStatus.PROCESSED_PART, "KitchenOrderItemExtensions").ToString());
            var error = Assert.Throws<TargetInvocationException>(() => Call("ToApiProcessingStatus", ProductProcessingStatus.Idle, "KitchenOrderItemExtensions"));
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }

        [Theory]
        [InlineData(Brarovo.Data.CashRegisterStatusField.SessionStatus)]
        [InlineData(Brarovo.Data.CashRegisterStatusField.OfdChequeSum)]
        public void CashRegisterStatusFieldGoesToV6sFieldOfTheSameName(Brarovo.Data.CashRegisterStatusField field) =>
            Assert.Equal(field.ToString(), Call("ConvertToApi", field, "CashRegisterStatusFieldExtensions").ToString());
    }
}
