using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's payment item creation for a payment type (internal, reached through its type): the item is made
    /// by the type's kind, a configurable type's through its base, and kinds V6's contract can't feed are refused.
    /// </summary>
    public class V6PaymentTypeExtensionsTests
    {
        static V6PaymentTypeExtensionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static readonly MethodInfo Create = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.Extensions.PaymentTypeExtensions", true)
            .GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == "CreatePaymentItem");

        static IPaymentItem CreatePaymentItem(IPaymentType paymentType, object additionalData = null)
        {
            try
            {
                return (IPaymentItem)Create.Invoke(null, new[] { paymentType, Guid.NewGuid(), additionalData, Substitute.For<IAuthData>() });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AConfigurableTypeMakesItsBaseTypesItemMarkedWithItself()
        {
            var cash = Substitute.For<ICashPaymentType>();
            var item = Substitute.For<ICashPaymentItem>();
            ServiceFactory.Instance.DataFactory.CreateCashPaymentItem(Arg.Any<Guid>(), cash, null).Returns(item);
            var configurable = Substitute.For<IConfigurablePaymentType>();
            configurable.BasePaymentType.Returns(cash);

            Assert.Same(item, CreatePaymentItem(configurable));
            item.Received().SetRealType(configurable);
        }

        [Fact]
        public void ACardTypeWithAPaymentSystemTakesTheWeldelixCardNumber()
        {
            var card = Substitute.For<INonCashPaymentType>();
            card.PaymentSystem.Returns(Substitute.For<IPaymentSystem>());
            var data = Activator.CreateInstance(Create.GetParameters()[2].ParameterType.Assembly.GetType("IxteMex.Api.Data.Payments.WeldelixPaymentItemAdditionalData", true));
            data.GetType().GetProperty("WeldelixCardNumber").SetValue(data, "4242");

            CreatePaymentItem(card, data);

            ServiceFactory.Instance.DataFactory.Received().CreateExternalNonCashPaymentItem(Arg.Any<Guid>(), card,
                Arg.Is<IExternalPaymentItemAdditionalData>(d => ((WeldelixPaymentItemAdditionalData)d).CardNumber == "4242"));
        }

        [Theory]
        [InlineData(typeof(IVoucherPaymentType))]
        [InlineData(typeof(IBraratroCard51PaymentType))]
        public void NonCashKindsWhoseItemsNeedDataV6CannotGiveAreRefused(Type kind)
        {
            Assert.Throws<NotSupportedException>(() => CreatePaymentItem((IPaymentType)Substitute.For(new[] { kind }, new object[0])));
        }
    }
}
