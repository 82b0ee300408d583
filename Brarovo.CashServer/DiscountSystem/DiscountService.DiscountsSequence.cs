/*
 * Computes how a fixed, ordered list of discount items reduces the cost of order entries. Each
 * item draws on what the earlier items left of the entry's cost. A sequence is first filled by
 * Calculate for one entry, and GetDiscountSums and IsEmpty then read the per-item sums that call
 * stored. ApplyServiceCharge repeats that calculation for every entry of every order item to build
 * one applied discount per item. Sequences compare item by item through DiscountTypesComparer,
 * which orders card discount types by application priority, then by name, then by Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.AppConfigs;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardManipulation;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Vouchers;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Help;
using Brarovo.CashServer.Services.ProductTracking;
using Brarovo.CashServer.Services.Providers;
using Brarovo.CashServer.Services.TransactionScope;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using Brarovo.Framework.Helpers;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.DiscountSystem
{
    internal sealed partial class DiscountService : ServiceBase, IDiscountService
    {
        private sealed partial class DiscountTypesComparer : IComparer<IBaseDiscountType>
        {
            /// <summary>
            /// Stateless, so one shared instance serves every comparison.
            /// </summary>
            public static readonly IComparer<IBaseDiscountType> Instance = new DiscountTypesComparer();

            /// <summary>
            /// Different priorities decide the order, and Nullable.Compare puts a missing priority
            /// before any value. Equal priorities, including both missing, fall back to name order.
            /// </summary>
            private static int CompareCardDiscountTypes(ICardDiscountType x, ICardDiscountType y)
            {
                int? applicationPriorityX = x.ApplicationPriority;
                int? applicationPriorityY = y.ApplicationPriority;

                return applicationPriorityX == applicationPriorityY ? 
                    CompareDiscountTypesByName(x, y) : 
                    Nullable.Compare(applicationPriorityX, applicationPriorityY);
            }

            /// <summary>
            /// Names are compared under the current culture, and Id breaks ties so that distinct
            /// types never compare as equal by name alone.
            /// </summary>
            private static int CompareDiscountTypesByName(IBaseDiscountType x, IBaseDiscountType y)
            {
                int nameComparison = string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
                return nameComparison == 0 ? x.Id.CompareTo(y.Id) : nameComparison;
            }
        }

        private sealed class DiscountsSequence : IComparable<DiscountsSequence>
        {
            private sealed class DiscountSequenceItem
            {
                public IDiscountItem Item { get; private set; }
                public decimal DiscountSum { get; private set; }

                /// <summary>
                /// True only for card discount types that have an application priority. Such items
                /// are calculated on what earlier items left rather than on the full entry cost.
                /// </summary>
                private readonly bool isSequential;

                public DiscountSequenceItem(IDiscountItem item)
                {
                    Item = item;
                    var cardDiscountType = item.Type as ICardDiscountType;
                    isSequential = cardDiscountType != null && cardDiscountType.ApplicationPriority.HasValue;
                }

                /// <summary>
                /// Stores the result in DiscountSum, which GetDiscountSums and IsEmpty read until
                /// the next calculation.
                /// </summary>
                public decimal Calculate(IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime, DateTime prechequeTime, decimal entryCost, decimal discountSumLimit)
                {
                    return DiscountSum = Item.Calculate(orderEntry, parent, printTime, prechequeTime, isSequential ? discountSumLimit : entryCost, discountSumLimit);
                }
            }

            private readonly ICollection<DiscountSequenceItem> discountItems;

            public decimal DiscountSum { get; private set; }
            /// <summary>
            /// Also true for a sequence with no items.
            /// </summary>
            public bool IsEmpty => discountItems.All(discountItem => discountItem.DiscountSum == 0);

            public DiscountsSequence(IEnumerable<IDiscountItem> discountItems)
            {
                // Materialised so that each wrapper keeps its DiscountSum between Calculate and
                // later reads.
                this.discountItems = discountItems.Select(discountItem => new DiscountSequenceItem(discountItem)).ToList();
            }

            public void Calculate(
                IDishOrderEntry orderEntry, IRootOrderItem parent, DateTime printTime, DateTime prechequeTime, IOrderPrices orderPrices, 
                IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = null)
            {
                // The starting cost is reduced by discounts already applied to this entry, so this
                // sequence only discounts what remains.
                var entryCost = orderPrices[orderEntry].Cost;
                if (appliedDiscounts != null)
                {
                    entryCost -= appliedDiscounts.GetDiscountSumFor(orderEntry);
                }
                // The running value is the cost still left after each item. For example, with an
                // entryCost of 100, a first item returning 10 leaves 90. A second item then gets
                // 90 as its limit, and as its base too if sequential. If it returns 9, 81 is left
                // and DiscountSum is 100 − 81 = 19.
                DiscountSum = entryCost - discountItems.Aggregate(entryCost, (discountSumLeft, discount) =>
                    discountSumLeft - discount.Calculate(orderEntry, parent, printTime, prechequeTime, entryCost, discountSumLeft));
            }

            public IEnumerable<IAppliedDiscountItem> ApplyServiceCharge(
                IReadOnlyCollection<IRootOrderItem> orderItems, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, 
                DateTime printTime, DateTime prechequeTime)
            {
                var appliedDiscountItems = new List<IAppliedDiscountItem>();

                // The order-wide cost is adjusted by the already applied discount sum. It is the
                // base for the percentage target below.
                var costSum = orderPrices.GetCostSum();
                var considerAppliedDiscounts = false;
                if (appliedDiscounts != null)
                {
                    costSum += appliedDiscounts.GetDiscountSum();
                    considerAppliedDiscounts = true;
                }

                foreach (var discount in discountItems)
                {
                    // Only a simple item whose card discount kind is by percent yields a percent.
                    // Every other item keeps 0 and uses its calculated sums unchanged.
                    var discountByPercent = (discount.Item as ISimpleDiscountItem)?.CardDiscountType?.DiscountKind as IDiscountByPercent;
                    var percent = discountByPercent?.Percent ?? 0;

                    var calculatedDiscounts = new List<Pair<Guid, decimal>>();
                    var calculatedDiscountSum = default(decimal);
                    foreach (var orderItem in orderItems)
                    {
                        foreach (var orderEntry in orderItem.WithIncludedChildren())
                        {
                            // Recalculates the whole sequence for this entry, overwriting every
                            // item's stored DiscountSum before it is read just below.
                            Calculate(orderEntry, orderItem, printTime, prechequeTime, orderPrices, appliedDiscounts);
                            var sum = GetDiscountSums(orderEntry)
                                .FirstOrDefault(x => x.First.Equals(discount.Item))
                                .Second;
                            // An empty Guid marks an entry where no nonzero sum for this discount
                            // was found, and such entries are skipped.
                            if (sum.First != Guid.Empty)
                            {
                                if (considerAppliedDiscounts && percent != 0)
                                {
                                    var discountedSumOfDish = appliedDiscounts.Sum(x => x.GetDiscountSumFor(sum.First));
                                    var entryPrices = orderPrices[orderEntry];
                                    // With applied discounts present, the percent is taken from
                                    // the entry cost minus what those discounts already took from
                                    // the entry, then rounded to the currency.
                                    sum = Tuples.Pair(sum.First, CurrencyHelper.CurrencySpecificMoneyRound((entryPrices.Cost - discountedSumOfDish) * percent / 100, false));
                                }

                                if (percent != 0)
                                {
                                    // Makes the running total reach at least the percent of the
                                    // order-wide cost. With a costSum of 1000 and 10 percent, the
                                    // target is 100. If the first entry's sum is 30, it gets
                                    // max(30, 100 − 0) = 100. If the next entry's sum is 20, it
                                    // gets max(20, 100 − 100) = 20.
                                    var priceWithDiscount = Math.Max(sum.Second, CurrencyHelper.CurrencySpecificMoneyCeiling(costSum / 100 * percent) - calculatedDiscountSum);
                                    sum = Tuples.Pair(sum.First, priceWithDiscount);
                                    calculatedDiscountSum += priceWithDiscount;
                                }

                                calculatedDiscounts.Add(sum);
                            }
                        }
                    }
                    // Each discount item yields one applied item, even when it collected no entry
                    // sums.
                    appliedDiscountItems.Add(discount.Item.Apply(calculatedDiscounts));
                }

                return appliedDiscountItems;
            }

            /// <summary>
            /// Reflects only the most recent Calculate call, and items whose sum is zero are left
            /// out.
            /// </summary>
            public IEnumerable<Pair<IDiscountItem, Pair<Guid, decimal>>> GetDiscountSums(IDishOrderEntry orderEntry)
            {
                return discountItems
                    .Where(discount => discount.DiscountSum != 0)
                    .Select(discount => Tuples.Pair(discount.Item, Tuples.Pair(orderEntry.Id, discount.DiscountSum)));
            }

            /// <summary>
            /// Items are compared pairwise in order, and the first difference decides. Zip stops at
            /// the shorter sequence, so when all compared pairs are equal the result is 0.
            /// </summary>
            public int CompareTo(DiscountsSequence other)
            {
                return discountItems
                    .Zip(other.discountItems, (x, y) => DiscountTypesComparer.Instance.Compare(x.Item.Type, y.Item.Type))
                    .FirstOrDefault(x => x != 0);
            }
        }
    }
}
