/*
 * Carries the settings for a new price markup: the kind of price source, an optional threshold, a
 * markup given as a percent or as a value, the Nds flag and percent, and a rounding rule. The
 * public constructor stores all seven arguments unchanged. Nothing here checks or computes values,
 * so any consistency between percent and value is up to the code that reads them.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметры новой накрутки
    /// </summary>
    [DataClass("ProductPriceMarkupOptions")]
    public class ProductPriceMarkupOptions
    {
        protected ProductPriceMarkupOptions(){}

        /// <summary>
        /// Every Decimal? argument accepts null, so a markup may be given by percent, by value, by
        /// both or by neither.
        /// </summary>
        public ProductPriceMarkupOptions(ProductPriceMarkupPriceSourceKind priceSourceKind, Decimal? thresholdPercent, Decimal? markupPercent, Decimal? markupValue, bool isNdsIncludedInMarkup, Decimal? ndsPercent, RoundRule roundRule)
        {
            this.priceSourceKind = priceSourceKind;
            this.thresholdPercent = thresholdPercent;
            this.markupPercent = markupPercent;
            this.markupValue = markupValue;
            this.isNdsIncludedInMarkup = isNdsIncludedInMarkup;
            this.ndsPercent = ndsPercent;
            this.roundRule = roundRule;
        }

        private ProductPriceMarkupPriceSourceKind priceSourceKind;
        public ProductPriceMarkupPriceSourceKind PriceSourceKind
        {
            get { return priceSourceKind; }
            set { priceSourceKind = value; }
        }

        /// <summary>
        /// Null means no threshold was supplied, which is distinct from a zero threshold.
        /// </summary>
        private Decimal? thresholdPercent;

        public Decimal? ThresholdPercent
        {
            get { return thresholdPercent; }
            set { thresholdPercent = value; }
        }

        private Decimal? markupPercent;

        public Decimal? MarkupPercent
        {
            get { return markupPercent; }
            set { markupPercent = value; }
        }

        private Decimal? markupValue;

        public Decimal? MarkupValue
        {
            get { return markupValue; }
            set { markupValue = value; }
        }

        /// <summary>
        /// A plain bool, so it is always true or false, and it is false after the protected
        /// constructor.
        /// </summary>
        private bool isNdsIncludedInMarkup;

        public bool IsNdsIncludedInMarkup
        {
            get { return isNdsIncludedInMarkup; }
            set { isNdsIncludedInMarkup = value; }
        }

        private Decimal? ndsPercent;

        public Decimal? NdsPercent
        {
            get { return ndsPercent; }
            set { ndsPercent = value; }
        }

        private RoundRule roundRule;

        public RoundRule RoundRule
        {
            get { return roundRule; }
            set { roundRule = value; }
        }
    }
}
