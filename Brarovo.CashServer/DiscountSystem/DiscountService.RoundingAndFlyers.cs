/*
 * Builds, resets and checks the order-level adjustment discounts of the discount service:
 * payment-as-discount items, rounding discounts, correction discounts and flyer discounts, plus a
 * check that payment types fit the applied discounts. RebuildRoundDiscounts is the main path. It
 * drops the rounding items from the given discounts and recomputes taxes and payment discounts
 * from what remains. It then lets a custom rounding handler decide, or else adds a per-unit
 * rounding item and then a sum rounding item. The rounding creators share one pattern: find the
 * service fee, take its single discount type, build an item, spread amounts with CalculateBySum
 * over entry costs from GetOrderEntryCost, then Apply. Builder methods change the order in place,
 * while the creators return new items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Enums;
using IDiscountService = Brarovo.CashServer.Services.IDiscountService;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Repositories.MutableRepositoriesCreators;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Log;
using Brarovo.CashServer.Services.Repositories.Providers.Orders;
using Brarovo.Framework.Common.Linq;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services.Data.CashPayment;
using Brarovo.CashServer.Services.Extensions.CashPaymentExtensions;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Repositories.MutableRepositoriesCreators.Orders;
using Brarovo.CashServer.Configs.Classes.CashServerConfig;
using ValidationException = Brarovo.CashServer.Data.ValidationException;

namespace Brarovo.CashServer.DiscountSystem
{
    internal sealed partial class DiscountService : ServiceBase, IDiscountService
    {
        /// <summary>
        /// The discount item must already be in the builder's discounts. A null ApplicableEntryIds
        /// returns early and leaves the order unchanged; otherwise the item is replaced by its
        /// CreateNonSelectiveCopy.
        /// </summary>
        public void ResetApplicableEntries(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (discountItem == null)
            {
                throw new ArgumentNullException(nameof(discountItem));
            }
            if (!orderBuilder.Discounts.Items.Contains(discountItem))
            {
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first.", nameof(discountItem));
            }

            var entries = discountItem.ApplicableEntryIds;
            if (entries == null)
            {
                return;
            }
            var nonSelectiveDiscountItem = discountItem.CreateNonSelectiveCopy();
            orderBuilder.Discounts.Remove(discountItem);
            orderBuilder.Discounts.Add(nonSelectiveDiscountItem);

            // The swap happens for any non-null list, but the deletion event fires only when the
            // list named entries. The event carries the original item and the entries it covered,
            // and it fires after the swap.
            if (entries.Count > 0)
            {
                OrderEventHelper.FireOrderDiscountDeleted(orderBuilder, discountItem.AuthData?.User, discountItem, GetOrderEntries(orderBuilder.Items, entries), null);
            }
        }

        /// <summary>
        /// Создает скидку по оплате.
        /// </summary>
        /// <param name="paymentItem">Оплата, на основе которой будет создана скидка.</param>
        /// <param name="orderItems">Позиции заказа.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="regularDiscounts">Обычные скидки по позициям в заказе, с учетом которых рассчитывается цена без скидки по оплате.</param>
        /// <param name="orderPrices">Цены позиций в заказе.</param>
        /// <param name="orderTaxes">Информация о налоге в заказе.</param>
        /// <param name="applySilently">Будет ли скидка применена "тихо", без фиксации события OrderDiscountApplied.</param>
        public IEnumerable<IAppliedDiscountItem> CreatePaymentDiscountItems(IPaymentItem paymentItem, IReadOnlyCollection<IRootOrderItem> orderItems, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool applySilently)
        {
            if (paymentItem == null)
            {
                throw new ArgumentNullException(nameof(paymentItem));
            }
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (regularDiscounts == null)
            {
                throw new ArgumentNullException(nameof(regularDiscounts));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (orderTaxes == null)
            {
                throw new ArgumentNullException(nameof(orderTaxes));
            }
            // Only payments for which IsDiscount holds and whose type is an INonCashPaymentType
            // are accepted, because the discount type comes from that payment type's
            // ReplaceDiscount.
            if (!paymentItem.IsDiscount())
            {
                throw new ArgumentException("Only processed as discount or fiscalized as discount payments supported.", nameof(paymentItem));
            }
            INonCashPaymentType paymentType = paymentItem.Type as INonCashPaymentType;
            if (paymentType == null)
            {
                throw new ArgumentException("Only INonCashPaymentType payments supported.", nameof(paymentItem));
            }

            // A single deleted entry in the collection rejects the whole call, so callers must
            // filter deleted items out first.
            if (orderItems.Any(i => i.IsDeleted()))
            {
                throw new ArgumentException("Payment discounts can only be applied to non-deleted order items.");
            }

            var discountType = paymentType.ReplaceDiscount;

            // A payment type with no ReplaceDiscount configured fails with a localized message
            // that names the payment type.
            if (discountType == null)
            {
                throw new BrarovoException(string.Format(DiscountCardLocalResources.PaymentAsDiscountTypeNotSet, paymentType.Name));
            }

            // The discount amount is the full payment sum.
            var paymentDiscount = new PaymentDiscountItem(discountType, paymentItem, paymentItem.Sum, null, null);
            // Apply spreads that sum over the items, weighting each entry by its VAT-inclusive
            // cost after the regular discounts, using that entry's price and tax category. The one
            // applied item is returned as a sequence.
            return
                paymentDiscount
                    .Apply(
                        orderItems,
                        orderEntry => Services.Orders.GetOrderEntryCostWithVat(orderEntry, orderPrices[orderEntry].Cost, order, orderTaxes[orderEntry].TaxCategory, regularDiscounts),
                        applySilently)
                    .AsSequence();
        }

        /// <summary>
        /// Returns null when no rounding-down service fee is found, so rounding by sum is optional,
        /// unlike the custom rounding path.
        /// </summary>
        private IAppliedDiscountItem CreateRoundSumDiscountItemIfRequired(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (appliedDiscounts == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscounts));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (orderTaxes == null)
            {
                throw new ArgumentNullException(nameof(orderTaxes));
            }

            var service = TryGetRoundingDownServiceFee();
            if (service == null)
            {
                return null;
            }

            // The rounding discount is the fractional part of the result sum, after currency-specific
            // rounding; a whole or negative total gets no rounding discount.
            var resultSum = _orderService.GetResultSum(order, orderPrices, appliedDiscounts, orderTaxes);
            // Example: a result sum of 123.47 leaves 0.47, which becomes the discount and brings
            // the total to 123. A result sum of -5.30 gives -5.30 - (-5) = -0.30, so no item is
            // made.
            var currentResultSum = (resultSum - decimal.Truncate(resultSum)).CurrencySpecificMoneyRound(false);
            if (currentResultSum <= 0)
            {
                return null;
            }

            var now = DateTime.Now;
            // Single throws unless the fee maps exactly one discount type.
            var discount = service.DiscountTypeToService.Single();
            var discountItem = new RoundSumDiscountItem((IServiceFeeDiscountType)discount.Key, DiscountSource.Plugin, null, discount.Value);

            // The item's total is fixed first. CalculateBySum then splits it across all order
            // items by their cost after the discounts already applied, using the same instant for
            // both time arguments.
            discountItem.SetSum(currentResultSum);
            var resultDiscounts = discountItem.CalculateBySum(order.Items, appliedDiscounts, x => GetOrderEntryCost(x, orderPrices, appliedDiscounts), now, now);
            return discountItem.Apply(resultDiscounts);
        }

        /// <summary>
        /// The ToList snapshot is needed because removing items while iterating the live discount
        /// collection would change the sequence being enumerated. Every correction item is removed,
        /// and each removal is traced.
        /// </summary>
        public void RemoveCorrectionDiscountItemsIfNeed(IBaseOrderBuilder orderBuilder)
        {
            orderBuilder.Discounts.Items.OfType<ICorrectionDiscountItem>().ToList().ForEach(x =>
            {
                orderBuilder.Discounts.Remove(x);
                Log.Trace($"Correction discount item {x.Type.Id} with sum {x.UserSum} removed from order {orderBuilder.ToLogString()}.");
            });
        }
        /// <summary>
        /// Zero is rejected. A positive value uses the CORRECTION_DOWN discount type and a negative
        /// value the CORRECTION_UP type, and the signed value is stored on the item as given.
        /// </summary>
        public void AddCorrectionDiscountItem(IBaseOrderBuilder orderBuilder, decimal correctionValue)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (correctionValue == 0)
            {
                throw new ArgumentOutOfRangeException($"Cannot add discount item for order {orderBuilder.ToLogString()} because {nameof(correctionValue)} is 0.");
            }

            var correctionDiscount = new CorrectionDiscountItem(_entitiesManager.ServerEntities.Get<IServiceFeeDiscountType>(correctionValue > 0 ? PredefinedGuids.DISCOUNT_TYPE_CORRECTION_DOWN_GUID.Id : PredefinedGuids.DISCOUNT_TYPE_CORRECTION_UP_GUID.Id), correctionValue);
            orderBuilder.Discounts.Add(correctionDiscount);
            Log.Trace($"Correction discount item {correctionDiscount.Type.Id} with correction value {correctionDiscount.UserSum} added for order {orderBuilder.ToLogString()}.");
        }

        /// <summary>
        /// Unlike the sum variant, this method has no null fallback when the rounding-down fee is
        /// missing. The caller passes the handler's value with its sign flipped, so a handler
        /// result of 0.3 arrives here as -0.3.
        /// </summary>
        private IAppliedDiscountItem CreateCustomRoundingDiscountItem(decimal discountSum, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (appliedDiscounts == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscounts));
            }
            if (discountSum == 0)
            {
                throw new ArgumentException(nameof(discountSum));
            }

            var now = DateTime.Now;
            // Single throws unless exactly one non-deleted service fee uses the rounding-down strategy,
            // and that fee has exactly one discount type.
            var discount = _entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(s => s.Strategy == ServiceFeeStrategyMode.RoundingDownOrderSum).Single().DiscountTypeToService.Single();
            var discountItem = new RoundSumDiscountItem((IServiceFeeDiscountType)discount.Key, DiscountSource.Plugin, null, discount.Value);

            discountItem.SetSum(discountSum);
            var resultDiscounts = discountItem.CalculateBySum(order.Items, appliedDiscounts, x => GetOrderEntryCost(x, orderPrices, appliedDiscounts), now, now);
            return discountItem.Apply(resultDiscounts);
        }

        /// <summary>
        /// Returns null when no per-unit rounding fee exists or when CalculateBySum finds nothing
        /// to round. No total is set beforehand, so the amounts come wholly from CalculateBySum.
        /// </summary>
        private IAppliedDiscountItem CreateRoundPricePerUnitDiscountItemIfRequired(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (appliedDiscounts == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscounts));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            var service = TryGetRoundingPricePerUnitServiceFee();
            if (service == null)
            {
                return null;
            }

            var now = DateTime.Now;
            var discount = service.DiscountTypeToService.Single();
            var discountItem = new RoundPricePerUnitDiscountItem((IServiceFeeDiscountType)discount.Key, DiscountSource.Plugin, null, discount.Value);

            var resultDiscounts = discountItem.CalculateBySum(order.Items, appliedDiscounts, x => GetOrderEntryCost(x, orderPrices, appliedDiscounts), now, now);
            if (resultDiscounts.IsEmpty())
            {
                return null;
            }
            return discountItem.Apply(resultDiscounts);
        }

        public IEnumerable<IAppliedDiscountItem> RebuildRoundDiscounts(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderPrices orderPrices)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (orderDiscounts == null)
            {
                throw new ArgumentNullException(nameof(orderDiscounts));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            // Despite its name, this list keeps every discount that is not a rounding discount.
            // Earlier rounding items are therefore discarded and rebuilt, and new rounding items
            // are appended to this list, which is what the method returns.
            var roundDiscounts = orderDiscounts.Where(discountItem => !discountItem.IsRoundDiscount()).ToList();
            // Taxes are computed without any rounding items, so rounding does not feed back into
            // tax calculation.
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, roundDiscounts);
            // Payment-as-discount items are not returned. They are only passed as extra applied
            // discounts to the rounding creators, so rounding works on the sum left after those
            // payments.
            var paymentsAsDiscounts = order.GetDiscountsForPaymentsAsDiscount(x => x.IsDiscount(), roundDiscounts, orderPrices, orderTaxes, true).ToList();

            // A handler result overrides all built-in rounding. A zero result means no rounding
            // item at all, and null falls through to the standard rules below.
            var customRoundingSum = Services.ApiExtensions.TryCallCustomRoundingHandler(order, orderPrices, orderTaxes, roundDiscounts, paymentsAsDiscounts);
            if (customRoundingSum.HasValue)
            {
                if (customRoundingSum.Value != 0)
                {
                    roundDiscounts.Add(CreateCustomRoundingDiscountItem(-customRoundingSum.Value, order, roundDiscounts, orderPrices));
                }
                return roundDiscounts;
            }

            decimal processedExternalSum = order.ProcessedExternallyPaymentsSum();
            decimal resultSum = Services.Orders.GetResultSum(order, orderPrices, roundDiscounts, orderTaxes);
            // Example: 100 paid externally against a result of 99.50 returns without rounding,
            // because the external payments already cover the order.
            if (processedExternalSum >= resultSum)
            {
                return roundDiscounts;
            }

            // Per-unit rounding runs first and is added to the list, so the sum rounding below is
            // computed on prices that are already rounded per unit.
            var discountItem1 = CreateRoundPricePerUnitDiscountItemIfRequired(order, roundDiscounts.Concat(paymentsAsDiscounts).ToList(), orderPrices);
            if (discountItem1 != null)
            {
                roundDiscounts.Add(discountItem1);
            }

            if (_configService.CashServerConfig.UseRoundSumDiscountOnlyForCashPayments)
            {
                // Payments counted here are prepayments, payments with currency info and non-cash
                // payments. If every payment qualifies, sum rounding is skipped, and this also
                // holds for an order with no payments, where both counts are 0.
                var paymentItems = order.Payments.Where(
                    p => p.Prepay || p.CurrencyInfo != null || !p.Type.IsCash()).ToList();
                if (order.Payments.Count == paymentItems.Count)
                {
                    return roundDiscounts;
                }
                decimal paymentItemsSum = paymentItems.Sum(x => x.Sum);
                // The result sum is recomputed because the per-unit item may have changed it.
                // Rounding is skipped when the counted payments already cover the new sum.
                resultSum = Services.Orders.GetResultSum(order, orderPrices, roundDiscounts, orderTaxes);
                if (paymentItemsSum >= resultSum)
                {
                    return roundDiscounts;
                }
            }

            // The sum rounding sees both the per-unit item and the payment-as-discount items.
            var discountItem = CreateRoundSumDiscountItemIfRequired(order,
                roundDiscounts.Concat(paymentsAsDiscounts).ToList(), orderPrices, orderTaxes);
            if (discountItem != null)
            {
                roundDiscounts.Add(discountItem);
            }

            return roundDiscounts;
        }

        public IOrderDeletionMethod GetFlyerDeletionMethod(IBaseOrder order, IDishOrderEntry orderEntry)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (orderEntry == null)
            {
                throw new ArgumentNullException(nameof(orderEntry));
            }
            // Orders in NEW status, and deleted orders that were not storned, yield no deletion
            // method.
            if (order.Status == OrderStatus.NEW || (order.Status == OrderStatus.DELETED && !order.IsStorned()))
            {
                //Can't remove in New or Deleted orders
                return null;
            }

            // Only fixed applied discounts with a nonzero amount on this entry are considered.
            // SingleOrDefault throws if two or more flyer items touch the entry, and gives null
            // when none do.
            var discountType = (IFlyerDiscountType)order.Discounts.FixedAppliedDiscounts.Where(appliedDiscount => appliedDiscount.GetDiscountSumFor(orderEntry) != 0)
                .Select(appliedDiscount => appliedDiscount.Discount)
                .OfType<IFlyerDiscountItem>()
                .Select(discountItem => discountItem.Type)
                .SingleOrDefault();

            if (discountType == null)
            {
                //dish doesn't have a flyer discount
                return null;
            }

            // The deletion method takes its removal type and name from the flyer discount type.
            return _orderService.CreateCafeDeletionMethod(discountType.RemovalType, discountType.Name);
        }

        public void ResetFlyers(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            // Only product item builders carry a flyer discount, and only those with one set are
            // changed. Other items are left untouched.
            foreach (var flyerDiscountItemBuilder in orderBuilder.Items.OfType<IProductOrderItemBuilder>().Where(item => item.FlyerDiscount != null))
            {
                flyerDiscountItemBuilder.FlyerDiscount = null;
            }
        }

        public void ValidateOrder(IBaseOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The first payment type for which TryGetIncompatibleDiscountType returns a discount
            // type raises a localized ValidationException naming both. An order without payments
            // always passes.
            foreach (var paymentType in order.GetPaymentItems().Select(i => i.Type))
            {
                var discountType = TryGetIncompatibleDiscountType(order.Discounts.FixedAppliedDiscounts, paymentType);
                if (discountType != null)
                {
                    throw new ValidationException(string.Format(CommonUILocalResources.PaymentTypeAndDiscountAreIncompatible, paymentType.Name, discountType.Name));
                }
            }
        }
    }
}
