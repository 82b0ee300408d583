using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's projector (internal, reached through its type) of an order type: a deleted one is still
    /// projected, inactive; of the server's service types a courier delivery is the API's delivery service.
    /// </summary>
    public class V8ProjectorTests
    {
        private static object Project(IOrderType source)
        {
            var type = typeof(PermissionsCheckMode).Assembly.GetType("IxteMex.Api.V8.Data.Projector", true);
            var method = type.GetMethod("CreateFrom", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IOrderType) }, null);
            return method.Invoke(Activator.CreateInstance(type, true), new object[] { source });
        }

        private static object Read(object projection, string property) => projection.GetType().GetProperty(property).GetValue(projection);

        [Fact]
        public void ADeletedOrderTypeIsProjectedInactive()
        {
            var orderType = Substitute.For<IOrderType>();
            orderType.Deleted.Returns(true);
            Assert.Equal(false, Read(Project(orderType), "IsActive"));
        }

        [Fact]
        public void ACourierDeliveryTypeIsTheApisDeliveryService()
        {
            var orderType = Substitute.For<IOrderType>();
            orderType.OrderServiceType.Returns(OrderServiceTypes.DeliveryByCourier);
            Assert.Equal("DeliveryService", Read(Project(orderType), "OrderServiceType").ToString());
        }
    }
}
