using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Splitting an order for a guest: the child order takes what the guest pays, the source keeps
    /// the rest of the order's full sum, in which deleted items do not count. Splitting a line
    /// shares a selective discount between the two lines by the lines' amounts. A returned line's
    /// event (OrderService.ItemSaleEvents.cs) takes the line's VAT charged on top off its unit price per unit.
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

        /// <summary>A line of 3 whose modifier (2 a unit) has a selective discount of 0.90: the copy of 1 takes a third of it.</summary>
        [Fact]
        public void SplittingALineSharesItsModifiersDiscountByTheLinesAmounts()
        {
            var service = (IOrderService)ServiceFakes.Create("Brarovo.CashServer.Services.OrderService");
            var modifierSourceId = Guid.NewGuid();
            var discount = Substitute.For<ISimpleDiscountItem>();
            discount.ApplicableEntryIds.Returns(new Dictionary<Guid, decimal> { { modifierSourceId, 0.90m } });
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Discounts.Items.Returns(new List<IDiscountItem> { discount });
            var modifier = Substitute.For<IChoiceBindingEntryBuilder>();
            modifier.Id.Returns(Guid.NewGuid());
            ((IChoiceBindingEntry)modifier).DeletionMethod.Returns((IOrderDeletionMethod)null);
            ((IChoiceBindingEntry)modifier).CopiedFromItemId.Returns(modifierSourceId);
            ((IDishOrderEntryBuilder)modifier).Amount.Returns(2m);
            ((IDishOrderEntry)modifier).Amount.Returns(2m);
            var copy = Substitute.For<IProductOrderItemBuilder>();
            ((IRootOrderItem)copy).DeletionMethod.Returns((IOrderDeletionMethod)null);
            ((IProductOrderItem)copy).ChoiceBindingEntries.Returns(new IChoiceBindingEntry[] { modifier });
            ((IDishOrderEntryBuilder)copy).Amount.Returns(1m);
            ((IDishOrderEntry)copy).Amount.Returns(1m);
            Dictionary<Guid, decimal> applied = null;
            ServiceFactory.Instance.Discounts.When(x => x.UpdateApplicableEntries(order, discount, Arg.Any<IEnumerable<KeyValuePair<Guid, decimal>>>()))
                .Do(c => applied = ((IEnumerable<KeyValuePair<Guid, decimal>>)c[2]).ToDictionary(x => x.Key, x => x.Value));

            service.CopySelectivelyAppliedDiscounts(order, copy, 3m);

            Assert.Equal(new Dictionary<Guid, decimal> { { modifierSourceId, 0.60m }, { modifier.Id, 0.30m } }, applied);
        }

        [Fact]
        public void AReturnedLineOfTwoTakesItsVatOffTheUnitPriceOncePerUnit()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            ServiceFactory.Instance.FrontEntities.GetSingleton<FrontCorporatedProperties>()
                .Returns((FrontCorporatedProperties)FormatterServices.GetUninitializedObject(typeof(FrontCorporatedProperties)));
            var dish = Substitute.For<IProduct>();
            dish.CookingPlaceType.Returns((ICookingPlaceType)null);
            // Two units at 11 with VAT on top: the line's VAT of 2 is 1 a unit, so the unit price is 10.
            var product = new ReturnProductData(dish, null, 11m, 2m, 2m, 22m, null, 2m, false, 0m, null, null);
            var build = typeof(IOrderService).Assembly.GetType("Brarovo.CashServer.Services.OrderService", true)
                .GetMethod("BuildReturnItemSaleEvent", BindingFlags.Static | BindingFlags.NonPublic);
            var args = build.GetParameters().Select(p => p.ParameterType == typeof(ReturnProductData) ? (object)product
                : p.ParameterType == typeof(bool) ? false
                : p.ParameterType == typeof(DateTime) ? DateTime.Now
                : p.ParameterType.IsInterface ? Substitute.For(new[] { p.ParameterType }, null) : null).ToArray();

            var saleEvent = (ItemSaleEvent)build.Invoke(null, args);

            Assert.Equal(10m, saleEvent.DishPrice);
        }
    }
}
