using System;
using System.Text.RegularExpressions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using braratroCard5.Mobile.Contracts;
using braratroCard5.Mobile.Contracts.Data;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The mobile card service (internal, reached through its type): the code printed on an order's bill,
    /// sent back at check-in in any case, finds that order among the others.
    /// </summary>
    public class BraratroCard51MobileServiceTests
    {
        static BraratroCard51MobileServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        private static IBaseOrderEntity Order()
        {
            var order = Substitute.For<IBaseOrderEntity>();
            order.Id.Returns(Guid.NewGuid());
            order.Status.Returns(OrderStatus.CLOSED);
            return order;
        }

        [Fact]
        public void CheckinByTheBillsCodeFindsItsOrder()
        {
            var orders = new[] { Order(), Order(), Order() };
            ServiceFactory.Instance.Orders.GetAllNotDeletedOrders().Returns(orders);
            ServiceFactory.Instance.Config.Group.Current.Id.Returns(Guid.NewGuid());
            var type = typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.BraratroCard51Mobile.BraratroCard51MobileService", true);
            var service = (IBraratroCard5MobileService)Activator.CreateInstance(type, new object[1]);

            var footer = service.OnBillChequePrinted(orders[1]).AfterFooter.Value;
            var code = Regex.Match(footer, "[0-9A-Z]{4}-[0-9A-Z]{4}").Value;
            var request = new BizToFrontRequest { Type = MethodType.Checkin, Body = new CheckinRequest { ShortCode = code.ToLowerInvariant() }.ToJson() };

            var error = Assert.ThrowsAny<Exception>(() => service.Process(request.ToJson()));
            Assert.StartsWith($"Can not checkin to order with id={orders[1].Id} in status=CLOSED", error.Message);
        }
    }
}
