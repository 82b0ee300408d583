/*
 * Applied price category chosen by an authentication card. The constructor rejects a null card.
 * Card reads the number through the card's user, and GetInfoForOrderPaymentEvent fills a
 * PriceCategoryInfo with that number and the converted user.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.PriceCategories
{
    /// <summary>
    /// Used to Describe that Client was determined by Card
    /// </summary>
    public sealed class PriceCategoryByAuthCard : AppliedPriceCategory
    {
        #region Constructor

        /// <summary>
        /// Leaves authCard unset; only the public constructor enforces a non-null card.
        /// </summary>
        private PriceCategoryByAuthCard() {}

        public PriceCategoryByAuthCard(IClientPriceCategory priceCategory, AuthCard authCard)
            : base(priceCategory)
        {
            if (authCard == null)
                throw new ArgumentNullException("authCard");
            this.authCard = authCard;
        }

        #endregion

        #region Basic Props

        private readonly AuthCard authCard;

        public override string Card
        {
            get
            {
                // Reads through authCard.User, so this depends on the card having a user.
                return authCard.User.Card;
            }
        }

        #endregion

        #region Implementation

        public override PriceCategoryInfo GetInfoForOrderPaymentEvent()
        {
            var info = new PriceCategoryInfo
                {
                    Card = Card,
                    User = authCard.User.ConvertTo()
                };
            return info;
        }

        #endregion
    }
}
