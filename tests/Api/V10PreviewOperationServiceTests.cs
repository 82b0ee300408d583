using System;
using System.Linq;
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
    /// V10Preview1's and V10Preview2's operation service processing a prepay (internal, reached through
    /// its type), over fakes of the server services it calls.
    /// </summary>
    public class V10PreviewOperationServiceTests
    {
        static V10PreviewOperationServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData("V10Preview1")]
        [InlineData("V10Preview2")]
        public void APrepayIsProcessedForANewPaymentItemAndRefusedForAProcessedOne(string version)
        {
            var token = Substitute.For<ILockedObjectsToken>();
            var lockHolder = Substitute.For<ILockHolder>();
            lockHolder.IsSuccessLock.Returns(true);
            ServiceFactory.Instance.Locks.GetLock<ILockable>(token, false, Arg.Any<System.Collections.Generic.IReadOnlyCollection<ILockable>>()).Returns(lockHolder);
            var item = Substitute.For<IPaymentItem>();
            item.Type.PaymentGroup.Returns(Brarovo.Data.PaymentGroup.WRITEOFF);
            item.Type.Name.Returns("Write-off");
            var order = Substitute.For<IBaseOrderEntity>();
            ((IBaseOrder)order.CreateBuilder()).Payments.Returns(new[] { item });
            var type = typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".OperationServiceInternal", true);
            var service = FormatterServices.GetUninitializedObject(type);
            type.GetField("lockedObjectsToken", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, token);
            var method = type.GetMethod("ProcessPrepay", BindingFlags.Instance | BindingFlags.NonPublic);
            var arguments = new[] { null, order, Substitute.For(new[] { method.GetParameters()[2].ParameterType }, new object[0]), null, null };

            // A new item passes the status check and stops at the next one, its payment type.
            item.Status.Returns(Brarovo.Data.PaymentItemStatus.New);
            Assert.Contains("of type “Write-off”", Assert.Throws<TargetInvocationException>(() => method.Invoke(service, arguments)).InnerException.Message);

            item.Status.Returns(Brarovo.Data.PaymentItemStatus.Processed);
            Assert.Contains("in status Processed", Assert.Throws<TargetInvocationException>(() => method.Invoke(service, arguments)).InnerException.Message);
        }

        [Theory]
        [InlineData(Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Cooking, true)]
        [InlineData(Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Ready, false)]
        [InlineData(Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Packed, false)]
        public void V10Preview1MarksAKitchenOrderCookedOnlyWhenItIsNotAlreadyCookedOrFurther(
            Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus manualStatus, bool isSet)
        {
            var order = Substitute.For<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>();
            order.Id.Returns(Guid.NewGuid());
            order.ManualStatus.Returns(manualStatus);
            var method = typeof(IUser).Assembly.GetType("IxteMex.Api.V10Preview1.OperationServiceInternal", true)
                .GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(m => m.Name == "SetKitchenOrderProcessingStatus" && m.GetParameters()[0].ParameterType == typeof(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder));
            var cooked = Enum.Parse(Nullable.GetUnderlyingType(method.GetParameters()[1].ParameterType), "Cooked");

            method.Invoke(null, new[] { order, cooked });

            ServiceFactory.Instance.Kitchen.Received(isSet ? 1 : 0).SetOrderProcessingStatus(order.Id, Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus.Ready, null);
        }
    }
}
