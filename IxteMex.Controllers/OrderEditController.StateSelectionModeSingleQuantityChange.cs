/*
 * Runs the "change quantity" command for the one selected order line, and holds the shared check
 * that accepts or rejects a proposed quantity. OrderItemQuantityChange branches on the kind of the
 * selected item: child modifier, zero-amount modifier, simple modifier, product, compound or
 * combo. Most branches ask for a new amount in a popup while delayed printing and external order
 * edits are suspended, then check stop lists and limits and apply the difference between new and
 * old amount. All of this runs inside a batch update bound to the lock token, and the order is
 * saved at the end only when no branch returned early. CanChangeOrderItemQuantity is the gate that
 * several branches call before applying an amount difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers {
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable {
        private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode {
            public override void OrderItemQuantityChange(ILockedObjectsToken token) {
                IOrderModel orderModel = Order;
                // A selected item that cannot change amount is a caller error and throws, so the
                // UI is expected to disable the command for such items.
                if (!orderModel.SelectedItem.CanChangeAmount)
                    throw new InvalidOperationException();
                // This check runs before the batch update is opened, so a shown open-price warning
                // ends the command with nothing batched or saved.
                if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
                    return;
                // An early return inside this block still disposes the batch but skips
                // orderModel.Save at the end.
                using (var orderCloseBatch = orderModel.InBatchUpdate(token)) {
                    if (orderModel.SelectedItem is IOrderItemChildModifierModel) {
                        var childModifier = (IOrderItemChildModifierModel)orderModel.SelectedItem;
                        // Group modifiers are not edited through the amount popup; the group is
                        // changed with 0, and a false result stops the command before the parent
                        // is touched.
                        if (!ChangeGroupModifier(childModifier.GroupModifier, 0m)) {
                            return;
                        }
                        // After a successful change the parent product is credited to the current
                        // user, its auto-service print delay restarts and its sale price is
                        // recomputed before the new total goes to the customer display.
                        childModifier.ParentProduct.BaseOrderItem.Waiter = CurrentUser;
                        childModifier.ParentProduct.ResetAutoServicePrintDelayStart();
                        childModifier.ParentProduct.UpdateSalePrice();
                        CustomerDisplay.ShowTotalSum(orderModel.TotalSum);
                    } else if (orderModel.SelectedItem is IOrderItemZeroAmountModifierModel) {
                        var zeroAmountModifier = (IOrderItemZeroAmountModifierModel)orderModel.SelectedItem;
                        if (!ChangeGroupModifier(zeroAmountModifier.GroupModifier, 0m)) {
                            return;
                        }
                        // Same follow-up steps as for child modifiers, reached through Parent
                        // instead of ParentProduct.
                        zeroAmountModifier.Parent.BaseOrderItem.Waiter = CurrentUser;
                        zeroAmountModifier.Parent.ResetAutoServicePrintDelayStart();
                        zeroAmountModifier.Parent.UpdateSalePrice();
                        CustomerDisplay.ShowTotalSum(orderModel.TotalSum);
                    } else if (orderModel.SelectedItem is IOrderItemSimpleModifierModel) {
                        var modifier = (IOrderItemSimpleModifierModel)orderModel.SelectedItem;
                        decimal newModifierAmount;
                        using (Controller.SuspendDelayedPrinting(modifier.ParentProduct.CookingItem))
                        using (Controller.SuspendExternalOrderEdit()) {
                            // The popup's lower bound is the binding minimum but never below 1, so
                            // a binding minimum of 0 still yields 1; the upper bound is the
                            // binding maximum.
                            var showPopupResult = ViewManager.ShowAmountEditPopup(modifier.ChoiceBindingEntry.Dish, modifier.Amount,
                                Math.Max(1, (decimal)modifier.ChoiceBinding.MinimumAmount),
                                modifier.ChoiceBinding.MaximumAmount, true);
                            if (!showPopupResult.HasValue)
                                return;
                            newModifierAmount = showPopupResult.Value;
                        }

                        // Worked example: old 1, new 3 gives 2 when the modifier amount is
                        // independent of the parent; with a parent amount of 2 it gives (3 - 1) *
                        // 2 = 4.
                        var stopListAmount = modifier.ChoiceBinding.AmountIndependentOfParentAmount
                            ? newModifierAmount - modifier.Amount
                            : (newModifierAmount - modifier.Amount) * modifier.Parent.Amount;
                        // Only an increase is checked against the stop list; a zero or negative
                        // difference skips the check.
                        if (stopListAmount > 0 && !CheckStopList(modifier.ChoiceBindingEntry.Dish, null, stopListAmount))
                            return;
                        if (!CanChangeOrderItemQuantity(modifier, modifier.Price, newModifierAmount, modifier.Amount))
                            return;
                        // The amount difference and the stop-list amount are passed separately
                        // because they differ whenever the modifier depends on the parent amount.
                        ChangeOrderItemSimpleModifierAmount(modifier, newModifierAmount - modifier.Amount, stopListAmount);
                        modifier.ParentProduct.UpdateSalePrice();
                        ShowOrderItemOnCustomerDisplay(modifier);
                    } else if (orderModel.SelectedItem is IOrderItemProductModel) {
                        // If this check fails the command ends without showing the popup.
                        if (!CheckSelectedItemAndReselectIfNeed((IOrderItemProductModel)Order.SelectedItem, ReselectMode.OrderItemChangeAmount))
                            return;
                        var orderItemProduct = (IOrderItemProductModel)orderModel.SelectedItem;
                        decimal newAmount;
                        IContainer container;
                        using (Controller.SuspendDelayedPrinting(orderItemProduct.CookingItem))
                        using (Controller.SuspendExternalOrderEdit()) {
                            var showPopupResult = ViewManager.ShowAmountEditPopup(orderItemProduct);
                            if (!showPopupResult.HasValue)
                                return;
                            // The popup returns both the new amount and a container; the container
                            // is applied to the line at the end of this branch unless an earlier
                            // return skips it.
                            newAmount = showPopupResult.Value.First;
                            container = showPopupResult.Value.Second;
                        }
                        // Dependent amounts at the new and the old quantity are joined by their
                        // (product, size) key, and only positive differences are kept. Example:
                        // new gives {A: 6}, old gives {A: 4}, result {A: 2}. Keys found on only
                        // one side are dropped by the inner join.
                        var dicAmounts = GetProductDependentAmounts(orderItemProduct, newAmount)
                            .Join(
                                GetProductDependentAmounts(orderItemProduct, orderItemProduct.Amount),
                                newAmountPair => newAmountPair.Key,
                                oldAmountPair => oldAmountPair.Key,
                                (newAmountPair, oldAmountPair) => new KeyValuePair<Pair<IProduct, IProductSize>, decimal>(
                                    newAmountPair.Key, newAmountPair.Value - oldAmountPair.Value))
                            .Where(amountDiff => amountDiff.Value > 0)
                            .ToDictionary(amountDiff => amountDiff.Key, amountDiff => amountDiff.Value);
                        if (dicAmounts.Count > 0 && !CheckStopList(dicAmounts))
                            return;

                        // Comparing the current price with the sale price that ignores a
                        // predefined price decides whether an increase can change this line or
                        // must add a separate line.
                        var currentPrice = orderItemProduct.PriceWithChildren;
                        var currentSalePriceWithoutExternalPrice = orderItemProduct.GetSalePriceIgnoringPredefinedPrice();
                        // Lines with a commodity mark follow this path only when the Ukraine
                        // fiscalization regional feature is licensed.
                        if (orderItemProduct.BaseOrderEntry.CommodityMark != null
                            && ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION))
                        {
                            // An increase is added one unit at a time with a mark requested for
                            // each unit. Example: old 2, new 4.5 gives 2.5, added as 1, 1 and 0.5.
                            // With UseBalanceForSell a difference of 0.3 is raised to 1, so one
                            // unit of 1 is added.
                            if (newAmount > orderItemProduct.Amount) {
                                decimal modifierAmount = 1;
                                decimal currentAmount = newAmount - orderItemProduct.Amount;

                                if (orderItemProduct.Dish.UseBalanceForSell && currentAmount < modifierAmount)
                                {
                                    currentAmount = modifierAmount;
                                }

                                while (currentAmount > 0)
                                {
                                    var (markState, markInfo, markErrors) = Controller.OrderOperationsController.GetCommodityMarkForDish(
                                        Order,
                                        orderItemProduct.ProductOrderItem,
                                        null,
                                        false, 
                                        null);

                                    // Declining the receipt ends the command; units added in
                                    // earlier loop passes are left in place and the final save is
                                    // skipped.
                                    if (markState == CommodityMarkState.ReceiptDeclined)
                                    {
                                        return;
                                    }

                                    // A unit whose mark was declined for this item is still added,
                                    // but flagged as having skipped mark scanning.
                                    TryAddProduct(
                                        orderItemProduct.Dish,
                                        orderItemProduct.ProductSize,
                                        currentAmount < modifierAmount ? currentAmount : modifierAmount,
                                        false,
                                        orderItemProduct.ProductOrderItem.Barcode,
                                        token,
                                        mark: markInfo,
                                        isCommodityMarkScanningSkipped: markState == CommodityMarkState.OrderItemDeclined);

                                    currentAmount -= modifierAmount;
                                }
                            }
                            else
                            {
                                // A decrease changes the existing line through the shared gate.
                                if (!CanChangeOrderItemQuantity(orderItemProduct, orderItemProduct.PriceWithChildren, newAmount, orderItemProduct.Amount))
                                    return;
                                ChangeOrderItemProductAmount(orderItemProduct, newAmount - orderItemProduct.Amount);
                                ShowOrderItemOnCustomerDisplay(orderItemProduct);
                            }
                        }
                        else if (currentSalePriceWithoutExternalPrice == currentPrice || newAmount <= orderItemProduct.Amount)
                        {
                            // For dishes that take several marks per line, an increase asks once
                            // for up to newAmount marks unless the section delays mark scanning;
                            // the cast to Int32 drops any fraction.
                            if (orderItemProduct.Dish.SupportsMultiQtyMarks()
                                && newAmount > orderItemProduct.Amount
                                && !Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
                            {
                                var (markState, markInfo, markErrors) =
                                    Controller.OrderOperationsController.GetCommodityMarkForDish(
                                        Order,
                                        orderItemProduct.ProductOrderItem,
                                        null,
                                        isSingleScanMode: false,
                                        maxMarksCount: (Int32)newAmount);

                                if (markState == CommodityMarkState.ReceiptDeclined)
                                {
                                    return;
                                }

                                // When the item's marks are declined, codes that came back in
                                // markErrors are still attached to the line, and the line amount
                                // is set to the scanned count plus those codes. Example: 2 scanned
                                // codes and 3 errors give amount 5.
                                if (markState == CommodityMarkState.OrderItemDeclined)
                                {
                                    int amountCodesToAdd = (markErrors?.Count ?? 0);
                                    if (amountCodesToAdd > 0)
                                    {
                                        int oldAmount = orderItemProduct.ScannedCodesCount;
                                        orderItemProduct.ProductOrderItem.SetMark(markInfo, markErrors);
                                        orderItemProduct.ProductOrderItem.IsCommodityMarkScanningSkipped = false;
                                        int newAmountValue = oldAmount + amountCodesToAdd;
                                        ChangeOrderItemProductAmount(orderItemProduct, newAmountValue - (int)orderItemProduct.Amount);
                                    }

                                    // The remainder is measured against the amount after the
                                    // change above. Example: newAmount 7 and amount now 5 adds two
                                    // single-unit lines marked as scanning skipped.
                                    var addingNewOrderItemAmount = (int)newAmount - (int)orderItemProduct.Amount;
                                    for (int i = 0; i < addingNewOrderItemAmount; i++)
                                    {
                                        TryAddProduct(
                                            orderItemProduct.Dish,
                                            orderItemProduct.ProductSize,
                                            1,
                                            false,
                                            orderItemProduct.ProductOrderItem.Barcode,
                                            token,
                                            isCommodityMarkScanningSkipped: true);
                                    }
                                    // This path saves through ResetAndSave and returns, so it
                                    // bypasses CanChangeOrderItemQuantity, the container
                                    // assignment and the final save.
                                    ResetAndSave(token);
                                    return;
                                }
                                else if (markState != CommodityMarkState.NotRequired && markErrors != null && markErrors.Count > 0)
                                {
                                    // For any other state that needs marks and reports errors, the
                                    // marks are attached and the normal amount change below still
                                    // runs.
                                    orderItemProduct.ProductOrderItem.SetMark(markInfo, markErrors);
                                }
                            }

                            if (orderItemProduct.Dish.SupportsMultiQtyMarks() && newAmount < orderItemProduct.Amount)
                            {
                                // Surplus scanned codes are removed before the amount drops.
                                // Example: 5 codes and newAmount 3 removes 2; a failed removal
                                // ends the command with the amount unchanged.
                                int repeatRemoveMarkCount = orderItemProduct.ScannedCodesCount - (int)newAmount;
                                if (repeatRemoveMarkCount > 0 && !TryDeleteMultipleProductMarks(orderItemProduct, repeatRemoveMarkCount))
                                {
                                    return;
                                }
                            }

                            if (!CanChangeOrderItemQuantity(orderItemProduct, orderItemProduct.PriceWithChildren, newAmount, orderItemProduct.Amount))
                                return;
                            ChangeOrderItemProductAmount(orderItemProduct, newAmount - orderItemProduct.Amount);
                            ShowOrderItemOnCustomerDisplay(orderItemProduct);
                        } else {
                            // An increase on a line whose price differs from its sale price adds
                            // the difference as another product line instead of changing this one,
                            // without passing through CanChangeOrderItemQuantity.
                            TryAddProduct(orderItemProduct.Dish, orderItemProduct.ProductSize,
                                newAmount - orderItemProduct.Amount, false, orderItemProduct.ProductOrderItem.Barcode, token);
                        }

                        orderItemProduct.CurrentContainer = container;
                    } else if (orderModel.SelectedItem is IOrderItemCompoundModel) {
                        var orderItemCompound = (IOrderItemCompoundModel)orderModel.SelectedItem;
                        decimal newAmount;
                        using (Controller.SuspendDelayedPrinting(orderItemCompound.CompoundOrderItem))
                        using (Controller.SuspendExternalOrderEdit()) {
                            var showPopupResult = ViewManager.ShowAmountEditPopup(orderItemCompound);
                            if (!showPopupResult.HasValue)
                                return;
                            newAmount = showPopupResult.Value.First;
                        }
                        decimal currentPrice = orderItemCompound.PriceWithChildren;
                        var currentSalePriceWithoutExternalPrice = orderItemCompound.GetSalePriceIgnoringPredefinedPrice();
                        // As with products, an increase on a compound whose price differs from its
                        // sale price creates a new compound line instead of changing this one.
                        if (currentSalePriceWithoutExternalPrice != currentPrice && newAmount > orderItemCompound.Amount)
                        {
                            // The new line starts as a copy of the selected compound, whose amount
                            // is changed by the difference and whose PrintTime is cleared.
                            var compoundWithIncreasedAmount = Services.Orders.GetCopyOfOrderItem(
                                orderItemCompound.CompoundOrderItem.ToCompoundOrderItem(), false);
                            Services.Orders.ChangeCookingItemAmount(compoundWithIncreasedAmount, newAmount - orderItemCompound.Amount);
                            compoundWithIncreasedAmount.PrintTime = null;
                            // The cost sum is read before and after adding so the event below can
                            // report the sum the new line added.
                            var oldOrderSum = Order.OrderPrices.GetCostSum();
                            var createdOrderItemBuilder = Services.Orders.GetNewCompoundOrderItem(compoundWithIncreasedAmount.ToCompoundOrderItem());
                            IOrderItemCompoundModel createdOrderItemModel = null;
                            // createdOrderItemModel is assigned only when the lambda runs; if it
                            // stays null the command ends without printing, reselecting or saving.
                            TryToExecuteAddItemOrSugestCreateNewOrder(
                                () => createdOrderItemModel = Order.CreateCompound(createdOrderItemBuilder,
                                    CreateCompoundAdditionalActions, token));
                            if(createdOrderItemModel == null)
                            {
                                return;
                            }
                            TryPrintOnAddIfRequired(createdOrderItemModel, token);
                            // Selection moves to the new compound, and the event below reads the
                            // selected item, so this assignment must come first.
                            Order.SelectedItem = createdOrderItemModel;
                            var newOrderSum = Order.OrderPrices.GetCostSum();
                            Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder,
                                Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(((IOrderItemCompoundModel)Order.SelectedItem).CompoundOrderItem),
                                ((IOrderItemCompoundModel)Order.SelectedItem)
                                    .CompoundOrderItem.GetAmount(), newOrderSum - oldOrderSum);
                        }
                        else
                        {
                            if (!CanChangeOrderItemQuantity(orderItemCompound, orderItemCompound.PriceWithChildren, newAmount, orderItemCompound.Amount))
                                return;
                            ChangeOrderItemCompoundAmount(orderItemCompound, newAmount - orderItemCompound.Amount);
                            ShowOrderItemOnCustomerDisplay(orderItemCompound);
                        }
                    } else if (orderModel.SelectedItem is IOrderItemComboModel) {
                        var orderItemCombo = (IOrderItemComboModel)orderModel.SelectedItem;
                        decimal newAmount;
                        // A combo has no single cooking item, so delayed printing is suspended for
                        // every cooking child.
                        using (Controller.SuspendDelayedPrinting(orderItemCombo.Children.OfType<IOrderItemCookingModel>().Select(i => i.CookingItem)))
                        using (Controller.SuspendExternalOrderEdit()) {
                            var showPopupResult = ViewManager.ShowAmountEditPopup(orderItemCombo);
                            if (!showPopupResult.HasValue)
                                return;
                            newAmount = showPopupResult.Value;
                        }
                        // Combos pass Price to the gate, while products and compounds pass
                        // PriceWithChildren.
                        if (!CanChangeOrderItemQuantity(orderItemCombo, orderItemCombo.Price, newAmount, orderItemCombo.Amount))
                            return;
                        ChangeOrderItemComboAmount(orderItemCombo, newAmount - orderItemCombo.Amount);
                        ShowOrderItemOnCustomerDisplay(orderItemCombo);
                    }

                    // Reached only when no branch returned early; it also runs when the selected
                    // item matched none of the branches.
                    orderModel.Save(token);
                }
            }

            private bool CanChangeOrderItemQuantity(IOrderItemModel orderItem, decimal currentPrice, decimal newAmount, decimal oldAmount,
                decimal additionalSumAfterUpdatePrice = 0) {
                // A new amount of zero or below throws rather than returning false, so removing a
                // line must go through another command.
                if (newAmount <= 0)
                    throw new ArgumentOutOfRangeException(nameof(newAmount), "Amount must be positive");
                // An unchanged amount returns false, which makes callers return without saving.
                if (oldAmount == newAmount)
                    return false;
                if (oldAmount > newAmount) {
                    // A decrease needs permission to delete items that have not been printed.
                    if (!CanDeleteNotPrintedItems(new[] { orderItem }))
                        return false;
                } else {
                    // The new sum is projected from the unit price. Example: a price of 30 at
                    // amount 2 raised to 5 gives 30 / 2 * 5 = 75, plus any additional sum.
                    var newOrderSum = currentPrice / oldAmount * newAmount + additionalSumAfterUpdatePrice;
                    // The client payment limit is checked only when the projected sum is positive.
                    if (newOrderSum > 0 && !Controller.CheckClientPaymentsLimit(newOrderSum))
                        return false;
                }
                return true;
            }
        }
    }
}
