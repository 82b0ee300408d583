using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// A discount applied to an order: each included dish is discounted on its own cost, and a
    /// dish the discount gives nothing is left out of the applied sums.
    /// </summary>
    public class DiscountApplyTests
    {
        [Fact]
        public void EachDishIsDiscountedOnItsCostAndDishesWithoutDiscountAreLeftOut()
        {
            var order = Substitute.For<IBaseOrder>();
            var prices = Substitute.For<IOrderPrices>();
            var soup = Dish(prices, 200m);
            var tea = Dish(prices, 50m);
            var orderService = Substitute.For<IOrderService>();
            orderService.GetIncludedItems(order).Returns(new IRootOrderItem[] { soup, tea });
            var priceListService = Substitute.For<IPriceListService>();
            priceListService.CalculateOrGetFixedPriceInfos(order).Returns(prices);

            // Ten percent, but only on entries of 100 or more.
            var discount = Substitute.For<IDiscountItem>();
            discount.Calculate(Arg.Any<IDishOrderEntry>(), Arg.Any<IRootOrderItem>(), Arg.Any<DateTime>(), Arg.Any<DateTime>(), Arg.Any<decimal>(), Arg.Any<decimal>())
                .Returns(c => (decimal)c[4] >= 100m ? (decimal)c[4] / 10m : 0m);
            List<Pair<Guid, decimal>> applied = null;
            discount.Apply(Arg.Do<IEnumerable<Pair<Guid, decimal>>>(sums => applied = sums.ToList()));

            var type = typeof(IOrderService).Assembly.GetType("Brarovo.CashServer.DiscountSystem.DiscountService", true);
            var service = (IDiscountService)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { null, null, null, orderService, null, priceListService, null, null, null }, null);
            service.ApplyDiscount(order, discount);

            Assert.Equal(new[] { Tuples.Pair(soup.Id, 20m) }, applied);
        }

        private static IProductOrderItem Dish(IOrderPrices prices, decimal cost)
        {
            var item = Substitute.For<IProductOrderItem>();
            item.Id.Returns(Guid.NewGuid());
            ((IRootOrderItem)item).DeletionMethod.Returns((IOrderDeletionMethod)null);
            item.ChoiceBindingEntries.Returns(Array.Empty<IChoiceBindingEntry>());
            var entryPrices = Substitute.For<IOrderEntryPrices>();
            entryPrices.Cost.Returns(cost);
            prices[item].Returns(entryPrices);
            return item;
        }
    }
}
