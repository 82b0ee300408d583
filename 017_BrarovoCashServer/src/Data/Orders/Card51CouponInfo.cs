/*
 * Immutable coupon record holding a series, a number and an applied flag, all set once by the
 * public constructor.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
	[CashServerDataClass]
	public sealed class Card51CouponInfo : ICard51CouponInfo
	{
		readonly string series;
		readonly string number;
		readonly bool applied;

		public string Series => series;
		public string Number => number;
		public bool Applied => applied;

		/// <summary>
		/// Sets nothing, so an instance made this way has null strings and applied false.
		/// </summary>
		private Card51CouponInfo() { }

		public Card51CouponInfo( string series, string number, bool applied )
		{
			if( number == null )
				throw new ArgumentNullException( nameof( number ) );

			this.series = series;
			this.number = number;
			this.applied = applied;
		}
	}
}
