using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// SumInCurrency per order wrapper (used for data migration server side)
	/// </summary>
	[DataClass("SumInCurrencyPerOrder")]
	public class SumInCurrencyPerOrder : SumInCurrency
	{
		private Guid? orderId;
		/// <summary>
		/// Order id
		/// </summary>
		public Guid? OrderId
		{
			get { return orderId; }
			set { orderId = value; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected SumInCurrencyPerOrder() : base()
		{
			//RPC constructor
		}

		/// <summary>
		/// Sum in currency for order
		/// </summary>
		/// <param name="sum"/>
		/// <param name="originalSum"/>
		/// <param name="currency"/>
		/// <param name="currencyRate"/>
		/// <param name="orderId"/>
		public SumInCurrencyPerOrder(decimal? sum, decimal? originalSum, CurrencyEntity currency, decimal? currencyRate, Guid? orderId)
			: base(sum, originalSum, currency, currencyRate)
		{
			// A null order id gives a sum with no order attached.
			this.orderId = orderId;
		}
	}
}
