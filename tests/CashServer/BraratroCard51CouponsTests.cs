using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using NSubstitute;
using Xunit;
using ApiCoupon = Quarimex.Pos.Contracts.Data.Coupon;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The card server's coupons bound to an order: a coupon without a series is of an unknown
    /// series, one with a series but no id is unknown, and only a known one is applied. Binding
    /// coupons while the loyalty service is off reports none invalid.
    /// </summary>
    public class BraratroCard51CouponsTests
    {
        [Fact]
        public void OnlyACouponTheServerKnowsIsApplied()
        {
            var coupons = new[]
            {
                new ApiCoupon { Number = "1", SeriesName = null, Id = Guid.NewGuid() },
                new ApiCoupon { Number = "2", SeriesName = "S", Id = Guid.Empty },
                new ApiCoupon { Number = "3", SeriesName = "S", Id = Guid.NewGuid() },
            }.CouponsFromApi().ToList();

            Assert.Equal(new[] { CouponBindingResult.UnknownSeries, CouponBindingResult.UnknownCoupon, CouponBindingResult.Applied },
                coupons.Select(c => c.BindingResult).ToArray());
            Assert.Equal(new[] { false, false, true }, coupons.Select(c => c.Applied).ToArray());
        }

        [Fact]
        public void BindingCouponsWhileTheServiceIsOffReportsNoneInvalid()
        {
            var card = Substitute.For<IBraratroCard51Service>();
            card.GetCouponsValidationStatusResults(Arg.Any<IBaseOrder>())
                .Returns(Task.FromResult<IReadOnlyCollection<CouponValidationStatusResult>>(new CouponValidationStatusResult[0]));
            var service = (IBraratroCard51DiscountsCachingService)ServiceFakes.Create(
                "Brarovo.CashServer.Services.BraratroCard51.BraratroCard51DiscountsCachingService", card);

            Assert.Empty(service.BindCouponsToOrderAsync(Substitute.For<IBaseOrderBuilder>()).Result);
        }
    }
}
