/*
 * Turns payments whose type counts as a discount into applied discount items for an order, and
 * also computes a discount percent and decides whether a discount is shown as categorized. The
 * public overloads check their arguments and narrow down to the overload that takes explicit order
 * items. That overload rejects more than one categorised payment and asks the discounts service to
 * create items for each payment. In split-by-dish mode with guest-bound prepayments, a guest whose
 * prepayments exactly equal the result sum of their dishes gets discounts built against only their
 * own items. All other guests, unbound prepayments and current payments are pooled together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Common;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
    using IxteMex.Localization.Resources;

    public static class DiscountHelper
    {
        /// <summary>
        /// Half of the smallest unit at two decimal places: 10^-2 * 0.5 = 0.005.
        /// RoundingToDecimalPlaces is a const, so it already holds 2 when this initializer runs,
        /// even though it is declared below.
        /// </summary>
        public static readonly decimal RoundingPrecision = (decimal)Math.Pow(10, -RoundingToDecimalPlaces) * 0.5m;
        public const int RoundingToDecimalPlaces = 2;

        /// <summary>
        /// Uses the order's own payment items as the current payments and otherwise behaves like
        /// the overload below.
        /// </summary>
        public static IReadOnlyCollection<IAppliedDiscountItem> GetPaymentDiscountsForOrder(
            this IBaseOrder order, Func<IPaymentItem, bool> discountPaymentsFilter,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, bool applySilently = false)
        {
            return GetPaymentDiscountsForOrder(order, order.GetPaymentItems().ToList(), discountPaymentsFilter,
                discounts, orderPrices, applySilently);
        }

        /// <summary>
        /// Prepayments are read from the order itself. From paymentItems, only those that pass the
        /// filter and have a positive sum are added to the pooled set.
        /// </summary>
        public static IReadOnlyCollection<IAppliedDiscountItem> GetPaymentDiscountsForOrder(
            this IBaseOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, Func<IPaymentItem, bool> discountPaymentsFilter,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, bool applySilently = false)
        {
            if(order == null)
            {
                throw new ArgumentNullException("order");
            }

            if(paymentItems == null)
            {
                throw new ArgumentNullException("paymentItems");
            }

            if(discountPaymentsFilter == null)
            {
                throw new ArgumentNullException("discountPaymentsFilter");
            }

            if(discounts == null)
            {
                throw new ArgumentNullException("discounts");
            }

            if(orderPrices == null)
            {
                throw new ArgumentNullException("orderPrices");
            }

            // Only prepayments tied to a guest take part in per-guest matching; prepayments with
            // no guest are added to the pooled set further down.
            var prepays = order.GetPrepayItems().Where(p => p.GuestId != null).ToList();

            bool fullSplitMode = order.PaymentSplitMode == PaymentSplitMode.SplitByDish;
            // Taxes are computed once, with the regular discounts, so every guest's dish sum and
            // every created discount use the same tax information.
            var orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);

            // если заказ разделен на несколько гостей И считается платный слитный разделенный счет...
            if (prepays.Count > 0 && fullSplitMode)
            {
                // Collects discounts for fully matched guests first, then one pooled batch for
                // everything left over. For example, guest A has dishes worth 300 and prepayments
                // of 200 + 100, so A is matched and handled alone. Guest B has dishes worth 500
                // and a prepayment of 400, so B's items and prepayment go into the pooled call.
                var discountsToReturn = new List<IAppliedDiscountItem>();
                // сгруппировать (то что в заказе) по гостям
                var itemsByGuest = order.Items.WhereNotDeleted()
                    .GroupBy(i => i.GuestId)
                    .ToDictionary(g => g.Key, g => g.ToList());
                // сгруппировать (что оплачено) по гостям
                var prepaysByGuest = prepays
                    .GroupBy(p => p.GuestId.Value)
                    .ToDictionary(g => g.Key, g => g.ToList());

                // для каждого гостя, за которого внесена предоплата
                foreach (var (guestId, guestItems, guestPrepays) in itemsByGuest
                    .Join(
                        prepaysByGuest,
                        i => i.Key,
                        p => p.Key,
                        (guestItems, guestPrepays) => (guestPrepays.Key, guestItems.Value, guestPrepays.Value))
                    .ToList())
                {
                    // посчитать сумму блюд
                    decimal sumToPrepay = guestItems
                        .WithIncludedChildren()
                        .Sum(entry => ServiceFactory.Instance.Orders.GetOrderEntryResultSum(entry, order, orderPrices, discounts, orderTaxes));
                    // что в заказе сошлось с оплаченным (разделение выявило, что предоплата равна сумме по блюдам)
                    if (guestPrepays.Sum(p => p.Sum) == sumToPrepay)
                    {
                        // создать и вернуть скидки-предоплаты
                        discountsToReturn.AddRange(GetDiscountsForPaymentsAsDiscount(
                            order,
                            guestItems,
                            guestPrepays.Where(discountPaymentsFilter).ToList(),
                            discounts, orderPrices, orderTaxes, applySilently));

                        // Removing a matched guest from both dictionaries keeps the pooled call
                        // from covering their items again or spending their prepayments twice.
                        // This is allowed here only because the join was materialized with ToList
                        // before the loop; removing from a dictionary while it is being enumerated
                        // would throw.
                        itemsByGuest.Remove(guestId);
                        prepaysByGuest.Remove(guestId);
                    }
                }
                // для остальных гостей (без равенства по сумме), как и в обычном слитном счете, собирать все внесенные предоплаты вместе
                discountsToReturn.AddRange(GetDiscountsForPaymentsAsDiscount(
                    order,
                    itemsByGuest.SelectMany(i => i.Value).ToList(),
                    prepaysByGuest.SelectMany(p => p.Value).Concat(order.GetPrepayItems().Where(p => p.GuestId == null)).Where(discountPaymentsFilter).Concat(paymentItems.Where(p => discountPaymentsFilter(p) && p.Sum > 0)).ToList(),
                    discounts, orderPrices, orderTaxes, applySilently));

                // The pooled call runs even when every guest matched. In that case it gets no
                // items but can still receive prepayments with no guest and current payments.
                return discountsToReturn;
            }

            // обычный слитный счет, все предоплаты вместе
            return GetDiscountsForPaymentsAsDiscount(
                        order,
                        ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList(),
                        order.GetPrepayItems().Where(discountPaymentsFilter).Concat(paymentItems.Where(p => discountPaymentsFilter(p) && p.Sum > 0)).ToList(),
                        discounts, orderPrices, orderTaxes, applySilently)
                .ToList();
        }        

        /// <summary>
        /// Возвращает скидки-предоплаты (для типов оплат, отмеченных как скидка)
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="discountPaymentsFilter">Фильтр оплат, учитываемых как скидки</param>
        /// <param name="regularDiscounts">Обычные скидки на заказ</param>
        /// <param name="orderPrices">Цены в заказе</param>
        /// <param name="orderTaxes">Сведения о налогах по заказу.</param>
        /// <param name="applySilently">Скидки применяются без предъявления карты лояльности</param>
        /// <returns>Список скидок-предоплат</returns>
        public static IEnumerable<IAppliedDiscountItem> GetDiscountsForPaymentsAsDiscount(this IBaseOrder order, Func<IPaymentItem, bool> discountPaymentsFilter, IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool applySilently)
        {
            if(order == null)
            {
                throw new ArgumentNullException("order");
            }

            if(discountPaymentsFilter == null)
            {
                throw new ArgumentNullException("discountPaymentsFilter");
            }

            if(regularDiscounts == null)
            {
                throw new ArgumentNullException("regularDiscounts");
            }

            if(orderPrices == null)
            {
                throw new ArgumentNullException("orderPrices");
            }

            if (orderTaxes == null)
            {
                throw new ArgumentNullException("orderTaxes");
            }

            // Unlike the main method, this takes only current payment items that pass the filter
            // and have a positive sum; prepayment items are not included.
            var discountPayments = order.GetPaymentItems().Where(p => discountPaymentsFilter(p) && p.Sum > 0).ToList();

            // Discounts are built against all included items of the order.
            return GetDiscountsForPaymentsAsDiscount(order, ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList(), discountPayments, regularDiscounts, orderPrices, orderTaxes, applySilently);
        }

        /// <summary>
        /// Создает скидки-предоплаты для предоплат.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="discountPayments">Предоплаты, которые представляются обычными скидками.</param>
        /// <param name="regularDiscounts">Обычные скидки.</param>
        /// <param name="orderPrices">Цены заказа.</param>
        /// <param name="orderTaxes">Сведения о налогах по заказу.</param>
        /// <param name="applySilently">Скидки применяются без предъявления карты лояльности</param>
        /// <returns>Перечень дисконтов-предоплат.</returns>
        public static IEnumerable<IAppliedDiscountItem> GetDiscountsForPaymentsAsDiscount(
            IBaseOrder order,
            IReadOnlyCollection<IPaymentItem> discountPayments,
            IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            bool applySilently)
        {
            if(order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (discountPayments == null)
            {
                throw new ArgumentNullException("discountPayments");
            }

            if(regularDiscounts == null)
            {
                throw new ArgumentNullException("regularDiscounts");
            }

            if (orderPrices == null)
            {
                throw new ArgumentNullException("orderPrices");
            }

            if (orderTaxes == null)
            {
                throw new ArgumentNullException("orderTaxes");
            }

            // Same as the overload above, but the caller supplies the discount payments directly.
            return GetDiscountsForPaymentsAsDiscount(order, ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList(), discountPayments, regularDiscounts, orderPrices, orderTaxes, applySilently);
        }

        public static IEnumerable<IAppliedDiscountItem> GetDiscountsForPaymentsAsDiscount(
            IBaseOrder order,
            IReadOnlyCollection<IRootOrderItem> orderItems,
            IReadOnlyCollection<IPaymentItem> discountPayments,
            IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            bool applySilently)
        {
            if(order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (orderItems == null)
            {
                throw new ArgumentNullException("orderItems");
            }

            if (discountPayments == null)
            {
                throw new ArgumentNullException("discountPayments");
            }

            if(regularDiscounts == null)
            {
                throw new ArgumentNullException("regularDiscounts");
            }

            if (orderPrices == null)
            {
                throw new ArgumentNullException("orderPrices");
            }

            if (orderTaxes == null)
            {
                throw new ArgumentNullException("orderTaxes");
            }

            // At most one payment whose type has compatible categories may be present; a second
            // one raises a BrarovoException with a localized message. This check runs as soon as
            // the method is called, not when the result is enumerated.
            if (discountPayments.Count(paymentItem => paymentItem.Type.CompatibleCategories != null) > 1)
            {
                throw new BrarovoException(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
            }

            // SelectMany is lazy, so CreatePaymentDiscountItems runs only when the result is
            // enumerated, and again on each further enumeration. The main method forces it through
            // AddRange or ToList.
            return discountPayments.SelectMany(paymentItem => ServiceFactory.Instance.Discounts.CreatePaymentDiscountItems(paymentItem, orderItems, order, regularDiscounts, orderPrices, orderTaxes, applySilently));
        }


        /// <summary>
        /// Вычислить процент скидки
        /// </summary>
        /// <param name="fullSum">Сумма без скидки</param>
        /// <param name="discountSum">Сумма скидки</param>
        /// <param name="round">Округлять до сотых</param>
        public static decimal CalculateDiscountPercent(decimal fullSum, decimal discountSum, bool round = true)
        {
            // A zero full sum returns 0 instead of dividing by zero.
            if (fullSum == 0)
                return 0;

            // Example: fullSum 300 and discountSum 50 give 16.666…, which is rounded to 16.67.
            // With round set to false the unrounded value is returned. A midpoint such as 12.345
            // rounds away from zero to 12.35.
            decimal result = discountSum / fullSum * 100;
            if (round)
                result = Math.Round(result, 2, MidpointRounding.AwayFromZero);
            return result;
        }

        /// <summary>
        /// Returns true at the first of four checks that matches; if none match, the result is
        /// false.
        /// </summary>
        public static bool ShouldDisplayAsCategorized(this IAppliedDiscountItem appliedDiscountItem)
        {
            if (appliedDiscountItem == null)
            {
                throw new ArgumentNullException("appliedDiscountItem");
            }

            if (appliedDiscountItem.Discount is IFlyerDiscountItem)
            {
                return true;
            }

            var simpleDiscountItem = appliedDiscountItem.Discount as ISimpleDiscountItem;
            // A simple discount counts as categorized only when both its entry list and its guest
            // list are set.
            if (simpleDiscountItem != null && simpleDiscountItem.ApplicableEntryIds != null && simpleDiscountItem.ApplicableGuestIds != null)
            {
                return true;
            }

            var type = appliedDiscountItem.Discount.Type;
            // A periodical type counts only when the period is matched separately for each dish.
            if(type.IsPeriodical && type.MatchPeriodForEachDish)
            {
                return true;
            }

            var cardDiscountType = type as ICardDiscountType;
            // Any other type counts only if it is a card discount type whose kind is categorized.
            return cardDiscountType != null && cardDiscountType.DiscountKind.IsCategorized;
        }
    }
}
