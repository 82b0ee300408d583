/*
 * Builds the template view of one applied discount. The discount type is wrapped through the
 * shared context, and helper calls decide categorized display and detail in the precheque. The
 * source is converted to the template enum. Card details are attached only for card discounts, and
 * authorization data only when present. The per-entry sums supplied by the caller are exposed
 * through AsReadOnly, unchanged.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using Brarovo.Framework.Common;
using DiscountSource = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource;
using IDiscountItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDiscountItem;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class DiscountItem : IDiscountItem
    {
        /// <summary>
        /// All three arguments are required. The sums are keyed by order entry and are not computed
        /// here, so the caller decides which entries appear.
        /// </summary>
        internal DiscountItem(IAppliedDiscountItem discountItem, ConvertContext context, IDictionary<IOrderEntry, decimal> discountSumsByEntry)
        {
            if(discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if(context == null)
                throw new ArgumentNullException(nameof(context));
            if (discountSumsByEntry == null)
                throw new ArgumentNullException(nameof(discountSumsByEntry));

            Type = context.WrapContext.WrapOrGetWrapped(discountItem.Discount.Type);
            IsCategorized = DiscountHelper.ShouldDisplayAsCategorized(discountItem);
            PrintDetailedInPrecheque = discountItem.Discount.ShouldBeDetailedInPrecheque();
            Source = discountItem.Discount.Source.Convert();
            // Only discounts that implement ICardDiscountItem get CardInfo. For any other
            // discount, CardInfo stays null.
            var cardDiscountItem = discountItem.Discount as ICardDiscountItem;
            CardInfo = cardDiscountItem == null
                           ? null
                            : new DiscountCardInfo(cardDiscountItem.Card);
            // Auth data is wrapped with the same wrap context as the discount type, but only when
            // the discount has auth data.
            AuthData = discountItem.Discount.AuthData == null
                           ? null
                           : new CashServer.Services.RmsEntityRazorWrappers.AuthData(discountItem.Discount.AuthData, context.WrapContext);
            DiscountSums = discountSumsByEntry.AsReadOnly();
        }

        public IxteMex.PrintTemplates.RmsEntityWrappers.IDiscountType Type { get; }
        public bool IsCategorized { get; }
        public DiscountSource Source { get; }
        [CanBeNull]
        public IDiscountCardInfo CardInfo { get; }
        [CanBeNull]
        public IxteMex.PrintTemplates.RmsEntityWrappers.IAuthData AuthData { get; }
        public IDictionary<IOrderEntry, decimal> DiscountSums { get; }
        public bool PrintDetailedInPrecheque { get; }

        private sealed class DiscountCardInfo : IDiscountCardInfo
        {
            internal DiscountCardInfo(Services.Data.IDiscountCardInfo cardInfo)
            {
                if (cardInfo == null)
                    throw new ArgumentNullException(nameof(cardInfo));

                // A null card string becomes an empty string. MaskedCard is derived from the
                // source object, and the owner name is copied as it is and may be null.
                Card = cardInfo.Card ?? string.Empty;
                MaskedCard = cardInfo.GetMaskedCardNumber();
                Owner = cardInfo.OwnerName;
            }

            public string Card { get; }
            public string MaskedCard { get; }
            public string Owner { get; }
        }
    }
}
