using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's edit actions (internal, reached through their types): the argument checks they run
    /// before writing a change, over fakes of the server services they call (and, where V10Preview1
    /// has the same action, the preview's).
    /// </summary>
    public class V10EditActionsTests
    {
        static V10EditActionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData(null, null, false)]
        [InlineData("Demo Restaurant", null, false)]
        [InlineData(null, "7701", true)]
        public void AClientsOrganizationDetailsNeedANameUnlessTheyAreCleared(string name, string code, bool refused)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api.V10.Editors.Actions.ChangeClientOrganizationDetailsInfo", true), true);
            var client = action.GetType().GetProperty("Client");
            client.SetValue(action, Substitute.For(new[] { client.PropertyType }, new object[0]));
            action.GetType().GetProperty("Name").SetValue(action, name);
            action.GetType().GetProperty("Code").SetValue(action, code);
            var preCheck = action.GetType().GetInterface("IEditActionBase").GetMethod("PreCheckArguments");

            var e = Record.Exception(() => preCheck.Invoke(action, new object[] { null }));

            Assert.Equal(refused, e?.InnerException?.GetType().Name == "ConstraintViolationException");
            Assert.Equal(refused, e != null);
        }

        [Theory]
        [InlineData("V10", false, false)]
        [InlineData("V10", true, true)]
        [InlineData("V10Preview1", false, false)]
        [InlineData("V10Preview1", true, true)]
        [InlineData("V10Preview2", false, false)]
        [InlineData("V10Preview2", true, true)]
        public void APrintedCombosAmountCanBeDecreasedUntilItIsServed(string version, bool served, bool refused)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions.DecreasePrintedComboAmount", true), true);
            var check = action.GetType().GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var itemId = Guid.NewGuid();
            var item = Substitute.For<ICookingOrderItemBuilder>();
            item.Id.Returns(itemId);
            ((IRootOrderItem)item).PrintTime.Returns(DateTime.Now);
            ((ICookingOrderItem)item).ServeTime.Returns(served ? DateTime.Now : (DateTime?)null);
            ((IRootOrderItem)item).DeletionMethod.Returns((IOrderDeletionMethod)null);
            var combo = Substitute.For<IOrderComboBuilder>();
            combo.Id.Returns(Guid.NewGuid());
            ((IOrderCombo)combo).OrderRootItemsByGroups.Returns(new Dictionary<ComboGroupIdAndName, Guid> { { new ComboGroupIdAndName(Guid.NewGuid(), "Drink"), itemId } });
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Status.Returns(OrderStatus.NEW);
            order.Items.Returns(new List<IRootOrderItemBuilder> { item });
            order.Combos.Returns(new List<IOrderComboBuilder> { combo });
            var user = Substitute.For<IUser>();
            ServiceFactory.Instance.Users.Allowed(user, Arg.Any<PermissionsCheckMode>(), Arg.Any<Permission[]>()).Returns(true);
            var context = Activator.CreateInstance(check.GetParameters().Last().ParameterType, user,
                Enum.Parse(typeof(IUser).Assembly.GetType("IxteMex.Api.Licensing.LicensableOperations", true), "All"));

            var e = Record.Exception(() => check.Invoke(action, new object[] { 1, null, combo, order, context }));

            Assert.Equal(refused, e?.InnerException?.GetType().Name == "ConstraintViolationException");
            Assert.Equal(refused, e != null);
        }
    }
}
