/*
 * Holds a coupon's number and series, set once through a constructor or an initializer, and copies
 * both into an OrderCouponInfo when an order payment event needs coupon details.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	internal sealed class AppliedCoupon : IAppliedCoupon
	{
		public String Number { get; init; }
		public String Series { get; init; }
		
		public AppliedCoupon()
		{ }

		public AppliedCoupon(String number, String series)
		{
			Number = number;
			Series = series;
		}

		public OrderCouponInfo GetInfoForOrderPaymentEvent()
		{
			return new OrderCouponInfo(Number, Series);
		}
	}
}
