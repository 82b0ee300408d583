using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    /// <summary>
    /// The order screen's state for several selected lines (internal, reached through its type):
    /// increasing or decreasing them together, and adding a product into a line it matches.
    /// </summary>
    public class OrderEditMultipleSelectionTests
    {
        static OrderEditMultipleSelectionTests()
        {
            // Adding a product reaches the settings, the price lists and the current user through
            // the process-wide factories.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IModelFactory)))
                container.RegisterInstance(Substitute.For<IModelFactory>());
        }

        private static IOrderItemModel Item(string kind, OrderProductState state)
        {
            IOrderItemModel item;
            switch (kind)
            {
                case "product":
                    var product = Substitute.For<IOrderItemProductModel>();
                    product.State.Returns(state);
                    item = product;
                    break;
                case "compound":
                    var compound = Substitute.For<IOrderItemCompoundModel>();
                    compound.State.Returns(state);
                    item = compound;
                    break;
                default:
                    var combo = Substitute.For<IOrderItemComboModel>();
                    combo.State.Returns(state);
                    item = combo;
                    break;
            }
            item.InMultipleSelection.Returns(true);
            item.CanRemoveOne.Returns(true);
            item.CanAddOne.Returns(true);
            return item;
        }

        // A later selected line that is not printed yet needs the permission to delete not-printed
        // items even when the first selected line of its kind is printed; a refusal changes nothing.
        [Theory]
        [InlineData("product")]
        [InlineData("compound")]
        [InlineData("combo")]
        public void DecreasingASelectionWithANotPrintedLineAsksThePermission(string kind)
        {
            var messageBox = Substitute.For<IMessageBox>();
            var viewManager = Substitute.For<IViewManager>();
            viewManager.MessageBox.Returns(messageBox);
            var container = UnityHelper.GetFactoryContainer();
            container.RegisterInstance(viewManager);
            if (!container.IsRegistered(typeof(IControllerFactory)))
                container.RegisterInstance(Substitute.For<IControllerFactory>());
            messageBox.ShowCheckPermission(Permission.CAN_DELETE_NOT_PRINTED_ITEMS).Returns((IAuthData)null);
            var items = new List<IOrderItemModel> { Item(kind, OrderProductState.PrintedNotCooking), Item(kind, OrderProductState.Added) };
            var order = Substitute.For<IOrderModel>();
            ((IEnumerable)order.ProductsWithCompoundsAndCombos).GetEnumerator().Returns(_ => items.GetEnumerator());
            var type = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.OrderEditController", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            type.GetField("order", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, order);
            type.GetField("lastDecreasedItems", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, new HashSet<IOrderItemModel>());
            var state = Activator.CreateInstance(type.GetNestedType("StateSelectionModeMultiple", BindingFlags.NonPublic), controller);

            state.GetType().GetMethod("OrderItemMinus").Invoke(state, new object[] { LockedObjectsTokenExtensions.Empty });

            messageBox.Received(1).ShowCheckPermission(Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            order.DidNotReceive().InBatchUpdate(Arg.Any<ILockedObjectsToken>());
        }

        // A selection is not increased when any of its lines is printed, not only its first one.
        [Theory]
        [InlineData("product")]
        [InlineData("compound")]
        [InlineData("combo")]
        public void IncreasingASelectionWithAPrintedLineIsRefused(string kind)
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IControllerFactory)))
                container.RegisterInstance(Substitute.For<IControllerFactory>());
            var items = new List<IOrderItemModel> { Item(kind, OrderProductState.Added), Item(kind, OrderProductState.PrintedNotCooking) };
            var order = Substitute.For<IOrderModel>();
            ((IEnumerable)order.ProductsWithCompoundsAndCombos).GetEnumerator().Returns(_ => items.GetEnumerator());
            var type = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.OrderEditController", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            type.GetField("order", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, order);
            var state = Activator.CreateInstance(type.GetNestedType("StateSelectionModeMultiple", BindingFlags.NonPublic), controller);

            var e = Assert.Throws<TargetInvocationException>(() => state.GetType().GetMethod("OrderItemPlus").Invoke(state, new object[] { LockedObjectsTokenExtensions.Empty }));

            Assert.Equal("Can't increase quantity of printed products", e.InnerException.Message);
            order.DidNotReceive().InBatchUpdate(Arg.Any<ILockedObjectsToken>());
        }

        // Codes scanned for a line with several marks are attached only when the merge goes
        // through: a client payment limit that refuses the added unit leaves the line's codes alone.
        [Fact]
        public void AMergeRefusedByThePaymentLimitAttachesNoScannedCodes()
        {
            var product = Product();
            product.OuterEconomicActivityNomenclatureCode.IsMarked.Returns(true);
            var line = Line(product, true);
            var operations = Substitute.For<IOrderOperationsController>();
            operations.GetCommodityMarkForDish(default, default, default).ReturnsForAnyArgs((CommodityMarkState.Scanned, null, new List<string> { "0104600439931256" }));
            ServiceFactory.Instance.License.IsMultiQtyMarksActive.Returns(true);

            var added = TryAddProduct(product, operations, true, line);
            ServiceFactory.Instance.License.IsMultiQtyMarksActive.Returns(false);

            Assert.False(added);
            line.ProductOrderItem.DidNotReceiveWithAnyArgs().Codes = default;
        }

        // Under an auto-print delay the added unit goes to the waiting line it matches, not to the
        // first waiting line of the dish, here another guest's.
        [Fact]
        public void AnAutoPrintDelayMergeSkipsAnotherGuestsWaitingLine()
        {
            var product = Product();
            product.PrintOnAdd.Returns(true);
            var other = Line(product, false);
            var line = Line(product, true);
            ServiceFactory.Instance.Config.CafeSetup.Instance.AutoServicePrintDelay.Returns(TimeSpan.FromMinutes(1));

            var added = TryAddProduct(product, Substitute.For<IOrderOperationsController>(), false, other, line);
            ServiceFactory.Instance.Config.CafeSetup.Instance.AutoServicePrintDelay.Returns(TimeSpan.Zero);

            Assert.True(added);
            line.Received().ChangeAmount(2m);
            other.DidNotReceiveWithAnyArgs().ChangeAmount(default);
        }

        private static IProduct Product()
        {
            var product = Substitute.For<IProduct>();
            product.ModifierSchema.Returns((IModifierSchema)null);
            product.Scale.Returns((IProductScale)null);
            return product;
        }

        // A line of one unit, not printed, its auto-print delay started; a further unit of the
        // product may join it when it belongs to the current guest.
        private static IOrderItemProductModel Line(IProduct product, bool currentGuest)
        {
            var item = Substitute.For<IOrderItemProductModel>();
            item.Dish.Returns(product);
            item.State.Returns(OrderProductState.Added);
            item.Amount.Returns(1m);
            item.PriceWithChildren.Returns(100m);
            item.GetSalePriceIgnoringPredefinedPrice().Returns(100m);
            item.ProductSize.Returns((IProductSize)null);
            item.Mix.Returns((IOrderItemMixModel)null);
            item.Comment.Returns((IOrderItemCommentModelBase)null);
            item.Combo = null;
            item.BaseOrderEntry.DishCustomName.Returns((string)null);
            ((IDishOrderEntry)item.ProductOrderItem).Dish.Returns(product);
            item.CookingItem.AutoServicePrintDelayStart.Returns(DateTime.Now);
            item.Guest.IsCurrentGuest.Returns(currentGuest);
            var products = item.Guest.Products;
            ((IEnumerable<IOrderItemWithChildrenModelBase>)products).GetEnumerator().Returns(_ => new List<IOrderItemWithChildrenModelBase> { item }.GetEnumerator());
            return item;
        }

        // Adds one unit of the product to an order of the given lines, through the state's
        // TryAddProduct; a limited order's client payment limit is 0 and is not waived.
        private static bool TryAddProduct(IProduct product, IOrderOperationsController operations, bool limited, params IOrderItemProductModel[] lines)
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IControllerFactory)))
                container.RegisterInstance(Substitute.For<IControllerFactory>());
            var viewManager = Substitute.For<IViewManager>();
            viewManager.MessageBox.ShowCheckPermission(Permission.EXCEED_CHECK_LIMIT, true, false, null).Returns((IAuthData)null);
            container.RegisterInstance(viewManager);
            ServiceFactory.Instance.Config.CashServerConfig.JoinDuplicateRowsInOrder.Returns(true);
            ServiceFactory.Instance.PriceList.GetSelectedForOrderPriceListDocument(default, default, default, default).ReturnsForAnyArgs((IPriceListDocument)null);
            var order = Substitute.For<IOrderModel>();
            order.IsEditable.Returns(true);
            ((IEnumerable<IOrderItemWithChildrenModelBase>)order.NotDeletedProducts).GetEnumerator().Returns(_ => new List<IOrderItemWithChildrenModelBase>(lines).GetEnumerator());
            var builder = Substitute.For<IBaseOrderBuilder, ICommonOrder>();
            ((ICommonOrder)builder).ClientPaymentsLimit.Returns(0m);
            order.Builder.Returns(builder);
            operations.CheckProductCookingPlace(product, Arg.Any<IRestaurantSection>()).Returns(true);
            container.Resolve<IControllerFactory>().GetOrderOperations(Arg.Any<IBarcodeProductSearchController>()).Returns(operations);
            var type = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.OrderEditController", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            type.GetField("order", flags).SetValue(controller, order);
            type.GetField("checkLimitExceedingPermission", flags).SetValue(controller, limited);
            type.GetField("<OrderOperationsController>k__BackingField", flags).SetValue(controller, operations);
            var state = Activator.CreateInstance(type.GetNestedType("StateSelectionModeMultiple", BindingFlags.NonPublic), controller);
            return (bool)state.GetType().GetMethod("TryAddProduct", flags)
                .Invoke(state, new object[] { product, null, 1m, false, null, LockedObjectsTokenExtensions.Empty, null, null, false, false, null });
        }
    }
}
