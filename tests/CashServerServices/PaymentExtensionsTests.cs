using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class PaymentExtensionsTests
    {
        private static IPaymentType PaymentType(PaymentGroup group, ExternalFiscalPaymentTypeGroup fiscalGroup)
        {
            var type = Substitute.For<IPaymentType>();
            type.PaymentGroup.Returns(group);
            type.GetExternalFiscalPaymentTypeGroup().Returns(fiscalGroup);
            return type;
        }

        [Fact]
        public void AnExternalFiscalGroupOverridesThePaymentGroup()
        {
            Assert.True(PaymentType(PaymentGroup.CASH, ExternalFiscalPaymentTypeGroup.Default).IsCash());
            Assert.False(PaymentType(PaymentGroup.CASH, ExternalFiscalPaymentTypeGroup.Card).IsCash());
            Assert.True(PaymentType(PaymentGroup.CASH, ExternalFiscalPaymentTypeGroup.Card).IsCard());
            Assert.False(PaymentType(PaymentGroup.CARD, ExternalFiscalPaymentTypeGroup.NonCash).IsCard());
        }

        [Fact]
        public void ARemovedPrepaymentStaysVisibleOnlyWhenItsRemovalOnStornoFailed()
        {
            var item = Substitute.For<IPaymentItem>();
            item.Status.Returns(PaymentItemStatus.RemovedWithoutPrinting);
            Assert.False(item.IsVisibleInPrepayments());

            item.FailedToRemovePrepayOnStorno.Returns(true);
            Assert.True(item.IsVisibleInPrepayments());
        }
    }
}
