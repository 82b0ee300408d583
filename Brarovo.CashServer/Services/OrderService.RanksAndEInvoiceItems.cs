/*
 * Works out rank and position numbers for order items and waiter orders, marks items as printed
 * and cooking-started, creates records for removed items, and builds e-invoice item lists for an
 * order. Item ranks are counted per guest, and items and combos share one sequence. Printing and
 * cooking use one timestamp and one peak-time check per call. E-invoice items are built from the
 * order's prices, taxes, discounts and payment discounts. If an API extension handler is
 * registered, it may replace that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Services {
    

    /// <summary>
    /// Serivce for manage orders on CashServer side.
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Get max order rank in order and plus one.
        /// </summary>
        /// <param name="orderBuilder">Order builder.</param>
        /// <param name="itemOwnerId">Order item owner.</param>
        /// <returns>Max order item rank in order and plus one.</returns>
        public int GetNextOrderItemOrderRank(IBaseOrderBuilder orderBuilder, Guid itemOwnerId)
        {
            // Starting at -1 makes a guest with no items or combos get rank 0.
            var result = -1;
            // Items and combos share one rank sequence, so a guest with item ranks {0, 2} and
            // combo rank {5} gets 6.
            var orderItemRanks = orderBuilder.Items
                .Where(i => i.GuestId == itemOwnerId)
                .Select(i => i.OrderRank)
                .Concat(orderBuilder.Combos
                    .Where(c => c.GuestId == itemOwnerId)
                    .Select(i => i.OrderRank))
                .ToList();
            // Taking the max with -1 means that if every rank is negative the result is still 0.
            result = orderItemRanks.Any() ? Math.Max(orderItemRanks.Max(), result) : result;

            return result + 1;
        }

        /// <summary>
        /// Returns rank of group choice binding.
        /// </summary>
        /// <param name="modifierProductGroup">Modifier product group.</param>
        /// <param name="fixedGroupModifiers">List of fixed group choice bindings.</param>
        /// <exception cref="ArgumentNullException"><c>modifierProductGroup</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><c>fixedGroupModifiers</c> is <c>null</c>.</exception>
        public int GetGroupChoiceBindingRank(
            IProductGroup modifierProductGroup, IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers)
        {
            if (modifierProductGroup == null) {
                throw new ArgumentNullException("modifierProductGroup");
            }

            if (fixedGroupModifiers == null) {
                throw new ArgumentNullException("fixedGroupModifiers");
            }

            // Single throws if no binding matches the group or more than one does. On interface
            // types, == compares references.
            return fixedGroupModifiers.Single(m => m.ProductGroup == modifierProductGroup).Rank;
        }

        /// <summary>
        /// Mark to print and start cooking to cooking items.
        /// </summary>
        /// <param name="orderBuilder">Order builder.</param>
        /// <param name="itemsToPrint">Order items to print.</param>
        /// <param name="itemsToStartCooking">Order items to cooking.</param>
        /// <param name="forcedCookingStarted">Forced cooking items to cooking.</param>
        /// <param name="user">User who produced the action.</param>
        private void MarkPrintedAndSetCookingStarted(IBaseOrderBuilder orderBuilder,
            List<IRootOrderItemBuilder> itemsToPrint,
            List<ICookingOrderItemBuilder> itemsToStartCooking, bool forcedCookingStarted,
            IUser user = null) {
            if (orderBuilder == null) {
                throw new ArgumentNullException("orderBuilder");
            }

            if (itemsToPrint == null) {
                throw new ArgumentNullException("itemsToPrint");
            }

            if (itemsToStartCooking == null) {
                throw new ArgumentNullException("itemsToStartCooking");
            }

            // One timestamp and one peak-time check are shared by every print time and cooking
            // start in this call, so a batch carries equal times.
            var now = DateTime.Now;
            var isTimePeak = Services.CookingTime.IsTimePeakNow();
            List<ICookingOrderItemBuilder> cookingOrderItemBuilders;
            List<IRootOrderItemBuilder> restOrderItemBuilders;
            // Only the first list goes through serve-group numbering, service cheque printing and
            // stock release. The second list only gets its print time.
            itemsToPrint.Split(out cookingOrderItemBuilders, out restOrderItemBuilders);

            if (cookingOrderItemBuilders.Any()) {
                // Serve group numbers are fetched once for the whole batch and looked up per item
                // below.
                var serveGroupNumber = orderBuilder.GetNextServeGroupNumbers(isTimePeak);

                foreach (ICookingOrderItemBuilder cookingOrderItem in cookingOrderItemBuilders) {
                    cookingOrderItem.ServeGroupNumber = serveGroupNumber[cookingOrderItem];
                    cookingOrderItem.PrintTime = now;
                    // The pending auto-print delay is cleared because the item is printed now.
                    cookingOrderItem.AutoServicePrintDelayStart = null;
                }

                // The cheque event fires after print times and serve groups are set, and stock is
                // released after it.
                FireServiceChequePrintEventFor(orderBuilder, cookingOrderItemBuilders, user);
                Services.ProductStocks.ReleaseProducts(cookingOrderItemBuilders.OfType<IProductOrderItemBuilder>());
            }

            foreach (IRootOrderItemBuilder rootOrderItem in restOrderItemBuilders) {
                rootOrderItem.PrintTime = now;
            }

            if (itemsToStartCooking.Any()) {
                // The last argument is true for every item unless cooking was forced. When forced,
                // only items with Course below 2 get true, so a forced course-2 item gets false.
                itemsToStartCooking.ForEach(orderItem => SetCookingStarted(orderItem, now, isTimePeak,
                    !forcedCookingStarted || orderItem.Course < 2));
                // Serve groups are recomputed after every item has its cooking start set.
                orderBuilder.UpdateServeGroupNumbers(itemsToStartCooking);
            }
        }

        /// <summary>
        /// Create and return product order item removed from order.
        /// </summary>
        /// <param name="item">Product order item.</param>
        /// <param name="waiter">Waiter.</param>
        /// <param name="cookingPlaceType">Cooking place type.</param>
        /// <param name="cookingPlace">Restaurant section (<see cref="IRestaurantSection"/>).</param>
        /// <param name="orderType">Order type.</param>
        /// <param name="orderPrices">Order prices.</param>
        /// <param name="orderTaxes">Order taxes.</param>
        /// <param name="parentId">unique id of parent of the order item to remove.</param>
        /// <param name="commonModifierUsageRate">Applied modifier usage rate.</param>
        /// <param name="isSecondaryCommonModifier">Is secondary common modifier.</param>>
        /// <returns>IRemovedOrderItem instance.</returns>
        private IRemovedOrderItem CreateRemovedOrderItem(IDishOrderEntry item, IUser waiter,
            ICookingPlaceType cookingPlaceType, IRestaurantSection cookingPlace, IOrderType orderType,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, Guid? parentId = null,
            decimal commonModifierUsageRate = 1m, bool isSecondaryCommonModifier = false) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            // Tax and price data are read per item. A missing VAT sum becomes zero.
            var vatPercent = orderTaxes[item].VatPercent;
            var vatSum = orderTaxes[item].VatSum?.Total ?? decimal.Zero;
            // The usage rate scales price, cost and amount together. A price of 100 with rate 0.5
            // gives 50. Only price and cost are rounded, with the secondary flag passed to the
            // rounding, while the amount stays unrounded.
            var priceWithDiscount = orderPrices[item].Price * commonModifierUsageRate;
            var costWithDiscount = orderTaxes[item].CostWithVat * commonModifierUsageRate;
            var amount = item.Amount * commonModifierUsageRate;

            // The cast gives null for entries that are not product items, so size and comment are
            // then passed as null.
            var productOrderItem = item as IProductOrderItem;

            var removedOrderItem = new Brarovo.CashServer.Data.Orders.RemovedOrderItem(
                    item.Id,
                    item.Dish,
                    item.DishCustomName,
                    amount,
                    vatPercent,
                    vatSum,
                    orderTaxes[item].LocalTaxes?.GetTaxes(),
                    CurrencyHelper.CurrencySpecificMoneyRound(priceWithDiscount, isSecondaryCommonModifier),
                    CurrencyHelper.CurrencySpecificMoneyRound(costWithDiscount, isSecondaryCommonModifier),
                    waiter,
                    item.ItemSaleEventId,
                    (item as IChoiceBindingEntry)?.ItemSaleEventIdSecondary,
                    isSecondaryCommonModifier,
                    cookingPlaceType,
                    cookingPlace,
                    (item as IProductOrderItem)?.Comment?.Comment,
                    productOrderItem?.ProductSize,
                    parentId
                    );
            return removedOrderItem;
        }

        /// <summary>
        /// Gets the free waiter position.
        /// </summary>
        /// <param name="waiter">The waiter.</param>
        /// <returns>Position</returns>
        /// <exception cref="System.ArgumentNullException">waiter</exception>
        private int GetFreeWaiterPosition(IUser waiter)
        {
            if (waiter == null)
            {
                throw new ArgumentNullException("waiter");
            }

            // Only open orders of this waiter with a position of 0 or more count. Positions below
            // zero are left out.
            var waiterOrderPositions = GetAllNotDeletedOrders()
                .OfType<ICommonOrderEntity>()
                .Where(o => o.Status.IsOpenStatus() && o.Waiter == waiter && o.PositionInWaiterOrders > -1)
                .Select(p => p.PositionInWaiterOrders)
                .ToList();

            // A waiter with no placed open orders starts at position 0.
            if (waiterOrderPositions.IsEmpty())
            {
                return 0;
            }

            var maxWaiterOrderPosition = waiterOrderPositions.Max();

            // Positions are grouped into blocks of 12, and the smallest free slot in any occupied
            // block is returned. For {0, 1, 2, 13}, blocks 0 and 1 give 0..23, so the result is 3.
            // If every slot in the used blocks is taken, as with 0..11, the result is the max plus
            // one, 12.
            return waiterOrderPositions
                .Select(i => i / 12)
                .Distinct()
                .SelectMany(existingGroup => Enumerable.Range(existingGroup * 12, 12))
                .Except(waiterOrderPositions)
                .DefaultIfEmpty(maxWaiterOrderPosition + 1)
                .Min();
        }

        /// <summary>
        /// Local transaction manager.
        /// </summary>
        private static ILocalTransactionManager LocalTransactionManager => DiHelper.Container.Resolve<ILocalTransactionManager>();

        /// <summary>
        /// Метод для формирования списка <see cref="VatInvoiceOrderItem"/> по заказу.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="guestAndPayments">Гости со своими платежами по чеку.</param>
        /// <param name="selectedGuestId">Id гостя, для которого формируется список позиций. Null для итогов по заказу.</param>
        /// <param name="orderPrices">Расчёт цен заказа.</param>
        /// <param name="discounts">Скидки заказа.</param>
        /// <param name="orderTaxes">Налоги и сборы заказа.</param>
        public IReadOnlyCollection<VatInvoiceOrderItem> BuildEInvoiceOrderItems(
            IBaseOrderEntity order,
            IReadOnlyCollection<(Guid? GuestId, decimal TotalGuestPaySum)> guestAndPayments,
            Guid? selectedGuestId,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderTaxes orderTaxes) {
            // Only the order is checked for null. guestAndPayments is used below without a check.
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // At least one of the two VAT invoice parameter sets must exist, or no items can be
            // built.
            if (!order.HasVatInvoiceParameters()) {
                throw new InvalidOperationException(
                    $"Cannot create EInvoice order items for order {order.ToLogString()} because order has none of {nameof(IxteMex.Api.Data.Orders.IOrder.VatInvoiceParameters)} and {nameof(IxteMex.Api.Data.Orders.IOrder.DetailedVatInvoiceParameters)}.");
            }

            // With detailed parameters, each payment must name a guest, because GuestId.Value is
            // used below as the lookup key.
            if (order.DetailedVatInvoiceParameters != null && guestAndPayments.Any(x => x.GuestId == null)) {
                throw new InvalidOperationException(
                    $"Cannot create EInvoice order items for order {order.ToLogString()} because order has payments with null guest id.");
            }

            // Payments that count as discounts are collected, then narrowed to those processed as
            // discounts, so they can be passed to item building along with the order discounts.
            var paymentDiscounts = order
                .GetPaymentDiscountsForOrder(
                    p => p.IsDiscount(),
                    discounts,
                    orderPrices,
                    false)
                .Where(d => d.IsProcessedAsDiscount())
                .ToList();

            // This base list is the result whenever no handler is registered or the handler
            // returns null.
            var orderItems = VatInvoiceParameters.GetVatInvoiceOrderItems(order,
                orderPrices,
                orderTaxes,
                discounts,
                paymentDiscounts);

            // Without a handler, selectedGuestId and guestAndPayments only matter for the checks
            // above.
            if (!Services.ApiExtensions.HasBuildEInvoiceOrderItemsHandler) {
                return orderItems;
            }

            // Each tuple holds the guest, that guest's paid sum, and whether detailed parameters
            // exist for that guest. Without detailed parameters there is one entry with a null
            // guest, the sum of all order payments, and true.
            var guestPayments = order.DetailedVatInvoiceParameters != null
                ? guestAndPayments.Select(x => (x.GuestId, x.TotalGuestPaySum, order.DetailedVatInvoiceParameters.ContainsKey(x.GuestId.Value))).ToArray()
                : new[] { ((Guid?)null, order.Payments.Sum(x => x.Sum), true) };

            // A null result from the handler falls back to the base item list.
            return Services.ApiExtensions.TryCallBuildEInvoiceOrderItemsHandler(order, selectedGuestId, guestPayments, orderItems)
                ?? orderItems;
        }
    }
}
