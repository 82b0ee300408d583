/*
 * Represents a per-dish discount granted by a lucky ticket card; it holds the card number, the
 * card secret and a fixed percent. Calculate passes the dish cost and the sum limit, together with
 * that percent, to the shared DiscountItem.CalculateDiscount. Apply wraps the computed sums in an
 * AppliedLuckyTicketDiscountItem. Copying works in two steps: CreateInstance returns a blank
 * object, and SetFields fills it from the base fields and the three card values.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
    /// <summary>
    /// Скидка на блюдо, применённая лакитикетом.
    /// </summary>
    [Serializable]
    internal sealed class LuckyTicketDiscountItem : DiscountItem, ILuckyTicketDiscountItem
    {
        public string CardNumber
        {
            get { return cardNumber; }
        }

        private string cardNumber;

        public string CardSecret
        {
            get { return cardSecret; }
        }

        private string cardSecret;

        public decimal DiscountPercent
        {
            get { return discountPercent; }
        }

        private decimal discountPercent;

        /// <summary>
        /// This parameterless constructor lets CreateInstance build an empty object that SetFields
        /// then fills.
        /// </summary>
        private LuckyTicketDiscountItem()
        {
        }

        /// <summary>
        /// A null card number or secret is rejected. The percent is stored exactly as passed.
        /// </summary>
        public LuckyTicketDiscountItem(ILuckyTicketDiscountType type, DiscountSource source, IAuthData authData,
            string cardNumber, string cardSecret, decimal discountPercent)
            : base(type, source, authData)
        {
            if (cardNumber == null)
            {
                throw new ArgumentNullException(nameof(cardNumber));
            }

            if (cardSecret == null)
            {
                throw new ArgumentNullException(nameof(cardSecret));
            }

            this.cardNumber = cardNumber;
            this.cardSecret = cardSecret;
            this.discountPercent = discountPercent;
        }

        /// <summary>
        /// The print and precheque times and the order context play no part here. Only the entry
        /// cost, the limit and the stored percent decide the sum.
        /// </summary>
        public override decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime,
            DateTime prechequeTime, decimal entryCost, decimal discountSumLimit)
        {
            return DiscountItem.CalculateDiscount(entryCost, discountSumLimit, discountPercent);
        }


        /// <summary>
        /// The per-entry sums go straight into the applied item, together with this item as its
        /// source.
        /// </summary>
        public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
        {
            return new AppliedLuckyTicketDiscountItem(this, discountSums);
        }

        protected override DiscountItem CreateInstance()
        {
            return new LuckyTicketDiscountItem();
        }

        protected override void SetFields(DiscountItem clone)
        {
            // The base fields are copied first. The cast then only works on an object that
            // CreateInstance of this class made.
            base.SetFields(clone);
            var discountItem = (LuckyTicketDiscountItem)clone;
            discountItem.cardNumber = cardNumber;
            discountItem.cardSecret = cardSecret;
            discountItem.discountPercent = discountPercent;
        }
    }
}
