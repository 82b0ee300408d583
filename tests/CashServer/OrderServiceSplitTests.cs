using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Splitting an order for a guest: the child order takes what the guest pays, the source keeps
    /// the rest of the order's full sum, in which deleted items do not count.
    /// </summary>
    public class OrderServiceSplitTests
    {
        private static IOrderService CreateOrderService()
        {
            var type = typeof(IOrderService).Assembly.GetType("Brarovo.CashServer.Services.OrderService", true);
            return (IOrderService)System.Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { null, null, null }, null);
        }

        private static IProductOrderItemBuilder Item(IOrderPrices prices, decimal cost, bool deleted)
        {
            var item = Substitute.For<IProductOrderItemBuilder>();
            var deletionMethod = deleted ? Substitute.For<IOrderDeletionMethod>() : null;
            ((IRootOrderItem)item).DeletionMethod.Returns(deletionMethod);
            var entryPrices = Substitute.For<IOrderEntryPrices>();
            entryPrices.Cost.Returns(cost);
            prices[item].Returns(entryPrices);
            return item;
        }

        [Fact]
        public void SourceKeepsTheFullSumOfItemsNotDeletedLessTheChildPayment()
        {
            var prices = Substitute.For<IOrderPrices>();
            var order = Substitute.For<IBaseOrderBuilder>();
            var items = new IRootOrderItem[] { Item(prices, 300m, false), Item(prices, 700m, false), Item(prices, 200m, true) };
            ((IBaseOrder)order).Items.Returns(items);

            var (sourceDelta, childDelta) = CreateOrderService().GetSplitOrderItemsProportions(order, 250m, prices);

            Assert.Equal(750m, sourceDelta);
            Assert.Equal(250m, childDelta);
        }
    }
}
