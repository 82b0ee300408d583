using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// An order line's taxes follow a change of its amount, also back from a zero amount.
    /// </summary>
    public class OrderEntryLocalTaxTests
    {
        [Fact]
        public void AmountSetBackFromZeroIsTaken()
        {
            var taxes = new OrderEntryLocalTax(new Dictionary<int, ILocalTaxInfo>(), 100m, 1m, 0m, 0m, 10m, true);

            var restored = taxes.SetAmount(0m).SetAmount(2m);

            Assert.Equal(2m, restored.Amount);
        }
    }
}
