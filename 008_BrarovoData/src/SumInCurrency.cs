using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// SumInCurrency wrapper (used for data migration server side)
	/// </summary>
	[DataClass("SumInCurrency")]
	public class SumInCurrency
	{
		private decimal? sum;
		/// <summary>
		/// Sum
		/// </summary>
		public decimal? Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Presumably the sum before conversion with CurrencyRate; the shown code does no
		/// conversion.
		/// </summary>
		private decimal? originalSum;
		/// <summary>
		/// Original sum
		/// </summary>
		public decimal? OriginalSum
		{
			get { return originalSum; }
			set { originalSum = value; }
		}

		private CurrencyEntity currency;
		/// <summary>
		/// Currency
		/// </summary>
		public CurrencyEntity Currency
		{
			get { return currency; }
			set { currency = value; }
		}

		private decimal? currencyRate;
		/// <summary>
		/// Currency rate
		/// </summary>
		public decimal? CurrencyRate
		{
			get { return currencyRate; }
			set { currencyRate = value; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected SumInCurrency()
		{
			//RPC constructor
		}

		/// <summary>
		/// Sum in currency
		/// </summary>
		/// <param name="sum"/>
		/// <param name="originalSum"/>
		/// <param name="currency"/>
		/// <param name="currencyRate"/>
		public SumInCurrency(decimal? sum, decimal? originalSum, CurrencyEntity currency, decimal? currencyRate)
		{
			this.sum = sum;
			this.originalSum = originalSum;
			this.currency = currency;
			this.currencyRate = currencyRate;
		}
	}
}
