using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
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

        private static string WriteChanges(string version, string actionName, OrderStatus status, Action<object, IBaseOrderBuilder> arrange = null)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions." + actionName, true), true);
            // Every stub (the order's, a combo's, an item's) names the entity of id Guid.Empty, as the
            // entity it stands for where the contract has one (some versions cast the stub to it).
            foreach (var stub in action.GetType().GetProperties().Where(p => p.PropertyType.Name.EndsWith("Stub")))
                stub.SetValue(action, Substitute.For(new[] { stub.PropertyType.Assembly.GetTypes().FirstOrDefault(t => t.Name + "Stub" == stub.PropertyType.Name && stub.PropertyType.IsAssignableFrom(t)) ?? stub.PropertyType }, new object[0]));
            var write = action.GetType().GetInterfaces().Single(i => i.Name == "IEditActionBase").GetMethod("WriteChanges");
            var parameters = write.GetParameters();
            var context = Activator.CreateInstance(parameters[0].ParameterType, Substitute.For<IUser>(), LicensableOperations.None);
            var cached = context.GetType().GetProperty("CachedEntities").GetValue(context);
            var orders = (IDictionary)cached.GetType().GetProperty("Orders").GetValue(cached);
            // The order stub's id is Guid.Empty, the id under which the session has the order cached.
            var builder = Substitute.For(new[] { orders.GetType().GetGenericArguments()[1] }, new object[0]);
            var builderType = orders.GetType().GetGenericArguments()[1];
            builderType.GetInterfaces().Prepend(builderType).Select(t => t.GetProperty("Status")).First(p => p != null).GetValue(builder).Returns(status);
            orders[Guid.Empty] = builder;
            ((IBaseOrderBuilder)builder).Combos.Returns(new List<IOrderComboBuilder> { Substitute.For<IOrderComboBuilder>() });
            arrange?.Invoke(action, (IBaseOrderBuilder)builder);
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

        [Fact]
        public void ResendingAnItemsNameLeavesItsWaiterOnAnOrderOutOfReach()
        {
            // Same name: the status and access checks are skipped, so nothing may be written.
            var item = Substitute.For<IProductOrderItemBuilder>();
            item.DishCustomName.Returns("Tea");
            Assert.Null(WriteChanges("V10", "SetProductItemCustomName", OrderStatus.CLOSED, (action, order) =>
            {
                action.GetType().GetProperty("CustomName").SetValue(action, "Tea");
                order.Items.Returns(new List<IRootOrderItemBuilder> { item });
            }));
            item.DidNotReceive().Waiter = Arg.Any<IUser>();
        }
    }
}
