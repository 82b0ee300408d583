/*
 * Builds tooltip text that lists discounts aimed at specific dish entries of an order item. The
 * order-item overload picks the dish entry, or a compound item's primary component and, when
 * present, its secondary one. It passes them to the params overload, which filters the applied
 * discounts and formats one line per matching discount, showing its type name and summed amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Additions;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.Orders
{
    internal static class SelectivelyAppliedDiscountsStringViewBuilder
    {
        public static string CalculateFor(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems, IRootOrderItem orderItem)
        {
            if (orderItem is IDishOrderEntry dishOrderEntry)
            {
                return CalculateFor(appliedDiscountItems, dishOrderEntry);
            }

            // Any item that is not a dish entry is cast to ICompoundOrderItem, which throws
            // InvalidCastException if it is neither.
            var compoundOrderItem = (ICompoundOrderItem)orderItem;
            return(compoundOrderItem.SecondaryComponent != null) 
                ? CalculateFor(appliedDiscountItems, compoundOrderItem.PrimaryComponent, compoundOrderItem.SecondaryComponent) 
                : CalculateFor(appliedDiscountItems, compoundOrderItem.PrimaryComponent);
        }

        public static string CalculateFor(this IEnumerable<IAppliedDiscountItem> appliedDiscountItems, params IDishOrderEntry[] orderEntries)
        {
            if (appliedDiscountItems == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscountItems));
            }

            if (orderEntries == null)
            {
                throw new ArgumentNullException(nameof(orderEntries));
            }

            var selectivelyAppliedDiscounts =
                appliedDiscountItems
                    .Where(discountItem => IsSelectivelyAppliedDiscount(discountItem, orderEntries))
                    .ToList();
            // Returns null, not an empty string, when no discount matches; otherwise the lines are
            // joined with Environment.NewLine.
            return selectivelyAppliedDiscounts.Count == 0
                       ? null
                       : selectivelyAppliedDiscounts
                           .Select(discountItem => 
                               CalculateSelectivelyAppliedDiscountStringView(discountItem, orderEntries))
                           .Join(Environment.NewLine);
        }

        private static bool IsSelectivelyAppliedDiscount(IAppliedDiscountItem appliedDiscount, IEnumerable<IDishOrderEntry> orderEntries)
        {
            var simpleDiscount = appliedDiscount.Discount as ISimpleDiscountItem;
            // Only simple discounts with an entry filter are counted; any discount with a null
            // ApplicableEntryIds is skipped.
            if ((simpleDiscount == null) || (simpleDiscount.ApplicableEntryIds == null))
            {
                return false;
            }

            // One matching entry is enough to include the discount.
            return orderEntries.Any(orderEntry => simpleDiscount.ApplicableEntryIds.ContainsKey(orderEntry.Id));
        }

        private static string CalculateSelectivelyAppliedDiscountStringView(IAppliedDiscountItem appliedDiscount, 
            IEnumerable<IDishOrderEntry> orderEntries)
        {
            var discountTypeView = appliedDiscount.Discount.Type.PrintableName;
            // Amounts are negated and summed over every given entry, not just the matching ones.
            // For example, discount sums of 30 and 20 on the primary and secondary components give
            // -50, formatted as money.
            var discountSumView = CurrencyHelper.MoneyToString(orderEntries.Sum(orderEntry => -appliedDiscount.GetDiscountSumFor(orderEntry)));
            return string.Format(OrderScreenLocalResources.SelectivelyAppliedDiscountTooltipFormat, 
                discountTypeView, 
                discountSumView);
        }
    }
}
