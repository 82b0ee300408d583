using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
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
    /// increasing or decreasing them together.
    /// </summary>
    public class OrderEditMultipleSelectionTests
    {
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
    }
}
