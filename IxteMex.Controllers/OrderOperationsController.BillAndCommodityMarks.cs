/*
 * Turns an open order into a bill (precheque) and collects commodity marks for marked products and
 * modifiers. OrderBill runs a chain of permission prompts and checks, and any of them can end it
 * with false before Services.Orders.Bill is reached. Delayed mark scanning through
 * MarkDelayedCommodities happens before billing. When the cafe setup allows editing after the bill
 * and the call is not a quick pay, the work goes to NonLockingOrderBill instead.
 * CheckCommodityMark decides whether an entry still needs a mark, gets one through
 * GetCommodityMarkForDish and the view manager's dialog, and stores it on the entry;
 * TrySetCommodityMark routes the selected order item into it with marking forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Data;

using IxteMex.Localization.Resources;

using Brarovo.Framework;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Returns true only after Services.Orders.Bill succeeds or the non-locking path succeeds.
        /// The discounts, prices and taxes arguments matter only when some entries had their bill
        /// cancelled without confirmation; prices and discounts are then also handed to Bill.
        /// printBill has no effect on the non-locking path or for delivery orders.
        /// </summary>
        public bool OrderBill(
            IOrderModel order,
            ILockedObjectsToken token,
            IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
            IOrderPrices orderPrices = null,
            IOrderTaxes orderTaxes = null,
            bool printBill = true,
            bool isQuickPay = false,
            bool needToPrintItems = true)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // A null result from ShowCheckPermission is treated as a refusal, here and in every
            // later permission prompt.
            if (CurrentUser == null || !CurrentUser.Allowed(Permission.CAN_PRINT_BILL))
            {
                var result = MessageBox.ShowCheckPermission(Permission.CAN_PRINT_BILL);
                if (result == null) return false;
            }

            // Open-price conflicts block the bill. Names are made distinct, but the singular or
            // plural message is chosen by item count: two conflicting items of one product list
            // that name once under the plural message.
            var productsWithOpenPriceConflict = order.GetBuilderProductsWithOpenPriceConflict().ToList();
            if (productsWithOpenPriceConflict.Any())
            {
                string productNames = string.Join(", ", productsWithOpenPriceConflict
                    .Select(item => item.GetLocalizedName()).Distinct());

                string message = string.Format(
                    productsWithOpenPriceConflict.Count == 1
                        ? OrderScreenLocalResources.OrderItemOpenPricePurchaseConflict
                        : OrderScreenLocalResources.OrderItemsOpenPricePurchaseConflict,
                    productNames);

                MessageBox.ShowOk(message, CommonUILocalResources.Warning);
                return false;
            }

            // A true result stops billing; the user is sent to order edit unless already there or
            // navigation is not allowed.
            if (MarkDelayedCommodities(order, token))
            {
                if (ViewManager.CurrentScreenCategory != ScreenCategory.OrderEdit &&
                    CanNavigateToOrderEdit())
                {
                    ViewManager.NavigateToOrderEdit(order.Id, false, token);
                }
                return false;
            }

            // Non-delivery orders of another waiter need an extra permission unless the current
            // user is in the same waiter team.
            if (!order.IsDeliveryOrder &&
                !order.Waiter.IsCurrentUser &&
                !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, order.Waiter.User))
            {
                var result = MessageBox.ShowCheckPermission(Permission.CAN_PRINT_OTHERS_TABLES_BILL, false, false);
                if (result == null) return false;
            }

            // Read here, before Bill and order.Update run, and later passed to PrintBill.
            var repeatableBill = order.IsBill;
            if (order.IsBill)
            {
                var result = MessageBox.ShowCheckPermission(Permission.CAN_PRINT_BILL_AGAIN);
                if (result == null) return false;
            }

            // Combos are collected first so the emptiness check and the cooking start below see
            // the items that result from it.
            AutoCollectCombos(order, token);
            var builderOrderItems = Services.Orders.GetIncludedItems(order.Builder).ToList();

            if (!builderOrderItems.Any())
            {
                MessageBox.ShowInfo(order.IsFastFoodOrder
                                        ? OrderScreenLocalResources.CannotPayForAnEmptyOrder
                                        : OrderScreenLocalResources.CannotPrintPrechequeForEmptyOrder);
                return false;
            }

            // Orders tied to a reserve need their banquet started before they can be billed.
            if (order.ReserveId != Guid.Empty)
            {
                if (!EnsureBanquetIsStarted(order, token))
                {
                    return false;
                }
            }

            if (!TryFillCommonOrderTypeIfRequired(order.Builder, OrderTypeFillRequirements.FillOnPrecheque, token))
            {
                return false;
            }

            // On this path none of the steps below run: no bill-cancellation check, no printing of
            // unprinted items, no cooking start and no stop of a time-pay service.
            if (!Services.Config.CafeSetup.Instance.PreventOrderEditAfterBill && !isQuickPay)
            {
                return NonLockingOrderBill(order, token);
            }

            // Prices, discounts and taxes are computed only when missing. Each included entry
            // whose bill was cancelled without confirmation is re-summed without round discounts
            // and compared to its confirmed sum; e.g. confirmed 100 against a new 90 asks once for
            // CAN_CANCEL_BILL, and the loop stops at the first mismatch.
            if (order.Builder.BillCancelledWithoutConfirmation)
            {
                if (orderPrices == null)
                {
                    orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order.Builder);
                }

                if (discounts == null)
                {
                    discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order.Builder, orderPrices).ToArray();
                }

                if (orderTaxes == null)
                {
                    orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order.Builder, orderPrices, discounts);
                }

                foreach (var orderEntry in Services.Orders.GetIncludedEntries(order.Builder).Where(e => e.BillCancelledWithoutConfirmation()))
                {
                    var orderEntryResult = Services.Orders.GetOrderEntryResultSum(orderEntry, order.Builder, orderPrices,
                        discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);

                    if (orderEntry.ConfirmedResultSum != orderEntryResult)
                    {
                        if (MessageBox.ShowCheckPermission(Permission.CAN_CANCEL_BILL, true, false) == null)
                        {
                            return false;
                        }
                        break;
                    }
                }
            }

            // A quick pay prints according to the section's print-on-pay option; otherwise only
            // items not yet printed go through CheckAndPrint, and a failed print stops billing.
            if (isQuickPay)
            {
                if (!PrintOrderOnPayIfNeeded(order.Builder, order.Builder.RestaurantSection.AutoServicePrintOnPay, token,
                        ViewManager.PermissionChecker, ViewManager.BackgroundRunner))
                {
                    return false;
                }
            }
            else
            {
                var notPrintedItems = Services.Orders.GetNotPrintedItems(order.Builder).ToList();
                if (notPrintedItems.Count > 0 &&
                    !CheckAndPrint(order.Builder, notPrintedItems, token, ViewManager.PermissionChecker, ViewManager.BackgroundRunner, null, needToPrintItems))
                {
                    return false;
                }
            }

            // Items that have a print time but no cooking start time are started cooking before
            // the bill.
            var itemsToStartCooking = builderOrderItems.OfType<ICookingOrderItemBuilder>()
                .Where(item => item.PrintTime.HasValue && !item.CookingStartTime.HasValue)
                .ToList();
            if (itemsToStartCooking.Count > 0)
            {
                Services.Orders.StartProductsCooking(order.Builder, itemsToStartCooking, false, token);
            }

            // A running time-pay service is stopped and the manual-stop event fired before Bill is
            // called.
            var activeTimePayService = order.StartedTimePayService;
            if (activeTimePayService != null)
            {
                Services.Orders.StopTimePayService(activeTimePayService.TimePayServiceOrderItem, order.Builder);
                Services.FrontEvents.FireServiceManualStopped(order.Builder, activeTimePayService.TimePayServiceOrderItem);
            }

            // The same user object is passed to both Bill and PrintBill.
            var cashier = CurrentUser;

            try
            {
                // Printing on pay is requested for every section option except AFTER_PAY.
                var needPrintOnPay = order.Builder.RestaurantSection.AutoServicePrintOnPay != AutoServicePrintTimeOption.AFTER_PAY;
                Services.Orders.Bill(order.Builder, cashier, ViewManager.BackgroundRunner, token, null, orderPrices, null, discounts, needPrintOnPay);
                order.Update(order.Builder.ToBaseOrder());
            }
            catch (BillOperationException exception)
            {
                ViewManager.MessageBox.ShowError(exception.Message);
                order.Update(order.Builder.ToBaseOrder()); // needed for order status updating
                return false;
            }

            // Delivery orders never get a bill printed here, even with printBill set.
            if (!order.IsDeliveryOrder && printBill)
            {
                PrintManager.PrintBill(order.Builder, cashier, repeatableBill);
            }

            return true;
        }

        /// <summary>
        /// Fixes currency rates and precheque time to the current moment, refreshes and saves the
        /// order, prints the bill as a first print, then calls NonLockingBill. Any exception is
        /// logged and gives false; changes saved before the failure stay saved.
        /// </summary>
        private bool NonLockingOrderBill(IOrderModel order, ILockedObjectsToken token)
        {
            if (CurrentUser == null)
            {
                Log.Error("Cannot print guest bill: no user logged in.");
                return false;
            }

            if (order.Builder == null)
            {
                Log.Error("Cannot print guest bill: order is null.");
                return false;
            }

            try
            {
                order.Builder.FixedCurrencyRates = Services.CurrencyRates.GetCurrencyRates(DateTime.Now);
                order.Builder.PrechequeTime = DateTime.Now;

                order.Update(order.Builder.ToBaseOrder());
                order.Builder.ToBaseOrder().Save(token);

                PrintManager.PrintBill(order.Builder, CurrentUser, false);
                Services.Orders.NonLockingBill(order.Builder, ViewManager.BackgroundRunner, token);

                return true;
            }
            catch (Exception exception)
            {
                Log.Error($"Cannot print guest bill: {exception.Message}");
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the mark dialog is cancelled. A null dish, a dish that cannot
        /// take a mark, an entry already marked, a skipped scan and a delayed scan all give true.
        /// </summary>
        public bool CheckCommodityMark(IOrderModel order, IDishOrderEntryBuilder dish, IProductOrderItem parentOrderItem,
            bool forceMarking = false, bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0)
        {
            if (dish == null)
            {
                return true;
            }

            if (!dish.Dish.CanSetMark())
            {
                return true;
            }

            // With multi-quantity marks the count of codes must reach the whole part of the
            // amount: amount 2.5 needs 2 codes; null Codes makes the comparison false, so the
            // entry counts as unmarked.
            var isCommodityMarked = Services.License.IsMultiQtyMarksActive ? (dish.Codes?.Count >= (int)dish.Amount) : (dish.CommodityMark != null);

            if (isCommodityMarked)
            {
                return true;
            }

            // After a skip, a delayed scan or a dish that cannot take a mark, SetMark still runs
            // with the default values from the result.
            if (dish is IProductOrderItemBuilder productItem)
            {
                var result = GetCommodityMarkForDish(order, productItem, null, forceMarking, isSingleScanMode: isSingleScanMode,
                                                     minMarksCount: minMarksCount, maxMarksCount: maxMarksCount);
                switch (result.state)
                {
                    case CommodityMarkState.Canceled:
                        return false;
                    case CommodityMarkState.Skipped:
                        productItem.IsCommodityMarkScanningSkipped = true;
                        break;
                }

                productItem.SetMark(result.commodityMarkInfo, result.siblingMarks);
                // A mark carrying a fractional amount changes the cooking amount of the item to
                // that value.
                if (productItem.CommodityMark?.FractionalAmount != null)
                {
                    Services.Orders.ChangeCookingItemAmount(productItem, productItem.CommodityMark.FractionalAmount.Value);
                }
            }
            else if (dish is IChoiceBindingEntryBuilder modifier)
            {
                // Barcodes already used on the parent product and its other marked modifiers go to
                // the dialog as intermediate barcodes; maxMarksCount is not passed on for
                // modifiers.
                var barcodeParts = new List<string>();
                if (parentOrderItem != null)
                {
                    if (parentOrderItem.CommodityMark?.Barcode.BarcodeString != null)
                    {
                        barcodeParts.Add(parentOrderItem.CommodityMark.Barcode.BarcodeString);
                    }
                }
                if (parentOrderItem != null)
                {
                    barcodeParts.AddRange(parentOrderItem.ChoiceBindingEntries.Where(entry => entry.CommodityMark != null)
                                                         .Select(entry => entry.CommodityMark.Barcode.BarcodeString));
                }

                var result = GetCommodityMarkForDish(order, modifier, parentOrderItem, forceMarking, barcodeParts, isSingleScanMode, minMarksCount);
                switch (result.state)
                {
                    case CommodityMarkState.Canceled:
                        return false;
                    case CommodityMarkState.Skipped:
                        modifier.IsCommodityMarkScanningSkipped = true;
                        break;
                }
                modifier.SetMark(result.commodityMarkInfo, result.siblingMarks);
            }

            return true;
        }

        /// <summary>
        /// Returns CannotSetMark for dishes that cannot take a mark and DelayedScan when the
        /// section delays scanning and marking is not forced; otherwise the dialog's result.
        /// Skipping is allowed only when the dish's nomenclature code permits it, and is false when
        /// there is no code.
        /// </summary>
        public (CommodityMarkState state, ICommodityMarkInfo commodityMarkInfo, List<string> siblingMarks) GetCommodityMarkForDish(IOrderModel order, IDishOrderEntry dish, IProductOrderItem parentOrderItem,
            bool forceMarking = false, IReadOnlyCollection<string> intermediateMarkBarcodes = null,
            bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0)
        {
            if (!dish.Dish.CanSetMark())
            {
                return (CommodityMarkState.CannotSetMark, default, default);
            }

            if (!forceMarking && order.Builder.RestaurantSection.CommodityMarkDelayedScan)
            {
                return (CommodityMarkState.DelayedScan, default, default);
            }

            return ViewManager.ShowCommodityMarkEdit(order.Builder, dish, parentOrderItem,
                ModelFactory.GetProductFilter(order), dish.Dish.OuterEconomicActivityNomenclatureCode?.AllowSkipMarkScan ?? false, false,
                intermediateMarkBarcodes, barcodeProductSearchController, isSingleScanMode, minMarksCount, maxMarksCount);
        }

        /// <summary>
        /// Opens the mark dialog for a product being returned from a closed order.
        /// </summary>
        public (CommodityMarkState state, ICommodityMarkInfo commodityMarkInfo, List<string> siblingMarks) GetCommodityMarkForDishReturn(IClosedOrderBaseModel order, IProduct returnProduct)
            => ViewManager.ShowCommodityMarkEdit(order, returnProduct, barcodeProductSearchController);

        /// <summary>
        /// Works on the order's products that are not deleted and have no commodity mark.
        /// </summary>
        public bool MarkDelayedCommodities(IOrderModel order, ILockedObjectsToken token)
        {
            return MarkDelayedCommodities(order, token, order.Builder.GetNotDeletedProductsWithoutCommodityMark());
        }

        /// <summary>
        /// Single-scan mode applies when multi-quantity marks are not licensed; in that mode the
        /// item must be markable and needsMarking must be false or nothing happens. Products also
        /// use single-scan mode when sold by balance; selected items that are neither products nor
        /// leaf modifiers give false.
        /// </summary>
        public bool TrySetCommodityMark(IOrderModel order, ILockedObjectsToken token)
        {
            var isSingleScanMode = !Services.License.IsMultiQtyMarksActive;

            if (isSingleScanMode)
            {
                var (isItemMarkable, needsMarking) = order.SelectedItem.CheckOrderItemIsMarkable();
                if (!isItemMarkable || needsMarking)
                {
                    return false;
                }
            }

            var success = order.SelectedItem switch
            {
                IOrderItemProductModel product => TrySetProductMark(order, product, isSingleScanMode || product.Dish.UseBalanceForSell),
                IOrderItemLeafModifierModel modifier => TrySetModifierMark(order, modifier, isSingleScanMode),
                _ => false,
            };

            return success;
        }

        /// <summary>
        /// The readiness check depends on the mode. In multi-scan mode up to the whole part of the
        /// amount may be scanned, e.g. amount 3 allows 3 marks; 0 is passed in single-scan mode.
        /// </summary>
        private bool TrySetProductMark(IOrderModel order, IOrderItemProductModel product, bool isSingleScanMode)
        {
            var orderItem = product.ProductOrderItem;
            if (isSingleScanMode)
            {
                if (!orderItem.CanSetMarkButIsNotMarked())
                {
                    return false;
                }
            }
            else
            {
                if (!orderItem.NeedsMarkingMultiQty())
                {
                    return false;
                }
            }

            var maxMarksCount = isSingleScanMode ? 0 : (int)orderItem.Amount;
            return CheckCommodityMark(order, orderItem, null, forceMarking: true, isSingleScanMode: isSingleScanMode, maxMarksCount: maxMarksCount);
        }

        private bool TrySetModifierMark(IOrderModel order, IOrderItemLeafModifierModel modifier, bool isSingleScanMode)
        {
            var modifierEntry = modifier.ChoiceBindingEntry;

            if (!modifierEntry.CanSetMarkButIsNotMarked())
            {
                return false;
            }

            // The owning product is searched among direct children and among modifiers inside
            // group modifiers; a modifier without an owner gives false.
            var productModel = order.NotDeletedProductsWithCompounds.OfType<IOrderItemProductModel>().
                FirstOrDefault(p => p.Children.Any(child => child.Id == modifier.Id) ||
                    p.Children.OfType<IOrderItemGroupModifierModel>().Any(g => g.Modifiers.Any(m => m.Id == modifier.Id)));

            if (productModel == null)
            {
                return false;
            }

            return CheckCommodityMark(order, modifierEntry, productModel.ProductOrderItem, forceMarking: true, isSingleScanMode: isSingleScanMode);
        }
    }
}
