using Brarovo.CashServer.Comparers;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Weighed lines of one product and unit go together on a cheque although their printed names
    /// and prices differ; a line with a comment of its own keeps its own line.
    /// </summary>
    public class ChequeSaleGroupingComparerTests
    {
        private static ChequeSale Weighed(decimal realAmount, decimal cost, string comment = null) =>
            new ChequeSale($"Cheese {realAmount} kg", cost, 1, 1, 0, 0, 0, cost)
            {
                NameInfo = new ChequeSaleNameInfo("Cheese", realAmount, "kg"),
                Comment = comment
            };

        [Fact]
        public void WeighedLinesOfOneProductGoTogetherUnlessTheirCommentsDiffer()
        {
            var comparer = ChequeSaleGroupingComparer.Instance;

            Assert.True(comparer.Equals(Weighed(0.3m, 6m), Weighed(0.2m, 4m)));
            Assert.False(comparer.Equals(Weighed(0.3m, 6m), Weighed(0.2m, 4m, "no salt")));
        }
    }
}
