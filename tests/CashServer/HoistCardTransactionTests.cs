using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.PaymentSystem.Hoist;
using Xunit;
using CardTransactionType = Brarovo.Data.CardTransactionType;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A room-charge card transaction carries its card into the shared event type.
    /// </summary>
    public class HoistCardTransactionTests
    {
        [Fact]
        public void TheSharedTransactionKeepsTheRoomNumberOfItsCard()
        {
            var date = new DateTime(2024, 3, 1, 12, 0, 0);
            var transaction = new HoistCardTransaction(date, null, default(CardTransactionType), Guid.NewGuid(), 250m, new HoistCard("214"));

            var shared = ((IRmsCompatible<Brarovo.Data.HoistCardTransaction>)transaction).ConvertTo();

            Assert.Equal("214", shared.HoistCard.RoomNumber);
            Assert.Equal(date, shared.HoistOperationTime);
        }
    }
}
