using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V5's server enum converters (internal, reached through their types): a pickup order is a
    /// take-out one to a plug-in, a delivery status goes to the API and back unchanged, a
    /// deselected order is a written-off one; a reserve's status and a template font's style reach the
    /// plug-in in its API's terms, and a client name search looks in every name part.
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
        public void EatingReserveIsActiveAndAnUnmappedStatusIsRefused()
        {
            Assert.Equal("Active", Call("ReserveStatusExtensions", "ToApiReserveStatus", ReserveStatus.Eating).ToString());
            var e = Assert.Throws<TargetInvocationException>(() => Call("ReserveStatusExtensions", "ToApiReserveStatus", ReserveStatus.Cancelled));
            Assert.IsType<System.Collections.Generic.KeyNotFoundException>(e.InnerException);
        }

        [Fact]
        public void ClientNameSearchCoversEveryNamePartAndNoEmail()
        {
            var toServer = typeof(DeliveryStatus).Assembly.GetType("IxteMex.Api.V5.Extensions.ClientFieldsExtensions", true)
                .GetMethod("ToSearchCustomerFields", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var name = Enum.ToObject(toServer.GetParameters()[0].ParameterType, 1);
            var fields = (Brarovo.CashServer.Services.SearchCustomerFields)toServer.Invoke(null, new[] { name });
            Assert.Equal(Brarovo.CashServer.Services.SearchCustomerFields.Name | Brarovo.CashServer.Services.SearchCustomerFields.Surname
                | Brarovo.CashServer.Services.SearchCustomerFields.MiddleName | Brarovo.CashServer.Services.SearchCustomerFields.Nick
                | Brarovo.CashServer.Services.SearchCustomerFields.ShortName, fields);
        }

        [Fact]
        public void XmlFontStyleFlagsAreKept()
        {
            var style = Brarovo.Common.XmlFontStyle.Bold | Brarovo.Common.XmlFontStyle.Underlined;
            Assert.Equal("Bold, Underline", Call("FontStyleExtensions", "ToApiFontStyle", style).ToString());
        }

        [Fact]
        public void DeselectedOrderIsWrittenOff()
        {
            Assert.Equal("WrittenOff", Call("OrderStatusExtensions", "ToApiOrderStatus", OrderStatus.DESELECTED).ToString());
        }
    }
}
