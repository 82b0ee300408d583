using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class PaymentItemsComparerTests
    {
        // Every kind the payment item model gives.
        private static readonly PaymentKind[] GivenKinds =
        {
            PaymentKind.Automatic, PaymentKind.ExternalNonProcessed, PaymentKind.ExternalProcessed, PaymentKind.Payment,
            PaymentKind.Preliminary, PaymentKind.Prepay, PaymentKind.Donation, PaymentKind.Cash, PaymentKind.Card,
            PaymentKind.WriteOff
        };

        // The comparers are private classes of the internal payment models.
        private static IComparer<IPaymentItemBaseModel> Comparer(string model) =>
            (IComparer<IPaymentItemBaseModel>)Activator.CreateInstance(typeof(IPaymentItemModel).Assembly
                .GetType("IxteMex.Model.Payment." + model + "+PaymentItemsComparer", true), true);

        private static IPaymentItemModel Item(PaymentKind kind)
        {
            var item = Substitute.For<IPaymentItemModel>();
            item.Kind.Returns(kind);
            return item;
        }

        [Theory]
        [InlineData("PaymentScreenModel")]
        [InlineData("EditClosedOrderPaymentsModel")]
        public void EveryGivenKindIsRankedAndCardsComeBeforeCash(string model)
        {
            var items = GivenKinds.Select(Item).Cast<IPaymentItemBaseModel>().ToList();
            items.Sort(Comparer(model));

            Assert.Equal(PaymentKind.Card, ((IPaymentItemModel)items[0]).Kind);
            Assert.Equal(PaymentKind.Cash, ((IPaymentItemModel)items[1]).Kind);
        }
    }
}
