using System;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's OperationService adding a donation to an order and processing an external prepay (internal, reached through its type), over fakes
    /// of the server services it calls.
    /// </summary>
    public class V6OperationServiceTests
    {
        static V6OperationServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static IServiceFactory Services => ServiceFactory.Instance;

        readonly ILockedObjectsToken token = Substitute.For<ILockedObjectsToken>();
        readonly IBaseOrderEntity order = Substitute.For<IBaseOrderEntity>();
        readonly IDonationType donationType = Substitute.For<IDonationType>();
        readonly ICashPaymentType paymentType = Substitute.For<ICashPaymentType>();
        readonly ICashPaymentItem paymentItem = Substitute.For<ICashPaymentItem>();
        readonly ICashRegister cashRegister = Substitute.For<ICashRegister>();
        readonly ILockHolder lockHolder = Substitute.For<ILockHolder>();

        public V6OperationServiceTests()
        {
            order.Status.Returns(OrderStatus.BILL);
            lockHolder.IsSuccessLock.Returns(true);
            Services.Locks.GetLock<ILockable>(token, false, Arg.Any<System.Collections.Generic.IReadOnlyCollection<ILockable>>()).Returns(lockHolder);
            donationType.TryGetAccountFor(paymentType, true).Returns(Substitute.For<IAccount>());
            Services.LocalDevices.DefaultCashRegister.Returns(cashRegister);
            Services.CafeSessions.IsCafeSessionOpen(cashRegister).Returns(true);
            Services.DataFactory.CreateCashPaymentItem(Arg.Any<Guid>(), paymentType, null).Returns(paymentItem);
        }

        // The plug-in host the constructor takes is internal to the library and can't be faked here; the
        // service is built with only the lock token AddDonation reads.
        IPaymentItem AddDonation(decimal sum)
        {
            var type = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.OperationService", true);
            var service = FormatterServices.GetUninitializedObject(type);
            type.GetField("lockedObjectsToken", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, token);
            var method = type.GetMethod("AddDonation", BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                return (IPaymentItem)method.Invoke(service, new object[] { Substitute.For<IUser>(), order, donationType, paymentType, null, true, sum });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void ADonationIsAddedToTheOrderAsAProcessedPaymentOfItsSum()
        {
            var item = AddDonation(12.5m);

            Assert.Same(paymentItem, item);
            Assert.Equal(12.5m, item.Sum);
            Assert.True(item.IsProcessedExternally);
            Services.Orders.Received().AddDonation(Arg.Any<IBaseOrderBuilder>(), Arg.Any<ICafeSession>(), paymentItem, Arg.Any<IUser>(), lockHolder.LockedObjects, Arg.Any<Action<string>>());
        }

        [Theory]
        [InlineData("Locked", "EntityAlreadyInUseException", "already in use")]
        [InlineData("Closed", "ConstraintViolationException", "status")]
        [InlineData("NegativeSum", "ConstraintViolationException", "nonnegative")]
        [InlineData("NoAccount", "ConstraintViolationException", "has no account")]
        [InlineData("NoCashRegister", "ConstraintViolationException", "not configured")]
        [InlineData("CafeSessionClosed", "ConstraintViolationException", "is closed")]
        [InlineData("CashRegisterBusy", "CafeSessionException", "blocking")]
        public void ADonationIsRefusedUnlessTheOrderIsOpenAndTheCashRegisterReady(string fault, string refusal, string reason)
        {
            lockHolder.IsSuccessLock.Returns(fault != "Locked");
            order.Status.Returns(fault == "Closed" ? OrderStatus.CLOSED : OrderStatus.NEW);
            if (fault == "NoAccount")
                donationType.TryGetAccountFor(paymentType, true).Returns((IAccount)null);
            if (fault == "NoCashRegister")
                Services.LocalDevices.DefaultCashRegister.Returns((ICashRegister)null);
            Services.CafeSessions.IsCafeSessionOpen(cashRegister).Returns(fault != "CafeSessionClosed");
            Services.CafeSessions.TryUseCafeSession(cashRegister).Returns(fault == "CashRegisterBusy" ? null : Substitute.For<IDisposable>());

            var e = Record.Exception(() => AddDonation(fault == "NegativeSum" ? -1m : 1m));

            Assert.Equal(refusal, e?.GetType().Name);
            Assert.Contains(reason, e.Message);
        }

        [Fact]
        public void AnExternalPrepayIsProcessedForANewPaymentItemAndRefusedForAProcessedOne()
        {
            Services.Locks.GetLock<ILockable>(Arg.Any<ILockedObjectsToken>(), false, Arg.Any<System.Collections.Generic.IReadOnlyCollection<ILockable>>()).Returns(lockHolder);
            var item = Substitute.For<IPaymentItem>();
            ((IBaseOrder)order.CreateBuilder()).Payments.Returns(new[] { item });
            var type = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.OperationService", true);
            var method = type.GetMethod("ProcessExternalPrepay", BindingFlags.Instance | BindingFlags.NonPublic);
            var service = FormatterServices.GetUninitializedObject(type);
            var arguments = new[] { Substitute.For<IUser>(), order, Substitute.For(new[] { method.GetParameters()[2].ParameterType }, new object[0]) };

            // A new item passes the status check and stops at the next one: it is not external.
            item.Status.Returns(Brarovo.Data.PaymentItemStatus.New);
            Assert.Contains("not external", Assert.Throws<TargetInvocationException>(() => method.Invoke(service, arguments)).InnerException.Message);

            item.Status.Returns(Brarovo.Data.PaymentItemStatus.Processed);
            Assert.Contains("in status Processed", Assert.Throws<TargetInvocationException>(() => method.Invoke(service, arguments)).InnerException.Message);
        }
    }
}
