using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// CurrencyEntity instance
	/// </summary>
	[RootEntity]
	[DataClass("CurrencyEntity")]
	public class CurrencyEntity : PersistedEntity, CurrencyInfo, ICurrency
	{
		private string isoName;
		/// <summary>
		/// ISO name
		/// </summary>
		public string IsoName
		{
			get { return isoName; }
			set { isoName = value; }
		}

		private string shortNameForGui;
		/// <summary>
		/// Short name for GUI
		/// </summary>
		public string ShortNameForGui
		{
			get { return shortNameForGui; }
			set { shortNameForGui = value; }
		}

		private string shortName;
		/// <summary>
		/// Short name
		/// </summary>
		public string ShortName
		{
			get { return shortName; }
			set { shortName = value; }
		}

		private string centName;
		/// <summary>
		/// Cent name
		/// </summary>
		public string CentName
		{
			get { return centName; }
			set { centName = value; }
		}

		/// <summary>
		/// The display flags default to true, so a new currency shows cents and its symbol after
		/// the sum.
		/// </summary>
		[HasDefaultValue]
		private bool showFractionalPart = true;
		/// <summary>
		/// Show fractional part
		/// </summary>
		public bool ShowFractionalPart
		{
			get { return showFractionalPart; }
			set { showFractionalPart = value; }
		}

		[HasDefaultValue]
		private bool showCurrency = true;
		/// <summary>
		/// Show currency
		/// </summary>
		public bool ShowCurrency
		{
			get { return showCurrency; }
			set { showCurrency = value; }
		}

		[HasDefaultValue]
		private bool showCurrencyAfterSum = true;
		/// <summary>
		/// Show currency after sum
		/// </summary>
		public bool ShowCurrencyAfterSum
		{
			get { return showCurrencyAfterSum; }
			set { showCurrencyAfterSum = value; }
		}

		/// <summary>
		/// May be null; nothing creates the list by default.
		/// </summary>
		private List<int> denominations;
		/// <summary>
		/// Denominations
		/// </summary>
		public List<int> Denominations
		{
			get { return denominations; }
			set { denominations = value; }
		}

		/// <summary>
		/// Starts at 0 rather than null, so the value is set by default.
		/// </summary>
		[HasDefaultValue]
		private decimal? minimumDenomination = 0m;
		/// <summary>
		/// Minimum denomination
		/// </summary>
		public decimal? MinimumDenomination
		{
			get { return minimumDenomination; }
			set { minimumDenomination = value; }
		}

		/// <summary>
		/// Code defaults to an empty string, but its setter accepts null.
		/// </summary>
		[HasDefaultValue]
		private string code = "";
		/// <summary>
		/// Code
		/// </summary>
		public string Code
		{
			get { return code; }
			set { code = value; }
		}

		/// <summary>
		/// Explicit interface property: a null MinimumDenomination is reported as 0 through
		/// ICurrency.
		/// </summary>
		decimal ICurrency.MinimumDenomination
		{
			get { return MinimumDenomination.GetValueOrDefault(); }
			set { MinimumDenomination = value; }
		}

		/// <summary>
		/// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
		/// </summary>
		[Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public CurrencyEntity()
		{ }

		/// <summary>
		/// CurrencyEntity
		/// </summary>
		public CurrencyEntity(Guid id, string isoName, string shortNameForGui, string shortName, string centName)
			: base(id)
		{
			this.isoName = isoName;
			this.shortNameForGui = shortNameForGui;
			this.shortName = shortName;
			this.centName = centName;
		}

		/// <summary>
		/// CurrencyEntity
		/// </summary>
		public CurrencyEntity(Guid id)
			: base(id)
		{ }
	}
}
