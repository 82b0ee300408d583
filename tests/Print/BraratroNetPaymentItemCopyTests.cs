using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Xunit;

namespace Brarovo.Tests.Print
{
    public class BraratroNetPaymentItemCopyTests
    {
        [Fact]
        public void ACopyKeepsTheDiscountAndIsRegisteredSoTheSameSourceResolvesToIt()
        {
            var context = new CopyContext();
            var source = new Source { Sum = 150m, DiscountSum = 12.5m, Comment = "net" };

            var copy = Assert.IsAssignableFrom<IBraratroNetPaymentItem>(PaymentItem.Convert(context, source));

            Assert.Equal(12.5m, copy.DiscountSum);
            Assert.Equal(150m, copy.Sum);
            Assert.Equal("net", copy.Comment);
            Assert.Same(copy, PaymentItem.Convert(context, source));
            Assert.NotSame(copy, PaymentItem.Convert(new CopyContext(), source));
            Assert.Null(PaymentItem.Convert(context, null));
        }

        private sealed class Source : IBraratroNetPaymentItem
        {
            public decimal DiscountSum { get; set; }
            public decimal Sum { get; set; }
            public IPaymentType Type { get; set; }
            public IDonationType DonationType { get; set; }
            public bool IsPrepay { get; set; }
            public bool IsProcessedAsDiscount { get; set; }
            public bool IsPreliminary { get; set; }
            public bool IsProcessedExternally { get; set; }
            public PaymentItemStatus Status { get; set; }
            public bool FailedToRemovePrepayOnStorno { get; set; }
            public string Comment { get; set; }
            public IUser CreditCounteragent { get; set; }
            public ICurrencyInfo CurrencyInfo { get; set; }
            public Guid? GuestId { get; set; }
        }
    }
}
