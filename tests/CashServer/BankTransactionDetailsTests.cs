using System;
using Brarovo.CashServer.PaymentSystem;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A card payment's bank details always carry a currency code and a start time: the fiscal
    /// cheque reports them, so a missing one is refused when the details are made.
    /// </summary>
    public class BankTransactionDetailsTests
    {
        [Fact]
        public void CurrencyCodeAndStartTimeAreRequired()
        {
            var details = new BankTransactionDetails(150m, "643", "2026-12-13T18:00:00");
            Assert.Equal(150m, details.Amount);
            Assert.Equal("643", details.CurrencyCode);
            Assert.Throws<ArgumentNullException>(() => new BankTransactionDetails(150m, null, "2026-12-13T18:00:00"));
            Assert.Throws<ArgumentNullException>(() => new BankTransactionDetails(150m, "643", null));
        }
    }
}
