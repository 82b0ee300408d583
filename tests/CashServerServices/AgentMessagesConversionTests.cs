using System;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using Xunit;
using FrontChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;

namespace Brarovo.Tests.CashServerServices
{
    public class AgentMessagesConversionTests
    {
        [Fact]
        public void AChequeTaskGoesToItsFrontCopyAndBackWithTheMembersTheCastListNames()
        {
            var orderId = Guid.NewGuid();
            var task = new Brarovo.Data.ChequeTask(Guid.NewGuid(), Guid.NewGuid(), null, false, false, 150m, orderId) { ResultSum = 120m };
            task.Sales.Add(new ChequeSale("Tea", 120m, 1m, 0, null, null, null, 120m));
            task.AddCardPayment("Visa", 30m, null, true, 1, "2", false);

            var front = task.ConvertToDTO<FrontChequeTask>();
            var back = front.ConvertFromDTO<Brarovo.Data.ChequeTask>();

            Assert.Equal(orderId, front.OrderId);
            Assert.Equal(120m, back.ResultSum);
            Assert.Single(back.Sales);
            Assert.Equal(30m, back.CardPayments[0].Sum);
            Assert.Equal(60m, back.GetChangeSum());
        }
    }
}
