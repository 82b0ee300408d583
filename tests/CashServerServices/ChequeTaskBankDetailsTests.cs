using System.Collections.Generic;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// A card payment with the bank's details goes to the register with its own non-cash payment
    /// tag (1235): the payment method (1236) and the card operation's id (1237).
    /// </summary>
    public class ChequeTaskBankDetailsTests
    {
        [Fact]
        public void ACardPaymentWithBankDetailsCarriesItsPaymentTag()
        {
            var task = new ChequeTask(System.Guid.NewGuid(), System.Guid.NewGuid(), null, false, false, 150m, System.Guid.NewGuid());
            var details = new BankTransactionDetails(150m, "643", "")
            {
                Rrn = "123456",
                PaymentSystem = "mir",
                Extensions = new Dictionary<string, string> { { "ffdPaymentMethodCode", "1" } }
            };

            task.AddCardPayment("Mir", 150m, null, true, 1, "2", false, details);

            var tag = Assert.Single(task.CardPayments[0].FiscalTags);
            Assert.Equal(1235, tag.Code);
            Assert.Equal("1", tag.ChildTags[0].Value);
            Assert.Equal("psid=22&rrn=123456", tag.ChildTags[1].Value);
        }
    }
}
