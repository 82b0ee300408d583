using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class OrderModelComboCopyTests
    {
        static OrderModelComboCopyTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IMainThreadDispatcher)))
                container.RegisterInstance(Substitute.For<IMainThreadDispatcher>());
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IModelFactory)))
                container.RegisterInstance(Substitute.For<IModelFactory>());
        }

        private static IOrderItemProductModel Child(IOrderComboBuilder combo)
        {
            var child = Substitute.For<IOrderItemProductModel>();
            child.Id.Returns(Guid.NewGuid());
            combo.OrderRootItemsByGroups.Add(new ComboGroupIdAndName(Guid.NewGuid(), "group"), child.Id);
            return child;
        }

        private static IProductOrderItemBuilder Copy(Guid guestId)
        {
            var copy = Substitute.For<IProductOrderItemBuilder>();
            copy.Id.Returns(Guid.NewGuid());
            copy.GuestId.Returns(guestId);
            ((IRootOrderItem)copy).GuestId.Returns(guestId);
            return copy;
        }

        /// <summary>
        /// When the copy of a combo's second part is declined, no combo is made and the copy of
        /// its first part leaves the order again.
        /// </summary>
        [Fact]
        public void ADeclinedPartOfACopiedComboTakesTheCopiedPartsBeforeItOutOfTheOrder()
        {
            // The order model (internal) is reached through its type; only the collections and
            // the guest that the copy reads and fills are set up, as while the order updates.
            var type = typeof(IOrderModel).Assembly.GetType("IxteMex.Model.OrderModel", true);
            var order = (IOrderModel)FormatterServices.GetUninitializedObject(type);
            type.BaseType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(order, null);
            foreach (var name in new[] { "products", "productsWithCompounds", "productsWithCompoundsAndCombos", "productsForCourseView", "guests", "discountsInternal" })
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                field.SetValue(order, Activator.CreateInstance(field.FieldType));
            }
            var rootItems = (EntityObservableSet<IOrderItemRootModel>)type.GetField("productsWithCompounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(order);
            type.GetField("notDeletedProductsWithCompounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(order, ReadOnlyFilterCollection<IOrderItemRootModel>.Create(rootItems, i => true));
            type.GetProperty("IsUpdating").SetValue(order, true);
            var guest = Substitute.For<IOrderItemGuestModel>();
            guest.Id.Returns(Guid.NewGuid());
            ((IWithId<Guid>)guest).Id.Returns(guest.Id);
            ((EntityObservableSet<IOrderItemGuestModel>)type.GetField("guests", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(order)).Add(guest);
            var builder = Substitute.For<IBaseOrderBuilder>();
            type.GetProperty("Builder").SetValue(order, builder);

            var baseCombo = Substitute.For<IOrderComboBuilder>();
            baseCombo.OrderRootItemsByGroups.Returns(new Dictionary<ComboGroupIdAndName, Guid>());
            var combo = Substitute.For<IOrderItemComboModel>();
            combo.BaseOrderCombo.Returns(baseCombo);
            var children = new List<IOrderItemModel> { Child(baseCombo), Child(baseCombo) };
            combo.Children.Returns(children);
            var first = Copy(guest.Id);
            var second = Copy(guest.Id);
            ServiceFactory.Instance.Orders.GetCopyOfOrderItem(Arg.Any<IProductOrderItem>(), true).Returns(first, second);
            ModelFactoryBase.Instance.ActiveSession.CurrentUserPermissions.Returns(new ObservableCollectionEx<Permission>());
            var token = Substitute.For<ILockedObjectsToken>();
            token.CheckLock(Arg.Any<IReadOnlyCollection<ILockable>>()).Returns(true);

            Assert.Null(order.CreateItemCopy(combo, token, copy => copy == first));

            ServiceFactory.Instance.Orders.Received().RemoveItem(builder, first, false);
            Assert.Empty(rootItems);
        }
    }
}
