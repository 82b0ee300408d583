using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///A class encapsulating currency
    /// </summary>
    [DataClass("Currency")]
    public class Currency : CurrencyInfo, ICurrency
    {
        /// <summary>
        /// Calling this from C# raises the Obsolete warning. It leaves the four name strings null,
        /// the three display flags true, MinimumDenomination at 0 and Code as "".
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Currency()
        {
        }

        /// <summary>
        /// The arguments are stored as given, with no null checks.
        /// </summary>
        public Currency(string isoName, string shortNameForGui, string shortName, string centName)
        {
            this.isoName = isoName;
            this.shortNameForGui = shortNameForGui;
            this.shortName = shortName;
            this.centName = centName;
        }

        private string isoName;

        /// <summary>
        /// Currency name according to ISO 4217
        /// </summary>
        public string IsoName
        {
            get { return isoName; }
            // NotNull here is only a JetBrains analysis hint. The setter stores null if it is
            // given null, unlike the setters elsewhere in this namespace that throw.
            [param: NotNull] set { isoName = value; }
        }

        private string shortNameForGui;

        /// <summary>
        /// Short name of currency for GUI
        /// </summary>
        public string ShortNameForGui
        {
            get { return shortNameForGui; }
            [param: NotNull] set { shortNameForGui = value; }
        }

        private string shortName;

        /// <summary>
        /// Short name of currency
        /// </summary>
        public string ShortName
        {
            get { return shortName; }
            [param: NotNull] set { shortName = value; }
        }

        private string centName;

        /// <summary>
        /// Name of 1 cent, e.g. "доллар" - "цент", "рубль" - "копейка"
        /// </summary>
        public string CentName
        {
            get { return centName; }
            [param: NotNull] set { centName = value; }
        }

        /// <summary>
        /// Whether currency has fractional part, e.g. "доллар" - "цент", "рубль" - "копейка", "Украинская гривна" - нету копеек
        /// </summary>
        [HasDefaultValue]
        private bool showFractionalPart = true;

        /// <summary>
        /// Whether currency has fractional part, e.g. "доллар" - "цент", "рубль" - "копейка", "Украинская гривна" - нету копеек
        /// </summary>
        public bool ShowFractionalPart
        {
            get { return showFractionalPart; }
            set { showFractionalPart = value; }
        }

        /// <summary>
        /// Whether currency should be showed
        /// </summary>
        [HasDefaultValue]
        private bool showCurrency = true;

        /// <summary>
        /// Whether currency should be showed
        /// </summary>
        public bool ShowCurrency
        {
            get { return showCurrency; }
            set { showCurrency = value; }
        }

        /// <summary>
        /// Currency symbols should be showed after sum
        /// </summary>
        [HasDefaultValue]
        private bool showCurrencyAfterSum = true;

        /// <summary>
        /// Currency symbols  should be showed after sum
        /// </summary>
        public bool ShowCurrencyAfterSum
        {
            get { return showCurrencyAfterSum; }
            set { showCurrencyAfterSum = value; }
        }

        /// <summary>
        /// Payment denominations. Notes will be used on payment in format for payment panel (see BRAROVO-839).
        /// </summary>
        private List<int> denominations;

        /// <summary>
        /// Denominations.
        /// Manually assigning of this property from C# code is not recommended.
        /// This property is mutable.
        /// </summary>
        public List<int> Denominations
        {
            // Returns the stored list itself, so a caller's Add or Remove changes this currency.
            // The value is null until assigned, because the field has no initializer.
            get { return denominations; }
            set { denominations = value; }
        }

        /// <summary>
        /// Minimum denomination
        /// </summary>
        [HasDefaultValue]
        private decimal? minimumDenomination = 0;

        /// <summary>
        /// Minimum denomination
        /// </summary>
        public decimal? MinimumDenomination
        {
            // Nullable with a default of 0, so null and 0 are separate states that callers must
            // tell apart.
            get { return minimumDenomination; }
            set { minimumDenomination = value; }
        }

        /// <summary>Through <see cref="ICurrency"/>, an unset minimum denomination reads as 0.</summary>
        decimal ICurrency.MinimumDenomination
        {
            get { return minimumDenomination ?? 0; }
            set { minimumDenomination = value; }
        }

        /// <summary>
        /// Currency code. Is not required
        /// </summary>
        [HasDefaultValue] 
        private string code = "";
        
        /// <summary>
        /// code
        /// </summary>
        public string Code {
            // Starts as "" rather than null, but the setter accepts null.
            get { return code; }
            set { code = value; }
        }
    }
}
