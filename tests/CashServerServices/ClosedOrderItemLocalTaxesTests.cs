using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class ClosedOrderItemLocalTaxesTests
    {
        private static LocalTaxInfo Tax(decimal sum, decimal vatSum) => new LocalTaxInfo(null) { Sum = sum, VatSum = vatSum };

        [Fact]
        public void PastOrderTaxesSplitIntoIncludedAndExcludedSumsWithTheirVat()
        {
            var taxes = new ClosedOrderItemLocalTaxes(Tax(10m, 2m), Tax(5m, 1m), Tax(3m, 0m), null, null,
                true, false, true, false, false);

            Assert.Equal(15m, taxes.GetIncludedTaxesSum());
            Assert.Equal(6m, taxes.GetExcludedTaxesSum());
        }

        [Fact]
        public void NoTaxesGiveZero()
        {
            var taxes = new ClosedOrderItemLocalTaxes();

            Assert.Equal(0m, taxes.GetIncludedTaxesSum());
            Assert.Equal(0m, taxes.GetExcludedTaxesSum());
        }
    }
}
