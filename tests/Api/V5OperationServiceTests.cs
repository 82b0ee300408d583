using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;
using NSubstitute;
using NSubstitute.ExceptionExtensions;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V5's OperationService paying an order through the main cash register (internal, reached through its
    /// type), over fakes of the server services it calls.
    /// </summary>
    public class V5OperationServiceTests
    {
        static V5OperationServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static IServiceFactory Services => ServiceFactory.Instance;

        readonly IUser user = Substitute.For<IUser>();
        readonly ILockHolder lockHolder = Substitute.For<ILockHolder>();

        public V5OperationServiceTests()
        {
            user.Id.Returns(Guid.NewGuid());
            lockHolder.IsSuccessLock.Returns(true);
        }

        T NewOrder<T>() where T : class, IBaseOrderEntity
        {
            var order = Substitute.For<T>();
            order.Id.Returns(Guid.NewGuid());
            Services.Locks.GetLock<ILockable>(Arg.Any<ILockedObjectsToken>(), false, Arg.Is<IReadOnlyCollection<ILockable>>(c => c.Contains(order))).Returns(lockHolder);
            return order;
        }

        void PayOrder(IBaseOrderEntity order)
        {
            var assembly = typeof(IUser).Assembly;
            var type = assembly.GetType("IxteMex.Api.V5.OperationService", true);
            var service = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public, null, new object[] { "plug-in",
                Enum.ToObject(assembly.GetType("IxteMex.Api.Licensing.LicensableOperations", true), 0),
                Enum.ToObject(assembly.GetType("IxteMex.Api.ExtensionPoints", true), 0), Substitute.For<ILockedObjectsToken>() }, null);
            try
            {
                type.GetMethod("PayOrder", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { user, order });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AnOrderIsPaidOnTheMainCashRegisterForTheUser()
        {
            var order = NewOrder<IBaseOrderEntity>();

            PayOrder(order);

            Services.MainCashOrderPayment.Received().PayOrderAndPayOutOnUser(order.Id, user.Id, Guid.Empty, 0m,
                Arg.Any<bool>(), null, Arg.Any<CallerDeterminator>(), true);
        }

        [Theory]
        [InlineData("Delivery", "PaymentActionFailedException")]
        [InlineData("Locked", "EntityAlreadyInUseException")]
        [InlineData("NoConnection", "PaymentActionFailedException")]
        public void APaymentIsRefusedForADeliveryALockedOrderOrAnUnreachableMainCashRegister(string fault, string refusal)
        {
            var order = fault == "Delivery" ? NewOrder<IDeliveryOrderEntity>() : NewOrder<IBaseOrderEntity>();
            lockHolder.IsSuccessLock.Returns(fault != "Locked");
            Services.MainCashOrderPayment.When(s => s.PayOrderAndPayOutOnUser(order.Id, Arg.Any<Guid>(), Arg.Any<Guid>(), Arg.Any<decimal>(),
                Arg.Any<bool>(), Arg.Any<ChequeAdditionalInfo>(), Arg.Any<CallerDeterminator>(), Arg.Any<bool>())).Throw(new FrontConnectionException());

            Assert.Equal(refusal, Record.Exception(() => PayOrder(order))?.GetType().Name);
            if (fault != "NoConnection")
                Services.MainCashOrderPayment.DidNotReceive().PayOrderAndPayOutOnUser(order.Id, Arg.Any<Guid>(), Arg.Any<Guid>(), Arg.Any<decimal>(),
                    Arg.Any<bool>(), Arg.Any<ChequeAdditionalInfo>(), Arg.Any<CallerDeterminator>(), Arg.Any<bool>());
        }
    }
}
