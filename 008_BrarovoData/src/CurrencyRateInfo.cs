using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Currency rate info
	/// </summary>
	[DataClass("CurrencyRateInfo")]
	public class CurrencyRateInfo
	{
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
	}

	/// <summary>
	/// Constants for currency
	/// </summary>
	[EnumClass]
	[DataClass("CurrencyServerConstants")]
	public class CurrencyServerConstants
	{
		/// <summary>
		/// Min display precision
		/// </summary>
		public static readonly CurrencyServerConstants MIN_DISPLAY_PRECISION = new CurrencyServerConstants("MIN_DISPLAY_PRECISION", 0);

		/// <summary>
		/// Max display precision
		/// </summary>
		public static readonly CurrencyServerConstants MAX_DISPLAY_PRECISION = new CurrencyServerConstants("MAX_DISPLAY_PRECISION", 4);

		private readonly int precision;
		/// <summary>
		/// Precision
		/// </summary>
		public int Precision
		{
			get
			{
				return this.precision;
			}
		}

		/// <summary>
		/// The name string is what Parse and ToString use, so Parse(x.ToString()) returns the same
		/// instance.
		/// </summary>
		private readonly string __value;
		/// <summary>
		/// Value
		/// </summary>
		public string _Value
		{
			get
			{
				return this.__value;
			}
		}

		/// <summary>
		/// To string
		/// </summary>
		/// <returns/>
		public override string ToString()
		{
			return this.__value;
		}

		/// <summary>
		/// The constructor is private, so only MIN and MAX exist, precision 0 and 4.
		/// </summary>
		private CurrencyServerConstants(string __value, int precision)
		{
			this.__value = __value;
			this.precision = precision;
		}

		/// <summary>
		/// Parse
		/// </summary>
		/// <param name="value"/>
		/// <returns/>
		public static CurrencyServerConstants Parse(string value)
		{
			switch (value)
			{
				case "MIN_DISPLAY_PRECISION":
					return MIN_DISPLAY_PRECISION;
				case "MAX_DISPLAY_PRECISION":
					return MAX_DISPLAY_PRECISION;
				default:
					// Any other string, null included, throws ArgumentException.
					throw new System.ArgumentException("Undefined enum constant:" + value);

			}
		}

		/// <summary>
		/// Values
		/// </summary>
		public static CurrencyServerConstants[] VALUES
		{
			get
			{
				// Builds a new array on each call, so callers cannot change the shared set.
				return new CurrencyServerConstants[] { MIN_DISPLAY_PRECISION, MAX_DISPLAY_PRECISION };
			}
		}
	}
}
