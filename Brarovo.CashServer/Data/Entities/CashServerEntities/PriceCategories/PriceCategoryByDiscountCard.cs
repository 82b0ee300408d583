/*
 * Applied price category chosen by a discount card, optionally linked to the owning customer. The
 * constructor rejects a null card but accepts a null customer id. Card returns the card's own
 * number. GetInfoForOrderPaymentEvent fills a PriceCategoryInfo with that number and the converted
 * discount card, leaving the user unset and not including the customer id.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories
{
    /// <summary>
    /// Used to Describe that Client was determined by Discount Card
    /// </summary>
    public sealed class PriceCategoryByDiscountCard : AppliedPriceCategory, IPriceCategoryByDiscountCard
    {
        #region Constructor

        /// <summary>
        /// Leaves card and customerId unset; only the public constructor rejects a null card.
        /// </summary>
        private PriceCategoryByDiscountCard() {}

        public PriceCategoryByDiscountCard(IClientPriceCategory priceCategory, IDiscountCardInfo card, Guid? customerId)
            : base(priceCategory)
        {
            if (card == null)
                throw new ArgumentNullException("card");
            this.card = card;
            // Stored as given; null means no customer is linked to the card.
            this.customerId = customerId;
        }

        #endregion

        #region Basic Props

        [DefaultType(typeof(DiscountCard))]
        private readonly IDiscountCardInfo card;
        private readonly Guid?             customerId;

        public override string Card
        {
            get
            {
                return card.Card;
            }
        }

        #endregion

        #region Implementation

        public override PriceCategoryInfo GetInfoForOrderPaymentEvent()
        {
            var info = new PriceCategoryInfo
                {
                    Card = Card, 
                    DiscountCard = card.ConvertTo()
                };
            return info;
        }

        /// <summary>
        /// Id of Customer, owning Card
        /// </summary>
        public Guid? CustomerId
        {
            get { return customerId; }
        }

        #endregion
    }
}
