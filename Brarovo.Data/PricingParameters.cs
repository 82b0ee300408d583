/*
 * The input for a pricing calculation. It holds a date, a rounding rule that can't be null,
 * optional markup, Nds and threshold percents, an Nds source selector with an optional per-product
 * rate map, three boolean switches and the products to price. The constructor sets only the date
 * and the rounding rule; everything else keeps its default (nulls, false, an empty product list)
 * until assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметры ценообразования.
    /// </summary>
    /// <seealso cref="PricingInfo"/>
    [DataClass("PricingParameters")]
	public class PricingParameters
	{
        private DateTime date;
        [NotNullField]
        private RoundRule roundRule;
        /// <summary>
        /// Nullable: null means no value was given, and no range is checked here.
        /// </summary>
        private decimal? customMarkupPercent;
        private decimal? customNdsPercent;
        private VatValueSource ndsSource;
        /// <summary>
        /// Has no initializer, so it is null until assigned; the setter accepts null or any
        /// dictionary and stores the reference it is given.
        /// </summary>
        private Dictionary<Product, decimal> ndsPercentsByDocument;
        /// <summary>
        /// Nullable like the two custom percents; null leaves it unset.
        /// </summary>
        private decimal? thresholdPercent;
        [HasDefaultValue]
        private bool byLastShipment;
        [HasDefaultValue]
        private bool includeNdsInMarkup;
        [HasDefaultValue]
        private bool byPriceList;
        /// <summary>
        /// Created once as an empty list and exposed only through a getter, so products are added
        /// to this instance rather than by replacing the collection.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly ICollection<Product> products = new List<Product>();

		protected PricingParameters(){}

        public PricingParameters(DateTime date, RoundRule roundRule)
        {
            this.date = date;
            this.roundRule = roundRule;
        }

        public ICollection<Product> Products
        {
            get { return products; }
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        public RoundRule RoundRule
        {
            get { return roundRule; }
            set
            {
                // Throws ArgumentNullException on null and keeps the previous rule in place.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                roundRule = value;
            }
        }

        public decimal? CustomMarkupPercent
        {
            get { return customMarkupPercent; }
            set { customMarkupPercent = value; }
        }

        /// <summary>
        /// Ставка НДС (или null, если используются ставки из карточек товаров)
        /// </summary>
        /// <seealso cref="NdsSource"/>
        public decimal? CustomNdsPercent
        {
            get { return customNdsPercent; }
            set { customNdsPercent = value; }
        }

        public VatValueSource NdsSource
        {
            get { return ndsSource; }
            set { ndsSource = value; }
        }

        /// <summary>
        /// Данные по ставкам НДС для указанного товара (или null, если используются ставки из карточки товара)
        /// </summary>
        /// <seealso cref="NdsSource"/>
        public Dictionary<Product, decimal> NdsPercentsByDocument
        {
            get { return ndsPercentsByDocument; }
            set { ndsPercentsByDocument = value; }
        }

        public decimal? ThresholdPercent
        {
            get { return thresholdPercent; }
            set { thresholdPercent = value; }
        }

        public bool ByLastShipment
        {
            get { return byLastShipment; }
            set { byLastShipment = value; }
        }

        public bool IncludeNdsInMarkup
        {
            get { return includeNdsInMarkup; }
            set { includeNdsInMarkup = value; }
        }

        public bool ByPriceList
        {
            get { return byPriceList; }
            set { byPriceList = value; }
        }
    }
}
