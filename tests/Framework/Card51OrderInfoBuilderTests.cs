using System.Linq;
using Brarovo.CashServer.EntityBuilders.Orders;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class Card51OrderInfoBuilderTests
    {
        [Fact]
        public void ACouponNumberSetAgainMovesToTheEndOnce()
        {
            var builder = new Card51OrderInfoBuilder();

            builder.SetCouponsNumbers("111", "222", "111");

            Assert.Equal(new[] { "222", "111" }, builder.ToOrderInfo().Coupons.Select(c => c.Number));
        }
    }
}
