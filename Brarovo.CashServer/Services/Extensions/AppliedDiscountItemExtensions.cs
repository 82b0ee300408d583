/*
 * Extension methods that total the discount sums of applied discount items and classify a single
 * applied discount as a reduction, a service fee, an increasing fee or a rounding item. The totals
 * only call each item's own GetDiscountSumFor or GetDiscountSum and add the results. The
 * predicates build on one another: IsRoundDiscountOrServiceFeeIncrease uses IsRoundDiscount and
 * IsServiceFeeIncrease, and IsServiceFeeIncrease combines IsServiceFee with IsDiscount.
 * GetDiscountDisplayName uses IsDiscount for the sign of its label. No state is shared, so calls
 * may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services.Extensions
{
    // Методы-расширения для сводки скидок из чека.
    public static class AppliedDiscountItemExtensions
    {
        #region Summons

        /// <summary>
        /// Получить сводку по скидкам для указанной позиции заказа.
        /// </summary>
        /// <param name="orderEntry">позиция заказа</param>
        public static decimal GetDiscountSumFor(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems, IDishOrderEntry orderEntry)
        {
            // An empty collection gives 0, because Sum over no elements is zero.
            if (appliedDiscountItems == null) throw new ArgumentNullException("appliedDiscountItems");
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");

            // Signed per-item sums are added as they are, so reductions and increases offset each
            // other; for example, 50 and -20 give 30.
            return appliedDiscountItems.Sum(item => item.GetDiscountSumFor(orderEntry));
        }

        /// <summary>
        /// The same total, but each item matches the entry by its id, so no entry object is needed.
        /// </summary>
        public static decimal GetDiscountSumFor(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems, Guid orderEntryId)
        {
            if (appliedDiscountItems == null) throw new ArgumentNullException("appliedDiscountItems");
            return appliedDiscountItems.Sum(item => item.GetDiscountSumFor(orderEntryId));
        }

        /// <summary>
        /// Returns the size of one side only: reductions when isDiscount is true, increases when it
        /// is false.
        /// </summary>
        public static decimal GetDiscountOrIncreaseSumFor(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems, IDishOrderEntry orderEntry, bool isDiscount)
        {
            if (appliedDiscountItems == null) throw new ArgumentNullException("appliedDiscountItems");
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");

            // For sums 50, -20 and -5, isDiscount true keeps 50 and returns 50; false keeps -20
            // and -5 and returns (-25) * -1 = 25. Zero sums fall on the increase side but add
            // nothing.
            return appliedDiscountItems
                .Select(item => item.GetDiscountSumFor(orderEntry))
                .Where(discountSum => (discountSum > 0) == isDiscount)
                .Sum() * (isDiscount ? 1 : -1);
        }

        /// <summary>
        /// Получить сводку по скидкам.
        /// </summary>
        public static decimal GetDiscountSum(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems)
        {
            if (appliedDiscountItems == null) throw new ArgumentNullException("appliedDiscountItems");
            // Adds each item's whole-discount sum rather than a sum for a single order entry.
            return appliedDiscountItems.Sum(item => item.GetDiscountSum());
        }

        /// <summary>
        /// Применённая скидка просто уменьшает итоговую цену?
        /// </summary>
        /// <param name="appliedDiscountItem">применённая скидка</param>
        public static bool IsDiscount(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            // A card type that is not flagged IsBraratroCard51Discount and has a flexible-sum kind
            // reports its declared IsDiscount flag, whatever sign its sum has.
            var cardDiscountType = appliedDiscountItem.Discount.Type as ICardDiscountType;
            if (cardDiscountType != null)
            {
                if (!cardDiscountType.IsBraratroCard51Discount)
                {
                    var discount = cardDiscountType.DiscountKind as IDiscountByFlexibleSum;
                    if (discount != null)
                        return discount.IsDiscount;
                }
            }

            // Every other case goes by sign, and a zero sum counts as a reduction.
            return appliedDiscountItem.GetDiscountSum() >= 0;
        }

        /// <summary>
        /// Является ли скидка обслуживанием.
        /// </summary>
        /// <param name="discountItem">скидка</param>
        /// <returns>Возвращает true, если скидка является обслуживанием.</returns>
        public static bool IsServiceFee(this IDiscountItem discountItem)
        {
            if (discountItem == null) throw new ArgumentNullException("discountItem");

            // Rounding items return false before the Service check, so a rounding item is never
            // reported as a fee even if it also exposes ISimpleDiscountItem.
            if (discountItem is IRoundSumDiscountItem) return false;
            if (discountItem is IRoundPricePerUnitDiscountItem) return false;

            var simpleDiscount = discountItem as ISimpleDiscountItem;
            // Only a simple discount with a Service set counts as a fee.
            return simpleDiscount != null && simpleDiscount.Service != null;
        }

        /// <summary>
        /// Является ли применённая скидка обслуживанием.
        /// </summary>
        /// <param name="appliedDiscountItem">применённая скидка</param>
        public static bool IsServiceFee(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            // Same rule as for IDiscountItem, applied to the applied-item interfaces.
            if (appliedDiscountItem is IAppliedRoundSumDiscountItem) return false;
            if (appliedDiscountItem is IAppliedRoundPricePerUnitDiscountItem) return false;

            var appliedSimpleDiscount = appliedDiscountItem as IAppliedSimpleDiscountItem;
            return appliedSimpleDiscount != null && appliedSimpleDiscount.Service != null;
        }

        /// <summary>
        /// Является ли применённая скидка обслуживанием с повышением.
        /// </summary>
        /// <param name="appliedDiscountItem">применённая скидка</param>
        public static bool IsServiceFeeIncrease(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            // A fee is an increase when IsDiscount is false: either a flexible-sum type flagged as
            // an increase or a negative total sum.
            return appliedDiscountItem.IsServiceFee() && !appliedDiscountItem.IsDiscount();
        }

        /// <summary>
        /// Является ли применённая скидка округляющей.
        /// </summary>
        public static bool IsRoundDiscount(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            return (appliedDiscountItem is IAppliedRoundSumDiscountItem) || (appliedDiscountItem is IAppliedRoundPricePerUnitDiscountItem);
        }

        /// <summary>
        /// Является ли применённая скидка-обслуживанием или округляющей с повышением.   
        /// </summary>
        public static bool IsRoundDiscountOrServiceFeeIncrease(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            // True for any rounding item whatever its sign, and for a service fee only when it
            // raises the price.
            return appliedDiscountItem.IsRoundDiscount() || (appliedDiscountItem.IsServiceFeeIncrease());
        }

        public static string GetDiscountDisplayName(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");

            // The type name is both the fallback result and the start of the full label.
            var discountName = appliedDiscountItem.Discount.Type.Name;
            
            var simpleDiscount = appliedDiscountItem.Discount as ISimpleDiscountItem;
            // Non-simple discounts and categorized kinds show only the type name. A missing card
            // type makes the ?. chain compare null with true, which is false, so the method goes
            // on to the checks below; they then find no kind and return the bare name.
            if (simpleDiscount == null || simpleDiscount.CardDiscountType?.DiscountKind.IsCategorized == true)
                return discountName;

            // isFixed stays null for kinds other than percent or fixed sum, and those get the bare
            // name.
            bool? isFixed = null;
            decimal discountValue = 0;

            var discountByPercent = simpleDiscount.CardDiscountType?.DiscountKind as IDiscountByPercent;
            if (discountByPercent != null)
            {
                // Only the magnitude is kept, because the sign prefix comes from IsDiscount and
                // not from the stored value.
                discountValue = Math.Abs(discountByPercent.Percent);
                isFixed = false;
            }
            else
            {
                var discountByFixedSum = simpleDiscount.CardDiscountType?.DiscountKind as IDiscountByFixedSum;
                if (discountByFixedSum != null)
                {
                    discountValue = Math.Abs(discountByFixedSum.Sum);
                    isFixed = true;
                }
            }

            if (isFixed == null)
                return discountName;

            // For name "Lunch", a 10 percent kind and IsDiscount true, the result is "Lunch (-"
            // followed by the CurrencyHelper text for 10, then "%)". A fixed sum has no "%".
            var signPrefix = appliedDiscountItem.IsDiscount() ? "-" : "+";
            var discountValueString = (bool)isFixed 
                    ? CurrencyHelper.MoneyToDiscountString(discountValue, true)
                    : CurrencyHelper.MoneyToDiscountString(discountValue, false) + "%";
            return $"{discountName} ({signPrefix}{discountValueString})";
        }

        public static bool IsProcessedAsDiscount(this IAppliedDiscountItem discount)
        {
            // An item without a payment item is never treated as processed as a discount.
            var discountPaymentItem = discount.Discount.TryGetDiscountPaymentItem();
            if (discountPaymentItem == null)
                return false;
            return discountPaymentItem.IsProcessedAsDiscount();
        }

        public static bool IsFiscalizedAsDiscount(this IAppliedDiscountItem discount)
        {
            // Same fallback: without a payment item the result is false.
            var discountPaymentItem = discount.Discount.TryGetDiscountPaymentItem();
            if (discountPaymentItem == null)
                return false;
            return discountPaymentItem.IsFiscalizedAsDiscount();
        }

        #endregion
    }
}
