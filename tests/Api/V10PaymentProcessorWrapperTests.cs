using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's wrapper of a plug-in's payment processor (internal, reached through its type): the host's
    /// interactive payment reaches the plug-in's interactive Pay, with a view manager to show its UI.
    /// </summary>
    public class V10PaymentProcessorWrapperTests
    {
        static V10PaymentProcessorWrapperTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void PayGivesThePluginAViewManager()
        {
            var library = typeof(IUser).Assembly;
            var wrapperType = library.GetType("IxteMex.Api.V10.Payment.PaymentProcessorWrapper", true);
            var constructor = wrapperType.GetConstructors().Single();
            var processor = Substitute.For(new[] { constructor.GetParameters()[0].ParameterType }, new object[0]);
            var hostType = typeof(ServiceProviderFactory).GetNestedType("InnerPluginHost", BindingFlags.NonPublic);
            var plugin = Activator.CreateInstance(hostType, "TestPlugin", "1.0", Enum.Parse(library.GetType("IxteMex.Api.Licensing.LicensableOperations", true), "All"));
            var wrapper = constructor.Invoke(new[] { processor, plugin, false, Activator.CreateInstance(constructor.GetParameters()[3].ParameterType) });
            var pay = wrapperType.GetMethod("Pay");
            var paymentItem = Substitute.For<IExternalPaymentItem>();
            paymentItem.Id.Returns(Guid.NewGuid());
            paymentItem.Status.Returns(PaymentItemStatus.New);
            var cash = Substitute.For<ICashPaymentType>();
            cash.Id.Returns(Guid.NewGuid());
            cash.Discount.Returns((ICardDiscountType)null);
            paymentItem.Type.Returns(cash);
            paymentItem.DonationInfo.Returns((IDonationInfo)null);
            var register = paymentItem.CashRegister;
            ServiceFactory.Instance.CashRegister.TryGetPointOfSaleByCashRegister(register).Returns((IPointOfSale)null);

            pay.Invoke(wrapper, new object[] { 10m, null, Guid.NewGuid(), null, null, Substitute.For<ICashRegister>(), new Action<string>(_ => { }), paymentItem,
                Activator.CreateInstance(pay.GetParameters()[8].ParameterType), LockedObjectsTokenExtensions.Empty });

            var call = processor.ReceivedCalls().Single();
            Assert.Equal("Pay", call.GetMethodInfo().Name);
            Assert.NotNull(call.GetArguments()[Array.FindIndex(call.GetMethodInfo().GetParameters(), p => p.Name == "viewManager")]);
        }
    }
}
