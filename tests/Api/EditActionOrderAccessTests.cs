using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Licensing;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The order edit actions of each API version (internal, reached through their types) as an edit
    /// session writes them: an action on an existing order is refused to a user with no access to that
    /// order (another waiter's, no permission granted), and, where the action is for an order of some
    /// status only, on an order in another status.
    /// </summary>
    public class EditActionOrderAccessTests
    {
        static EditActionOrderAccessTests()
        {
            // Permissions are asked of the users service through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        /// <summary>
        /// A stub of an existing entity (the order's, a combo's...) with id Guid.Empty, as the entity's
        /// interface (IOrder for IOrderStub), which some versions cast their stubs to.
        /// </summary>
        private static object Stub(Type type) =>
            Substitute.For(new[] { type.Assembly.GetTypes().FirstOrDefault(t => t.IsInterface && t.Name + "Stub" == type.Name && type.IsAssignableFrom(t)) ?? type }, new object[0]);

        private static string WriteChanges(string version, string actionName, OrderStatus status)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions." + actionName, true), true);
            foreach (var stub in action.GetType().GetProperties().Where(p => p.PropertyType.Name.EndsWith("Stub")))
                stub.SetValue(action, Stub(stub.PropertyType));
            // Lists and maps of values (manual conditions, dynamic discounts) are given empty.
            foreach (var values in action.GetType().GetProperties().Where(p => p.PropertyType.IsGenericType && new[] { typeof(List<>), typeof(IDictionary<,>) }.Contains(p.PropertyType.GetGenericTypeDefinition())))
                values.SetValue(action, Activator.CreateInstance(values.PropertyType.IsInterface ? typeof(Dictionary<,>).MakeGenericType(values.PropertyType.GetGenericArguments()) : values.PropertyType));
            var write = action.GetType().GetInterfaces().Single(i => i.Name == "IEditActionBase").GetMethod("WriteChanges");
            var parameters = write.GetParameters();
            var context = Activator.CreateInstance(parameters[0].ParameterType, Substitute.For<IUser>(), LicensableOperations.None);
            var cached = context.GetType().GetProperty("CachedEntities").GetValue(context);
            var orders = (IDictionary)cached.GetType().GetProperty("Orders").GetValue(cached);
            // The order stub's id is Guid.Empty, the id under which the session has the order cached.
            var builder = Substitute.For(new[] { orders.GetType().GetGenericArguments()[1] }, new object[0]);
            var builderType = orders.GetType().GetGenericArguments()[1];
            builderType.GetInterfaces().Prepend(builderType).Select(t => t.GetProperty("Status")).First(p => p != null).GetValue(builder).Returns(status);
            // The order holds a combo under the id of those stubs (Guid.Empty).
            ((IBaseOrderBuilder)builder).Combos.Returns(new List<IOrderComboBuilder> { Substitute.For<IOrderComboBuilder>() });
            orders[Guid.Empty] = builder;
            var args = parameters.Select(p => p.ParameterType.IsInterface
                ? Activator.CreateInstance(typeof(System.Collections.Generic.Dictionary<,>).MakeGenericType(p.ParameterType.GetGenericArguments()))
                : p.ParameterType == typeof(int) ? (object)0 : context).ToArray();
            try
            {
                write.Invoke(action, args);
                return null;
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.GetType().Name;
            }
        }

        [Theory]
        [InlineData("V5", "ChangeOrderBraratroCard5Coupon", OrderStatus.NEW)]
        [InlineData("V7", "ChangeOrderBraratroCard5Coupon", OrderStatus.NEW)]
        [InlineData("V5", "DeleteOrderCombo", OrderStatus.NEW)]
        [InlineData("V7", "DeleteOrderCombo", OrderStatus.NEW)]
        [InlineData("V8", "DeleteOrderCombo", OrderStatus.NEW)]
        [InlineData("V5", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V7", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V8", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V9", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V5", "ChangeOrderPricingTime", OrderStatus.CLOSED)]
        [InlineData("V9", "ChangeOrderPricingTime", OrderStatus.CLOSED)]
        [InlineData("V8", "SetOrderHasFixedBraratroCardDiscounts", OrderStatus.NEW)]
        [InlineData("V9", "SetOrderHasFixedBraratroCardDiscounts", OrderStatus.NEW)]
        [InlineData("V9", "ChangeOrderLoyaltyDynamicDiscounts", OrderStatus.NEW)]
        [InlineData("V9", "SetChequeAdditionalInfo", OrderStatus.CLOSED)]
        [InlineData("V10", "ChangeOrderPricingTime", OrderStatus.CLOSED)]
        [InlineData("V10", "ChangeOrderBraratroCard5Coupons", OrderStatus.NEW)]
        [InlineData("V10", "DeleteOrderCombo", OrderStatus.NEW)]
        [InlineData("V10", "SetOrderHasFixedBraratroCardDiscounts", OrderStatus.NEW)]
        [InlineData("V10", "SetChequeAdditionalInfo", OrderStatus.CLOSED)]
        [InlineData("V10", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V10Preview1", "ChangeOrderBraratroCard5Coupons", OrderStatus.NEW)]
        [InlineData("V10Preview1", "ChangeOrderPricingTime", OrderStatus.CLOSED)]
        [InlineData("V10Preview1", "SetOrderHasFixedBraratroCardDiscounts", OrderStatus.NEW)]
        [InlineData("V10Preview1", "SetChequeAdditionalInfo", OrderStatus.CLOSED)]
        [InlineData("V10Preview1", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        [InlineData("V10Preview2", "ChangeOrderLoyaltyDynamicDiscounts", OrderStatus.NEW)]
        [InlineData("V10Preview2", "ChangeOrderPricingTime", OrderStatus.CLOSED)]
        [InlineData("V10Preview2", "DeleteOrderCombo", OrderStatus.NEW)]
        [InlineData("V10Preview2", "SetChequeAdditionalInfo", OrderStatus.CLOSED)]
        [InlineData("V10Preview2", "SetOrderHasFixedBraratroCardDiscounts", OrderStatus.NEW)]
        [InlineData("V10Preview2", "ChangeOrderAppliedBraratroCard5ManualConditions", OrderStatus.NEW)]
        public void OrderEditIsRefusedWithoutAccessToTheOrderOrOutsideItsStatus(string version, string actionName, OrderStatus refusedStatus)
        {
            Assert.Equal("PermissionDeniedException", WriteChanges(version, actionName, OrderStatus.NEW));
            if (refusedStatus != OrderStatus.NEW)
                Assert.Equal("ConstraintViolationException", WriteChanges(version, actionName, refusedStatus));
        }

        private static object Create(string version, string actionName) =>
            Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions." + actionName, true), true);

        private static void Set(object action, string property, object value) => action.GetType().GetProperty(property).SetValue(action, value);

        /// <summary>Writes the action for the user, with the order cached under Guid.Empty and created by action 0.</summary>
        private static string Write(object action, IUser user, IBaseOrderBuilder order, Action<object> cache = null)
        {
            var write = action.GetType().GetInterfaces().Single(i => i.Name == "IEditActionBase").GetMethod("WriteChanges");
            var parameters = write.GetParameters();
            var context = Activator.CreateInstance(parameters[0].ParameterType, user, LicensableOperations.None);
            var cached = context.GetType().GetProperty("CachedEntities").GetValue(context);
            ((IDictionary)cached.GetType().GetProperty("Orders").GetValue(cached))[Guid.Empty] = order;
            cache?.Invoke(cached);
            var created = new Dictionary<int, object> { [0] = order };
            try
            {
                write.Invoke(action, new[] { context, created, Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(parameters[2].ParameterType.GetGenericArguments())), 0 });
                return null;
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.GetType().Name;
            }
        }

        [Fact]
        public void V4CommentOfAnItemOfAnotherOrderIsNotDeleted()
        {
            var action = Create("V4", "DeleteOrderItemComment");
            var stubs = action.GetType().GetProperty("Order").PropertyType.Assembly;
            var itemId = Guid.NewGuid();
            Set(action, "Order", Activator.CreateInstance(stubs.GetType("IxteMex.Api.V4.Editors.Stubs.NewOrderStub"), 0, 0));
            Set(action, "OrderItemProduct", Activator.CreateInstance(stubs.GetType("IxteMex.Api.V4.Editors.Stubs.ExistingOrderItemProductStub"), itemId, null, null));
            // The user's own order, which does not hold the item the session has cached from another order.
            var user = Substitute.For<IUser>();
            ServiceFactory.Instance.Users.Allowed(user, Arg.Any<PermissionsCheckMode>(), Arg.Any<Permission[]>()).Returns(true);
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Waiter.Returns(user);
            order.Items.Returns(new List<IRootOrderItemBuilder>());
            var item = Substitute.For<IProductOrderItemBuilder>();

            Assert.Equal("EntityUsingException", Write(action, user, order, cached => ((IDictionary)cached.GetType().GetProperty("OrderItemProducts").GetValue(cached))[itemId] = item));
        }

        [Theory]
        [InlineData("V7", "SetServiceItemCustomName")]
        [InlineData("V8", "SetServiceItemCustomName")]
        [InlineData("V9", "SetServiceItemCustomName")]
        [InlineData("V10", "SetProductItemCustomName")]
        [InlineData("V10", "SetServiceItemCustomName")]
        [InlineData("V10Preview1", "SetServiceItemCustomName")]
        [InlineData("V10Preview2", "SetServiceItemCustomName")]
        public void ItemNameSentUnchangedLeavesItsWaiter(string version, string actionName)
        {
            var action = Create(version, actionName);
            Set(action, "CustomName", "Tea");
            foreach (var stub in new[] { "Order", "OrderItem" })
                Set(action, stub, Stub(action.GetType().GetProperty(stub).PropertyType));
            // A closed order the user has no access to: the name passes its checks only because it is unchanged.
            var item = actionName == "SetServiceItemCustomName" ? Substitute.For<ITimePayServiceOrderItemBuilder>() : (IRootOrderItemBuilder)Substitute.For<IProductOrderItemBuilder>();
            ((IDishOrderEntryBuilder)item).DishCustomName.Returns("Tea");
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Status.Returns(OrderStatus.CLOSED);
            order.Items.Returns(new List<IRootOrderItemBuilder> { item });

            Assert.Null(Write(action, Substitute.For<IUser>(), order));
            item.DidNotReceiveWithAnyArgs().Waiter = null;
        }
    }
}
