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
    [DataClass("CurrencyEntity")]
    [RootEntity]
    public class CurrencyEntity : PersistedEntity, CurrencyInfo, ICurrency
    {
        /// <summary>
        /// Leaves the same defaults as the Currency parameterless constructor, and passes no id to
        /// PersistedEntity.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CurrencyEntity()
        {
        }

        /// <summary>
        /// The id goes to PersistedEntity, and the four names are stored without null checks. These
        /// fields repeat those of Currency, so a field added to one class does not appear in the
        /// other.
        /// </summary>
        public CurrencyEntity(Guid id, string isoName, string shortNameForGui, string shortName, string centName) : base(id)
        {
            this.isoName = isoName;
            this.shortNameForGui = shortNameForGui;
            this.shortName = shortName;
            this.centName = centName;
        }

        /// <summary>
        /// Leaves all four names null even though their properties are marked NotNull. Set them
        /// before the entity is read.
        /// </summary>
        public CurrencyEntity(Guid id) : base(id)
        {
        }

        private string isoName;

        /// <summary>
        /// Currency name according to ISO 4217
        /// </summary>
        [NotNull]
        public string IsoName
        {
            // NotNull on the property is an analysis hint only; neither accessor checks for null.
            get { return isoName; }
            set { isoName = value; }
        }

        private string shortNameForGui;

        /// <summary>
        /// Short name of currency for GUI
        /// </summary>
        [NotNull]
        public string ShortNameForGui
        {
            get { return shortNameForGui; }
            set { shortNameForGui = value; }
        }

        private string shortName;

        /// <summary>
        /// Short name of currency
        /// </summary>
        [NotNull]
        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        private string centName;

        /// <summary>
        /// Name of 1 cent, e.g. "доллар" - "цент", "рубль" - "копейка"
        /// </summary>
        [NotNull]
        public string CentName
        {
            get { return centName; }
            set { centName = value; }
        }

        /// <summary>
        /// Whether currency has fractional part
        /// e.g. "доллар" - "цент", "рубль" - "копейка", "Украинская гривна" - нету копеек
        /// </summary>
        [HasDefaultValue]
        private bool showFractionalPart = true;

        /// <summary>
        /// Whether currency has fractional part
        /// e.g. "доллар" - "цент", "рубль" - "копейка", "Украинская гривна" - нету копеек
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
            // The same list instance is handed out and kept, so changes made through it show up in
            // this entity. The value is null until assigned.
            get { return denominations; }
            set { denominations = value; }
        }

        /// <summary>
        /// Denomination, which is the minimum one to be put in cashbox.
        /// По-видимому, не так просто использовать, как следует из комментария: подробнее см. BRAROVO-643, комментарий к [BRAROVO-643#comment-78635].
        /// </summary>
        [HasDefaultValue]
        private decimal? minimumDenomination = 0;

        /// <summary>
        /// Denomination, which is the minimum one to be put in cashbox.
        /// По-видимому, не так просто использовать, как следует из комментария: подробнее см. BRAROVO-643, комментарий к [BRAROVO-643#comment-78635].
        /// </summary>
        public decimal? MinimumDenomination
        {
            // Defaults to 0, but null is also accepted and is distinct from 0.
            get { return minimumDenomination; }
            set { minimumDenomination = value; }
        } 

        /// <summary>
        /// A null <see cref="MinimumDenomination"/> reads as 0 (no rounding to a denomination).
        /// </summary>
        decimal ICurrency.MinimumDenomination
        {
            get { return MinimumDenomination.GetValueOrDefault(); }
            set { MinimumDenomination = value; }
        }

        /// <summary>
        /// Код. Необязательное поле.
        /// </summary>
        [HasDefaultValue]
        private string code = "";

        /// <summary>
        /// Код
        /// </summary>
        public string Code {
            // Starts as "" yet accepts null.
            get { return code; }
            set { code = value; }
        }
    }
}
