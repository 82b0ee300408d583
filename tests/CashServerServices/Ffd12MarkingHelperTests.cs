using System;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// A marked item sold by the register needs its marking code, and a fraction of a marked pack
    /// must be a proper part of it.
    /// </summary>
    public class Ffd12MarkingHelperTests
    {
        private static ChequeSale Sale(string markingCode, bool fractional, int? numerator, int? denominator) =>
            new ChequeSale("Milk", 100m, 1m, 0, null, null, null, 100m)
            {
                Ffd12 = new Ffd12ChequeSaleData(markingCode, null, fractional, numerator, denominator, 0)
            };

        [Fact]
        public void OnlyAProperFractionOfAMarkedPackIsSold()
        {
            Ffd12MarkingHelper.Validate(Sale("010460", true, 3, 4));
            Assert.Throws<ArgumentException>(() => Ffd12MarkingHelper.Validate(Sale("010460", true, 4, 4)));
            Assert.Throws<ArgumentException>(() => Ffd12MarkingHelper.Validate(Sale("", false, null, null)));
        }
    }
}
