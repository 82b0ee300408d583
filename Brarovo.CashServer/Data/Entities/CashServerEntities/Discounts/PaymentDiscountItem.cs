/*
 * Builds an automatic discount tied to a payment item. Its sum comes in one of two forms: a single
 * total that is spread over the order when it is applied, or a set of sums already broken down by
 * order entry. The constructor builds a new card discount type that keeps the source type's Id and
 * print settings but takes its name from the payment type, optionally through a format string.
 * Apply chooses a branch by which form was given. DistributeDiscountSum splits a total across the
 * dishes the payment type accepts, and its results are rounded so they add up to the total. Only
 * the order-level Apply is supported; the per-entry Calculate and Apply by sums both throw.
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
    /// Provides support for payment-based discount sums.
    /// </summary>
    public sealed class PaymentDiscountItem : IDiscountItem
    {
        private readonly IPaymentItem paymentItem;
        private readonly ICardDiscountType discountType;
        private readonly string paymentTypeNameFormat;
        /// <summary>
        /// At most one of discountSum and discountSums is set. If both are null, Apply produces an
        /// empty result.
        /// </summary>
        private readonly decimal?                                               discountSum;
        private readonly IReadOnlyDictionary<Guid, DiscountSumAndAmount> discountSums;

        private PaymentDiscountItem()
        {
        }

        public PaymentDiscountItem(
            ICardDiscountType sourceDiscountType,
            IPaymentItem paymentItem,
            decimal? discountSum,
            IReadOnlyDictionary<Guid, DiscountSumAndAmount> discountSums,
            String paymentTypeNameFormat = null)
        {
            if (sourceDiscountType == null)
            {
                throw new ArgumentNullException(nameof(sourceDiscountType));
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            if (discountSum != null && discountSums != null)
            {
                throw new ArgumentException(
                    "Specify either legacy total discount sum (discountSum) or broken down discount sum (discountSums).");
            }

            if (discountSum != null && discountSum < 0m)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(discountSum), discountSum, "Discount sum must be greater than or equal to zero.");
            }

            // Every broken-down sum must be zero or more. The first negative value is reported in
            // the exception.
            if (discountSums != null && discountSums.Values.Any(s => s.DiscountSum < 0m))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(discountSums), discountSums.Values.First(s => s.DiscountSum < 0m),
                    "Discount sum must be greater than or equal to zero.");
            }

            this.paymentItem               = paymentItem;
            this.discountSum               = discountSum;
            this.discountSums              = discountSums;
            this.paymentTypeNameFormat     = paymentTypeNameFormat;

            // With a format such as "{0} discount", the payment type's name is put in place of
            // {0}. Without a format, the payment type's name is used as is.
            var newDiscountTypeName = paymentTypeNameFormat != null
                ? String.Format(paymentTypeNameFormat, paymentItem.Type.Name)
                : paymentItem.Type.Name;

            // Clone passes this derived type back in as the source. The copy keeps the same Id and
            // print settings, and it gets the same name again because the name always comes from
            // the payment item.
            discountType = new CardDiscountType(
                sourceDiscountType.Id,
                newDiscountTypeName,
                0,
                sourceDiscountType.NumOfPrintedDigits,
                paymentItem.Type.CompatibleCategories != null,
                sourceDiscountType.PrintDetailedInPrecheque
            );
        }

        public IBaseDiscountType Type => discountType;

        public DiscountSource Source => DiscountSource.Auto;

        public IAuthData AuthData => null;

        public bool ApplyBeforeExcludedVat => false;

        public IReadOnlyDictionary<Guid, DiscountSumAndAmount> DiscountSums => discountSums;

        public IAppliedDiscountItem Apply(
            IEnumerable<IRootOrderItem> orderItems,
            Func<IDishOrderEntry, decimal> getAllocationCost,
            bool applySilently)
        {
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }

            if (getAllocationCost == null)
            {
                throw new ArgumentNullException(nameof(getAllocationCost));
            }

            // A total sum is spread over the order at apply time. Broken-down sums are used as
            // given, ignoring the order items and the cost function.
            if (discountSum != null)
            {
                var discountSums = DistributeDiscountSum(
                    discountSum.Value,
                    paymentItem.Type,
                    orderItems,
                    getAllocationCost,
                    applySilently);
                return new AppliedPaymentDiscountItem(this, discountSums);
            }
            else
            {
                // Only the DiscountSum part of each entry is kept and keyed by entry Id. The
                // amounts are dropped.
                var discountSums = this.discountSums
                    ?.ToDictionary(x => x.Key, x => x.Value.DiscountSum);
                if (discountSums == null)
                {
                    discountSums = new Dictionary<Guid, decimal>();
                }
                return new AppliedPaymentDiscountItem(this, discountSums);
            }
        }

        /// <summary>
        /// Распределяет сумму скидки по блюдам заказа, совместимым с типом оплаты.
        /// </summary>
        /// <param name="discountsSum">Распределяемая сумма скидки.</param>
        /// <param name="paymentType">Тип оплаты, от него зависит, к каким категориям товаров применять скидку.</param>
        /// <param name="orderItems">Элементы заказа, на которые распределяется скидка.</param>
        /// <param name="getAllocationCost">Функция получения стоимости из OrderAllocation и OrderCookingPosition.</param>
        /// <param name="applySilently">Что делать, если сумма скидки больше стоимости заказа: отбросить ошибку или распределить на все блюда в заказе.</param>
        private static Dictionary<Guid, decimal> DistributeDiscountSum(
            decimal                                   discountsSum,
            IPaymentType                              paymentType,
            IEnumerable<IRootOrderItem>               orderItems,
            Func<IDishOrderEntry, decimal>            getAllocationCost,
            bool                                      applySilently)
        {
            // Nested children count as separate entries. Entries whose category the payment type
            // is incompatible with, and entries with a cost of zero or less, get no share.
            var allocationCosts = orderItems
                .WithIncludedChildren()
                .Select(orderEntry => new
                {
                    orderEntry.Id,
                    orderEntry.Category,
                    Cost = getAllocationCost(orderEntry)
                })
                .Where(orderEntry => !paymentType.IsIncompatibleWithCategory(orderEntry.Category) && orderEntry.Cost > 0m)
                .ToDictionary(orderEntry => orderEntry.Id, orderEntry => orderEntry.Cost);

            // If no dish qualifies, the empty dictionary is returned and no discount is allocated.
            if (allocationCosts.IsEmpty())
            {
                return allocationCosts;
            }

            var allocationCost = allocationCosts.Values.Sum();
            // When applySilently is true, a sum larger than the cost goes on: every entry is
            // capped at its own cost below, so the total applied equals the order cost and the
            // excess is left unallocated.
            if (discountsSum > allocationCost && !applySilently)
            {
                throw new InvalidOperationException(
                    string.Format("Cannot apply discount sum {0} to order items with cost {1}.",
                    discountsSum,
                    allocationCost));
            }

            // skip allocations if discount sum covers order cost exactly
            if (discountsSum == allocationCost)
            {
                // The cost dictionary itself is the result here, so each entry's discount equals
                // its full cost.
                return allocationCosts;
            }

            // calculate rounded allocations summing up to the discount sum
            var factor = discountsSum / allocationCost;

            // Example: a sum of 10 over three entries costing 10 each gives a factor of 1/3. If
            // rounding is to two decimals, each entry first gets 3.33, and 0.01 is left over for
            // the next loop. Each share is capped at the entry's cost and at what remains.
            var discountsSumRemainder = discountsSum;
            var discountSums = new Dictionary<Guid, decimal>();
            foreach (var allocationPair in allocationCosts)
            {
                var entrySum = Math.Min(
                    Math.Min(CurrencyHelper.CurrencySpecificMoneyRound(allocationPair.Value * factor), allocationPair.Value),
                    discountsSumRemainder);
                discountsSumRemainder -= entrySum;
                discountSums[allocationPair.Key] = entrySum;
            }

            // distribute allocations remainder over allocations
            if (discountsSumRemainder == 0)
            {
                return discountSums;
            }

            // Leftover cents go, in enumeration order, to entries not yet fully discounted, and
            // each takes no more than its uncovered cost. In the example, the first entry rises to
            // 3.34.
            var uncoveredEntries = allocationCosts.Where(pair => pair.Value > discountSums[pair.Key]) ;
            foreach (var pair in uncoveredEntries)
            {
                var remainder = Math.Min(pair.Value - discountSums[pair.Key], discountsSumRemainder);
                discountsSumRemainder -= remainder;
                discountSums[pair.Key] += remainder;
            }

            return discountSums;
        }

        public decimal Calculate(
            IDishOrderEntry orderEntry,
            IRootOrderItem parent,
            DateTime printTime,
            DateTime prechequeTime,
            decimal entryCost,
            decimal discountSumLimit)
        {
            // Payment discounts are not calculated per entry.
            throw new NotSupportedException();
        }

        public IAppliedDiscountItem Apply(IEnumerable<Pair<Guid, decimal>> _)
        {
            throw new NotSupportedException();
        }

        public object Clone()
        {
            return new PaymentDiscountItem(this.discountType, this.paymentItem, discountSum, discountSums, paymentTypeNameFormat);
        }

        public IPaymentItem TryGetDiscountPaymentItem()
        {
            return GetDiscountPaymentItem();
        }

        public IPaymentItem GetDiscountPaymentItem()
        {
            return paymentItem;
        }

        /// <summary>
        /// Two payment discounts match when both their discount type and their payment type are
        /// equal. The sums are not compared.
        /// </summary>
        public bool Equals(IDiscountItem other)
        {
            var discountItem = other as PaymentDiscountItem;
            if (discountItem == null)
            {
                return false;
            }

            return Equals(Type, discountItem.Type) && Equals(paymentItem.Type, discountItem.paymentItem.Type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var discountItem = obj as PaymentDiscountItem;
            if (discountItem == null)
            {
                return false;
            }

            // Since the class is sealed, this check only passes for the same class.
            if (discountItem.GetType() != GetType())
            {
                return false;
            }

            return Equals(discountItem);
        }

        /// <summary>
        /// Only Type is hashed, which Equals compares, so equal items get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
