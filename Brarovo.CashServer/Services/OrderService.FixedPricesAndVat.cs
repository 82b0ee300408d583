/*
 * Keeps per-item cooking, packing and serve times on an order builder and copies computed prices,
 * VAT data, local taxes and currency rates onto every entry as fixed values. Item times are rolled
 * up into the delivery's cooking-finish and packed times, and any unfinished or unpacked item
 * clears the delivery value. FixPrices, FixVat and FixCurrencyRates each have an Unfix counterpart
 * that nulls or clears the fixed data. RollbackUnclosedStatus uses those Unfix methods when a
 * failed bill payment returns an order to NEW. It picks the target status from the delivery
 * status, the routine and the fiscalization-error setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Credentials;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Moves;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Payments.Interface;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Moves;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Users;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Localization;
using Brarovo.CashServer.Services.Localization.Credentials;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api;

using FiscalGroupOverrideType=Brarovo.Data.FiscalGroupOverrideType;

namespace Brarovo.CashServer.Services {
    internal sealed partial class OrderService : ServiceBase, IOrderService {
        #region Cooking and service

        /// <summary>
        /// An item that already has a required time keeps it. A product item gets its time from its
        /// own dish and cooking place, and its choice bindings that are not cooked with the main
        /// dish get their own times. Any other item is cast to a compound item, so an unexpected
        /// type throws InvalidCastException. A compound item takes the longer of its two
        /// components' times, both computed with the compound's cooking place. For example, a
        /// primary of 8 minutes and a secondary of 12 minutes give 12 minutes.
        /// </summary>
        private static void SetCookingRequiredTime(ICookingOrderItemBuilder orderItem, bool isTimePeak) {
            if(orderItem == null) throw new ArgumentNullException("orderItem");
            // Returning here means a later call with a different peak flag never overwrites a time
            // that is already set.
            if(orderItem.CookingRequiredTime.HasValue) return;
            var productOrderItem = orderItem as IProductOrderItemBuilder;
            if(productOrderItem != null) {
                productOrderItem.CookingRequiredTime =
                    CookingTimeHelper.GetCookingRequiredTime(isTimePeak, productOrderItem.Dish, productOrderItem.CookingPlaceType);
                productOrderItem.ChoiceBindingEntries.Where(cb => !cb.GetCookWithMainDish()).ForEach(
                    cb => { cb.CookingRequiredTime = CookingTimeHelper.GetCookingRequiredTime(isTimePeak, cb.Dish, cb.GetCookingPlaceType()); });
            } else {
                var compoundOrderItem = (ICompoundOrderItemBuilder)orderItem;
                var primaryComponentCookingRequiredTime = CookingTimeHelper.GetCookingRequiredTime(
                    isTimePeak, compoundOrderItem.PrimaryComponent.Dish, compoundOrderItem.CookingPlaceType);
                compoundOrderItem.CookingRequiredTime = compoundOrderItem.SecondaryComponent == null
                                                            ? primaryComponentCookingRequiredTime
                                                            : TimeSpanUtils.Max(
                                                                primaryComponentCookingRequiredTime,
                                                                CookingTimeHelper.GetCookingRequiredTime(isTimePeak, compoundOrderItem.SecondaryComponent.Dish,
                                                                                                compoundOrderItem.CookingPlaceType));
                // In the compound branch only modifiers cooked with the main dish get a time,
                // which is the opposite filter from the product branch above.
                compoundOrderItem.WithIncludedChildren().OfType<IChoiceBindingEntryBuilder>()
                                 .Where(modifier => modifier.GetCookWithMainDish())
                                 .ForEach(modifier => {
                                     modifier.CookingRequiredTime = CookingTimeHelper.GetCookingRequiredTime(isTimePeak, modifier.Dish, modifier.GetCookingPlaceType());
                                 });
            }
        }

        /// <summary>
        /// Only non-deleted items without a serve time are touched, and the change is marked as not
        /// made by a user. If serveTimeFunc returns null for an item, SetServeTime leaves it
        /// unchanged. An item whose cooking has not started makes SetServeTime throw, and the
        /// exception stops the rest of the loop.
        /// </summary>
        public void ServeUnservedItems(IBaseOrderBuilder orderBuilder, Func<ICookingOrderItemBuilder, DateTime?> serveTimeFunc) {
            orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
                        .Where(i => !i.IsDeleted() && !i.ServeTime.HasValue)
                        .ForEach(i => SetServeTime(i, serveTimeFunc(i), false));
        }

        /// <summary>
        /// Moves an item between served and unserved, and requires cooking to have started first.
        /// </summary>
        public void SetServeTime(ICookingOrderItemBuilder orderItem, DateTime? serveTime, bool servedOrUnservedByUser) {
            if(!orderItem.CookingStartTime.HasValue)
                throw new InvalidOperationException("Cooking of item is not started");
            // Serving an item that is already served, or unserving an unserved one, changes
            // nothing. This includes the existing serve time and the ServedOrUnservedByUser flag.
            if(orderItem.ServeTime.HasValue == serveTime.HasValue) return;

            // Serving backfills a missing cooking-finish or packed time with the serve time, so a
            // served item always has both. Unserving (a null serveTime) leaves them as they are.
            if(serveTime.HasValue && !orderItem.CookingFinishTime.HasValue)
                orderItem.CookingFinishTime = serveTime;
            if(serveTime.HasValue && !orderItem.PackedTime.HasValue)
                orderItem.PackedTime = serveTime;

            orderItem.ServeTime = serveTime;
            orderItem.ServedOrUnservedByUser = servedOrUnservedByUser;
        }

        /// <summary>
        /// Non-delivery orders are ignored. The delivery gets the latest cooking-finish time among
        /// its non-deleted cooking items; for example, items finished at 12:05 and 12:10 give
        /// 12:10. If there are no cooking items, DateTime.MinValue is stored.
        /// </summary>
        public void SetDeliveryCookingFinishTime(IBaseOrderBuilder orderBuilder) {
            var deliveryOrderBuilder = orderBuilder as IDeliveryOrderBuilder;
            if(deliveryOrderBuilder == null)
                return;

            var cookingFinishTime = DateTime.MinValue;
            foreach(var cookingOrderItemBuilder in deliveryOrderBuilder.Items.OfType<ICookingOrderItemBuilder>().WhereNotDeleted()) {
                // One unfinished item means the delivery is not finished. Its packed time is
                // cleared too, since packing cannot be complete.
                if(!cookingOrderItemBuilder.CookingFinishTime.HasValue) {
                    deliveryOrderBuilder.Delivery.CookingFinishTime = null;
                    deliveryOrderBuilder.Delivery.PackedTime = null;
                    return;
                }
                if(cookingOrderItemBuilder.CookingFinishTime > cookingFinishTime)
                    cookingFinishTime = cookingOrderItemBuilder.CookingFinishTime.Value;
            }
            deliveryOrderBuilder.Delivery.CookingFinishTime = cookingFinishTime;
        }

        /// <summary>
        /// Works like SetDeliveryCookingFinishTime but over packed times. An unpacked item clears
        /// only the delivery's packed time.
        /// </summary>
        public void SetDeliveryPackedTime(IBaseOrderBuilder orderBuilder) {
            var deliveryOrderBuilder = orderBuilder as IDeliveryOrderBuilder;
            if(deliveryOrderBuilder == null)
                return;

            var packedTime = DateTime.MinValue;
            foreach(var cookingOrderItemBuilder in deliveryOrderBuilder.Items.OfType<ICookingOrderItemBuilder>().WhereNotDeleted()) {
                if(!cookingOrderItemBuilder.PackedTime.HasValue) {
                    deliveryOrderBuilder.Delivery.PackedTime = null;
                    return;
                }
                if(cookingOrderItemBuilder.PackedTime > packedTime)
                    packedTime = cookingOrderItemBuilder.PackedTime.Value;
            }
            deliveryOrderBuilder.Delivery.PackedTime = packedTime;
        }

        /// <summary>
        /// Requires an order status that allows printing. Unprinted items and cooking items not yet
        /// started are collected separately, so an item can land in either list or in both. Returns
        /// true only when at least one item was still unprinted.
        /// </summary>
        private bool ForcePrintAndCookingStart(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if(!orderBuilder.Status.PrintAllowed())
                throw new InvalidOperationException("Cannot print items (bad order status): " + orderBuilder.Status);

            Log.Debug("Printing order items");
            var unprintedItems = new List<IRootOrderItemBuilder>();
            var notStartedCookingItems = new List<ICookingOrderItemBuilder>();
            foreach(var orderItem in orderItems) {
                if(!orderItem.PrintTime.HasValue) {
                    unprintedItems.Add(orderItem);
                }

                var cookingOrderItem = orderItem as ICookingOrderItemBuilder;

                if(cookingOrderItem != null) {
                    if(!cookingOrderItem.CookingStartTime.HasValue) {
                        notStartedCookingItems.Add(cookingOrderItem);
                    }
                }
            }
            MarkPrintedAndSetCookingStarted(orderBuilder, unprintedItems, notStartedCookingItems, true, null);
            return unprintedItems.Any();
        }

        #endregion

        #region Prices

        /// <summary>
        /// Writes the given prices onto every item of the order and onto each item's nested
        /// entries.
        /// </summary>
        private void FixPrices(IBaseOrderBuilder orderBuilder, IOrderPrices prices) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if(prices == null)
                throw new ArgumentNullException("prices");

            Log.Debug(string.Format("Fixing prices for order #{0} ({1})", orderBuilder.Number, orderBuilder.Id));
            FixPricesForItems(orderBuilder.Items, prices);
        }

        private void FixPricesForItems(IEnumerable<IRootOrderItemBuilder> items, IOrderPrices prices) {
            // The price lookup is keyed by entry, so each root item and every descendant gets its
            // own fixed price.
            foreach(var dishEntry in items.SelectMany(item => item.WithAllChildren())) {
                dishEntry.FixedPrice = prices[dishEntry].Price;
            }
        }

        /// <summary>
        /// Fixes price and VAT data for one added item without touching other items' fixed values.
        /// </summary>
        private void FixPricesAndVatForNewItem(IBaseOrderBuilder orderBuilder, IRootOrderItemBuilder orderItem) {
            if(orderBuilder == null) throw new ArgumentNullException("orderBuilder");
            if(orderItem == null) throw new ArgumentNullException("orderItem");

            Log.Debug(string.Format("Fixing prices and VAT for new item {0} in BILL order #{1} ({2})", orderItem.Id, orderBuilder.Number, orderBuilder.Id));

            // Prices are calculated over all order items, but only the new item and its children
            // receive them.
            var orderPrices = Services.PriceList.CalculateOrderPrices(orderBuilder.Items, orderBuilder);
            var items = new[] {orderItem};
            FixPricesForItems(items, orderPrices);

            var cashRegister = Services.LocalDevices.DefaultCashRegister;

            // Without a default cash register, the order type's register is used only when the
            // group allows fiscal override by order type.
            if(cashRegister == null
               && Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE
               && orderBuilder.OrderType != null) {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(orderBuilder.OrderType);
            }

            // With no register, the item keeps its fixed prices but gets no fixed VAT or local
            // taxes.
            if(cashRegister == null) {
                Log.Warn(string.Format("Cannot fix VAT for new item {0} in order #{1} ({2}): no cash register available", orderItem.Id, orderBuilder.Number,
                                       orderBuilder.Id));
                return;
            }

            // Discounts and taxes are resolved for the whole order so the new item's taxes account
            // for order-level discounts.
            var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts);

            // An order-level override takes precedence over the configured default for whether
            // dish prices include VAT.
            var isVatIncluded = orderBuilder.IsVatIncludedOverride ?? Services.Config.IncludeNdsInDishPrice;

            FixVatForItems(items, orderBuilder, cashRegister, orderPrices, orderTaxes, discounts, isVatIncluded);
        }

        /// <summary>
        /// Clears fixed prices on every item and nested entry so later price lookups are
        /// recalculated.
        /// </summary>
        public void UnfixPrices(IBaseOrderBuilder orderBuilder) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            Log.Debug("Unfixing prices");

            foreach(var item in orderBuilder.Items)
                foreach(var entry in item.WithAllChildren()) {
                    entry.FixedPrice = null;
                }
        }

        #endregion

        #region VAT

        /// <summary>
        /// cashRegister is not null-checked here and is passed through to GetVatData for each
        /// entry.
        /// </summary>
        public void FixVat(IBaseOrderBuilder orderBuilder, ICashRegister cashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
                           IReadOnlyCollection<IAppliedDiscountItem> discounts) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if(orderPrices == null)
                throw new ArgumentNullException("orderPrices");
            if(orderTaxes == null)
                throw new ArgumentNullException("orderTaxes");
            if(discounts == null)
                throw new ArgumentNullException("discounts");

            // Same precedence as in FixPricesAndVatForNewItem: the order override first, then
            // configuration.
            var isVatIncluded = orderBuilder.IsVatIncludedOverride ?? Services.Config.IncludeNdsInDishPrice;

            Log.Debug($"Fixing VAT (isVatIncluded={isVatIncluded})");

            FixVatForItems(orderBuilder.Items, orderBuilder, cashRegister, orderPrices, orderTaxes, discounts, isVatIncluded);
        }

        private void FixVatForItems(IEnumerable<IRootOrderItemBuilder> items, IBaseOrderBuilder orderBuilder, ICashRegister cashRegister, 
                                    IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> discounts, 
                                    bool isVatIncluded) {
            foreach(var item in items) {
                foreach(var entry in item.WithAllChildren()) {
                    // Each entry takes its tax category from the order-wide tax result.
                    var taxCategory = orderTaxes[entry].TaxCategory;

                    entry.FixedVat = GetVatData(entry, taxCategory, cashRegister);       
                    // An existing VAT-inclusion flag is kept, so re-fixing can change it only
                    // after UnfixVat has cleared it.
                    entry.FixedIncludeNdsInDishPrice = entry.FixedIncludeNdsInDishPrice ?? isVatIncluded;
                    entry.FixedLocalTaxes = GetLocalTaxesData(entry, orderBuilder, taxCategory, orderPrices[entry], discounts, false);
                }
            }
        }

        /// <summary>
        /// Clears every fixed tax field on all items and nested entries, including FixedVatSum and
        /// FixedAllTaxesSum, which FixVatForItems does not set.
        /// </summary>
        public void UnfixVat(IBaseOrderBuilder orderBuilder) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            Log.Debug("Unfixing VAT");

            foreach(var item in orderBuilder.Items) {
                foreach(var entry in item.WithAllChildren()) {
                    entry.FixedVat = null;
                    entry.FixedIncludeNdsInDishPrice = null;
                    entry.FixedVatSum = null;
                    entry.FixedLocalTaxes = null;
                    entry.FixedAllTaxesSum = null;
                }
            }
        }

        #endregion

        #region Currency rates

        /// <summary>
        /// Rates are taken as of the precheque time, not the current time, so an order without a
        /// precheque is rejected.
        /// </summary>
        private void FixCurrencyRates(IBaseOrderBuilder orderBuilder) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if(!orderBuilder.PrechequeTime.HasValue)
                throw new ArgumentException("Order hasn't been prechequed.");

            Log.Debug("Fixing currency rates");
            orderBuilder.FixedCurrencyRates = Services.CurrencyRates.GetCurrencyRates(orderBuilder.PrechequeTime.Value);
        }

        public void UnfixCurrencyRates(IBaseOrderBuilder orderBuilder) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            Log.Debug("Unfixing currency rates");
            // The existing collection is emptied in place rather than replaced.
            orderBuilder.FixedCurrencyRates.Clear();
        }

        #endregion

        #region Printer counter

        /// <summary>
        /// Returns a new counter bound to this order on each call.
        /// </summary>
        public IPrinterCounter CreatePrinterCounter(IBaseOrderBuilder orderBuilder) {
            if(orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            return new PrinterCounter(orderBuilder);
        }

        #endregion

        #region Rollback

        private void RollbackUnclosedStatus(IBaseOrderBuilder orderBuilder) {
            // The target status is worked out before comparing with the current status, because
            // the rollback branch depends on both.
            var newStatus = GetPayBillFailedOrderStatus(orderBuilder);
            // Only a transition into NEW from another status reopens the bill for
            // editing. Precheque time, fixed prices, currency rates, VAT and applied discounts are
            // all cleared so the next bill is recalculated. RepeatBillNumber is bumped so the
            // reissued bill is numbered apart from the failed one. If the order is already
            // waiting, or goes to BILL, the fixed data is kept.
            if(orderBuilder.Status != OrderStatus.NEW && newStatus == OrderStatus.NEW) {
                orderBuilder.PrechequeTime = null;
                orderBuilder.RepeatBillNumber++;
                UnfixPrices(orderBuilder);
                UnfixCurrencyRates(orderBuilder);
                UnfixVat(orderBuilder);

                // удаляем применненые скидки
                ((DiscountsContainer)orderBuilder.Discounts).UnfixAppliedDiscounts();

                // Once applied discounts are unfixed, the applicable entries are recalculated
                // against the reopened order.
                orderBuilder.UpdateDiscountsApplicableEntries();
            }
            // The status is always assigned, even when the rollback branch was skipped, so
            // BILL is still stored.
            orderBuilder.Status = newStatus;
        }

        private OrderStatus GetPayBillFailedOrderStatus(IBaseOrder order) {
            var deliveryOrder = order as IDeliveryOrder;
            if (deliveryOrder != null) {
                // Only a New delivery can go back to waiting for payment. Waiting, OnWay and
                // Delivered always fall to BILL, and any other status throws.
                switch (deliveryOrder.Delivery.Status) {
                    case DeliveryStatus.New:
                        return GetPayBillFailedOrderStatusByFiscalizationErrorSetting(order);
                    case DeliveryStatus.Waiting:
                        return OrderStatus.BILL;
                    case DeliveryStatus.OnWay:
                        return OrderStatus.BILL;
                    case DeliveryStatus.Delivered:
                        return OrderStatus.BILL;
                    default:
                        throw new InvalidOperationException($"Delivery can not be being paid in status {deliveryOrder.Delivery.Status}.");
                }

            }
            else {
                // A fast-food order follows the fast-food path whatever routine is configured.
                // Other orders follow the configured routine, and table service always falls back
                // to BILL.
                switch (order.IsFastFoodOrder() ? CashServerRoutine.FastFood : ServiceBase.Services.Config.Routine)
                {
                    case CashServerRoutine.FastFood:
                        return GetPayBillFailedOrderStatusByFiscalizationErrorSetting(order);
                    case CashServerRoutine.TableService:
                        return OrderStatus.BILL;
                    default:
                        throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", ServiceBase.Services.Config.Routine);
                }
            }
        }

        /// <summary>
        /// Returns NEW only when the order may still be edited after a fiscalization error.
        /// </summary>
        private OrderStatus GetPayBillFailedOrderStatusByFiscalizationErrorSetting(IBaseOrder order) {
            if(order == null)
                throw new ArgumentNullException("order");
            // An order that cannot be edited after a fiscalization error stays BILL rather
            // than returning to editable waiting.
            if(!CanEditOrderWithFiscalizationError(order))
                return OrderStatus.BILL;
            return OrderStatus.NEW;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Considers only items of the same guest and finds the mix group that contains the item.
        /// If it is in none, the item alone is used, and Single throws if it is in more than one.
        /// Returns the smallest course in the group; for example, courses 2 and 3 give 2.
        /// </summary>
        private static int GetMixGroupCourse(IEnumerable<ICookingOrderItemBuilder> items, ICookingOrderItemBuilder item) {
            return items.Where(i => i.GuestId == item.GuestId)
                        .GetMixGroups<ICookingOrderItemBuilder, ICookingOrderItemBuilder>().Where(mixGroup => mixGroup.Contains(item)).DefaultIfEmpty(item.AsSequence()).Single()
                        .Min(orderItem => orderItem.Course);
        }

        /// <summary>
        /// Returns one more than the highest guest rank, or 0 when there are no guests. For
        /// example, ranks 0 and 2 give 3.
        /// </summary>
        private static int GetNextGuestOrderRank(IBaseOrderBuilder order) {
            var maxOrderRank = -1;
            for(var i = 0; i < order.Guests.Count; i++) {
                maxOrderRank = Math.Max(maxOrderRank, order.Guests[i].OrderRank);
            }
            return maxOrderRank + 1;
        }

        #endregion
    }
}
