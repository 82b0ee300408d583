using System;
using Brarovo.CashServer.Services.BraratroCard51;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class BraratroCard51RequestGeneratorTests
    {
        [Fact]
        public void UnbindingAllCouponsTakesAnOrderId()
        {
            var orderId = Guid.NewGuid();

            Assert.Equal(orderId, BraratroCard51RequestGenerator.CreateUnbindAllCouponsFromOrderRequest(orderId).OrderId);
            Assert.Throws<ArgumentNullException>(() => BraratroCard51RequestGenerator.CreateUnbindAllCouponsFromOrderRequest(Guid.Empty));
        }
    }
}
