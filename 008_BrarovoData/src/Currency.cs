using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Currency instance
    /// </summary>
    [DataClass("Currency")]
    public class Currency : CurrencyInfo, ICurrency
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
        /// The display flags default to true, the same as in CurrencyEntity.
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
        /// A duplicate of the CurrencyEntity fields without persistence; keep the defaults of both
        /// in step.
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
        /// Explicit interface property: a null minimum is read as 0.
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
        public Currency()
        { }

        /// <summary>
        /// Currency
        /// </summary>
        public Currency(string isoName, string shortNameForGui, string shortName, string centName)
        {
            // This constructor sets no id, unlike CurrencyEntity, since this class is not
            // persisted.
            this.isoName = isoName;
            this.shortNameForGui = shortNameForGui;
            this.shortName = shortName;
            this.centName = centName;
        }
    }

	/// <summary>
	/// CurrencyRate Dto (only for internal rest usages from backoffice)
	/// </summary>
	[DataClass("CurrencyRateDto")]
	public class CurrencyRateDto
	{
		/// <summary>
		/// All fields are nullable so partial REST payloads can be bound; the dates stay null
		/// unless set.
		/// </summary>
		private Guid? currencyId;
		/// <summary>
		/// Currency id
		/// </summary>
		public Guid? CurrencyId
		{
			get { return currencyId; }
			set { currencyId = value; }
		}

		private decimal? rate;
		/// <summary>
		/// Rate
		/// </summary>
		public decimal? Rate
		{
			get { return rate; }
			set { rate = value; }
		}

		private DateTime? dateFrom;
		/// <summary>
		/// Date from
		/// </summary>
		public DateTime? DateFrom
		{
			get { return dateFrom; }
			set { dateFrom = value; }
		}

		private DateTime? dateTo;
		/// <summary>
		/// Date to
		/// </summary>
		public DateTime? DateTo
		{
			get { return dateTo; }
			set { dateTo = value; }
		}

		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected CurrencyRateDto()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CurrencyRateDto(Guid? currencyId, decimal? rate)
		{
			// This constructor leaves DateFrom and DateTo null, meaning an open range.
			this.currencyId = currencyId;
			this.rate = rate;
		}
	}
}
