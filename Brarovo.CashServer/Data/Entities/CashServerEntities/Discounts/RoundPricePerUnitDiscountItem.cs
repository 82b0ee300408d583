/*
 * Defines a correction discount that adjusts the discount already on each dish so that the
 * discount per unit becomes a whole currency amount. It has no card type and is never limited by
 * period. Calculate per entry gives zero, so all of its effect comes from CalculateBySum, which
 * reads the sums of the regular discounts already applied. Apply then wraps the resulting
 * per-entry increments, together with the service product, in an
 * AppliedRoundPricePerUnitDiscountItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
    /// <summary>
    /// Скидка, округляющая скидку на единицу блюда.
    /// </summary>
    public sealed class RoundPricePerUnitDiscountItem : SimpleDiscountItem, IRoundPricePerUnitDiscountItem
    {
        public override ICardDiscountType CardDiscountType
        {
            get { return null; }
        }

        protected override IDiscountKind DiscountKind
        {
            get { return discountKind; }
        }

        /// <summary>
        /// A single static discount kind is shared by every instance.
        /// </summary>
        private static readonly IDiscountKind discountKind = new DiscountByFlexibleSum(true, null);

        private RoundPricePerUnitDiscountItem()
        {
        }

        public RoundPricePerUnitDiscountItem(IServiceFeeDiscountType type, DiscountSource source, IAuthData authData, IProduct service)
            : base(type, source, authData, service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // The base field is overwritten after the base constructor runs, so this discount
            // always applies after excluded VAT.
            applyBeforeExcludedVat = false;
        }

        /// <summary>
        /// Contributes nothing when entries are calculated one by one.
        /// </summary>
        public override decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime,
            DateTime prechequeTime, decimal entryCost, decimal discountSumLimit)
        {
            return 0m;
        }

        public override IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> discountSums)
        {
            if (discountSums == null)
            {
                throw new ArgumentNullException(nameof(discountSums));
            }

            return new AppliedRoundPricePerUnitDiscountItem(this, discountSums, Service);
        }

        /// <summary>
        /// Дополняет скидку на каждом блюде так, чтобы скидка на единицу блюда была округлена
        /// до денежной единицы; если округление уменьшает скидку, она округляется в большую сторону.
        /// </summary>
        public override IReadOnlyCollection<Pair<Guid, decimal>> CalculateBySum(
                   IEnumerable<IRootOrderItem> orderItems,
                   IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
                   Func<IDishOrderEntry, decimal> getOrderEntryCost,
                   DateTime printTime,
                   DateTime prechequeTime)
        {
            // Dishes with no cost, no amount or no existing discount are skipped. A negative
            // existing discount is still processed.
            var entryCosts = orderItems
                .WithIncludedChildren()
                .Select(i => new
                {
                    i.Id,
                    Cost = getOrderEntryCost(i),
                    DiscountSum = regularDiscounts.GetDiscountSumFor(i),
                    i.Amount
                })
                .Where(i => i.Cost > 0m && i.Amount > 0m && i.DiscountSum != 0).ToList();

            if (entryCosts.IsEmpty())
            {
                return Array.Empty<Pair<Guid, decimal>>();
            }

            var updates = new List<Pair<Guid, decimal>>();
            foreach (var entryCost in entryCosts)
            {
                // This is the existing discount per unit. Example: a discount of 10 on 3 units
                // gives 3.3333.
                var avgPriceWithDicount = entryCost.DiscountSum / entryCost.Amount;

                var newAmountDiscountSum = (avgPriceWithDicount.CurrencySpecificMoneyRound()
                    * entryCost.Amount).CurrencySpecificMoneyRound();
                // Assuming rounding to two decimals, 3.33 × 3 = 9.99, so the sum differs from 10
                // and the dish is updated. A sum that is already whole per unit is left alone.
                if (newAmountDiscountSum == entryCost.DiscountSum)
                {
                    continue;
                }

                // Rounding down would shrink the discount, so the ceiling is used instead: 3.34 ×
                // 3 = 10.02.
                if (newAmountDiscountSum < entryCost.DiscountSum)
                {
                    newAmountDiscountSum = (avgPriceWithDicount.CurrencySpecificMoneyCeiling()
                        * entryCost.Amount).CurrencySpecificMoneyRound();
                }

                var suggestedIncrement = newAmountDiscountSum - entryCost.DiscountSum;
                // The increment, 0.02 in the example, is capped at the dish cost. The value stored
                // is the added amount, not the new total.
                updates.Add(new Pair<Guid, decimal>(entryCost.Id, Math.Min(suggestedIncrement, entryCost.Cost)));
            }

            return updates;
        }

        protected override DiscountItem CreateInstance()
        {
            return new RoundPricePerUnitDiscountItem();
        }

        protected override bool CheckPeriodMatch(
            ICardDiscountType cardDiscountType,
            IRootOrderItem orderItem,
            DateTime printTime,
            DateTime prechequeTime)
        {
            // Time periods never restrict this discount.
            return true;
        }
    }
}
