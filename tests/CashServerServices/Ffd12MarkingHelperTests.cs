using System;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class Ffd12MarkingHelperTests
    {
        private static ChequeSale Sale(string markingCode, bool fractional, int? numerator, int? denominator) =>
            new ChequeSale("Milk", 100m, 1m, 0, null, null, null, 100m)
            {
                Ffd12 = new Ffd12ChequeSaleData(markingCode, null, fractional, numerator, denominator, 0)
            };

        [Fact]
        public void AProperFractionOfAMarkedPackPasses()
        {
            Ffd12MarkingHelper.Validate(Sale("010460", true, 1, 4));
            Ffd12MarkingHelper.Validate(Sale("010460", false, null, null));
        }

        [Fact]
        public void AWholePackAsAFractionOrNoMarkingCodeIsRejected()
        {
            Assert.Throws<ArgumentException>(() => Ffd12MarkingHelper.Validate(Sale("010460", true, 4, 4)));
            Assert.Throws<ArgumentException>(() => Ffd12MarkingHelper.Validate(Sale("", false, null, null)));
        }
    }
}
