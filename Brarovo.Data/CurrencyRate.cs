using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// CurrencyRate instance
	/// </summary>
	[DataClass("CurrencyRate")]
	public class CurrencyRate : AbstractKeyedTimeTableItem
	{
		/// <summary>
		/// Marked NotNull, but the constructors assign the field directly, bypassing the setter's
		/// null check.
		/// </summary>
		[NotNullField]
		private CurrencyEntity currency;
		/// <summary>
		/// Currency
		/// </summary>
		public CurrencyEntity Currency
		{
			get { return currency; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				currency = value;
			}
		}

		/// <summary>
		/// Rate defaults to 0 when absent; dividing by it would fail.
		/// </summary>
		[HasDefaultValue]
		private decimal rate;
		/// <summary>
		/// Rate
		/// </summary>
		public decimal Rate
		{
			get { return rate; }
			set { rate = value; }
		}

		/// <summary>
		/// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
		/// </summary>
		[Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public CurrencyRate()
		{ }

		/// <summary>
		/// CurrencyRate
		/// </summary>
		public CurrencyRate(Guid id, DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, decimal rate)
			: base(id, dateFrom, dateTo)
		{
			this.currency = currency;
			this.rate = rate;
		}

		/// <summary>
		/// CurrencyRate
		/// </summary>
		public CurrencyRate(Guid id, CurrencyEntity currency, decimal rate)
			: base(id)
		{
			this.currency = currency;
			this.rate = rate;
		}
	}
}
