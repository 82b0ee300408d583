using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class DeliveryEditControllerTests
    {
        // A delivery being cancelled is checked against the validity taken before its save, once
        // that is computed, not against the model (which is not read then).
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void ACancelledDeliveryIsCheckedAgainstItsCachedValidity(bool cachedValid, bool throws)
        {
            var type = typeof(IDeliveryEditController).Assembly.GetType("IxteMex.Controllers.DeliveryEditController");
            var controller = FormatterServices.GetUninitializedObject(type);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            type.GetField("cacheIsValidDeliveryDataInput", flags).SetValue(controller, (true, cachedValid));

            var check = type.GetMethod("CheckIsValidInput", flags);
            var error = Record.Exception(() => check.Invoke(controller, new object[] { true }));

            Assert.Equal(throws, error?.InnerException is System.InvalidOperationException);
            if (!throws) Assert.Null(error);
        }

        // Printed items deleted before their copies are made for a later delivery time leave the
        // order's combos in place, for the copies to take the deleted items' slots.
        [Fact]
        public void DeletingPrintedItemsBeforeRecreatingThemKeepsTheCombos()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IPrintManager)))
                container.RegisterInstance(Substitute.For<IPrintManager>());
            var order = Substitute.For<IDeliveryOrderBuilder>();
            order.Combos.Returns(new List<IOrderComboBuilder> { Substitute.For<IOrderComboBuilder>() });

            var type = typeof(IDeliveryEditController).Assembly.GetType("IxteMex.Controllers.DeliveryEditController");
            var controller = FormatterServices.GetUninitializedObject(type);
            var deleted = type.GetMethod("TryDeletePrintedItemsBeforeRecreating", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(controller, new object[] { order, new List<ICookingOrderItemBuilder>(), Substitute.For<IDeletionInfo>(),
                    Substitute.For<IAuthData>(), LockedObjectsTokenExtensions.Empty });

            Assert.True((bool)deleted);
            ServiceFactory.Instance.Combo.DidNotReceive().RemoveCombo(order, Arg.Any<IOrderComboBuilder>());
        }
    }
}
