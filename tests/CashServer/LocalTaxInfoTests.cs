using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Rounding a local tax sum moves the total; the per-unit sum moves with it only when both
    /// were equal (a single unit), so a rounding below one stays right for one unit.
    /// </summary>
    public class LocalTaxInfoTests
    {
        [Fact]
        public void RoundSumMovesTheSingleSumOnlyWhenItEqualsTheTotal()
        {
            var oneUnit = new LocalTaxInfo(new LocalTax(), 10m, 10m, 5m, 5m, null, null, null, null);
            oneUnit.RoundSum(0.01m);
            Assert.Equal(5.01m, oneUnit.Sum.Single);
            Assert.Equal(5.01m, oneUnit.Sum.Total);

            var twoUnits = new LocalTaxInfo(new LocalTax(), 10m, 10m, 5m, 10m, null, null, null, null);
            twoUnits.RoundSum(0.01m);
            Assert.Equal(5m, twoUnits.Sum.Single);
            Assert.Equal(10.01m, twoUnits.Sum.Total);
        }
    }
}
