/*
 * Handles the plus, minus and quantity-change commands of the order editor while several order
 * items are selected at once. Plus and minus each collect the selected products, compounds and
 * combos into lists. They then run checks that can reject the whole selection before anything
 * changes. After that they change every item inside one batch update bound to the lock token and
 * save the order. If exactly one item is selected, it is shown on the customer display; otherwise
 * the order total is shown. Typed quantity entry is always refused in this mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Common.Persistence;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Discounts;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Interfaces;
using Brarovo.Localization;
using Guid = System.Guid;

namespace IxteMex.Controllers
{
    partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
    {
        #region OEModes

        private sealed partial class StateSelectionModeMultiple : StateBaseSelectionMode
        {
            /// <summary>
            /// Adds one unit to every selected item. The all-or-nothing checks throw before the
            /// batch update starts, so a rejected selection leaves the order untouched.
            /// </summary>
            public override void OrderItemPlus(ILockedObjectsToken token)
            {
                // The lists are materialized so the counts, the Single() calls and the repeated
                // Any() checks all see the same items.
                var products = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemProductModel>()
                    .Where(p => p.InMultipleSelection)
                    .ToList();
                var compounds = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemCompoundModel>()
                    .Where(p => p.InMultipleSelection)
                    .ToList();
                var combos = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemComboModel>()
                    .Where(c => c.InMultipleSelection).ToList();
                // If even one selected item cannot take another unit, the whole command fails, not
                // just that item.
                if (
                    products.Any(oi => !oi.CanAddOne) ||
                    compounds.Any(oi => !oi.CanAddOne) ||
                    combos.Any(oi => !oi.CanAddOne))
                {
                    throw new InvalidOperationException("Can't increase quantity of some of selected order items");
                }
                // A selection with any printed item of any kind is not increased.
                if (
                    products.Any(p => p.State != OrderProductState.Added)
                    || compounds.Any(p => p.State != OrderProductState.Added)
                    || combos.Any(c => c.State != OrderProductState.Added))
                {
                    throw new InvalidOperationException("Can't increase quantity of printed products");
                }

                // Each product reports the amounts it needs for one more unit; these are grouped
                // by key and summed, so shared ingredients are checked against the combined need.
                // Example: A needs 1 of X and B needs 2 of X, giving {X: 3}. A failed check
                // returns quietly. Compounds and combos are not checked here, and nothing is
                // checked when no products are selected.
                if (products.Any() && !CheckStopList(products.SelectMany(product => GetProductDependentAmounts(product, 1)).GroupBy(x => x.Key, x => x.Value).ToDictionary(productGroup => productGroup.Key, productGroup => productGroup.Sum())))
                {
                    return;
                }

                // All changes below happen inside this batch update, which ends when the using
                // block is left.
                using (Order.InBatchUpdate(token))
                {
                    // True only when exactly one item of any kind is selected; it decides between
                    // showing that item and showing the total.
                    var singleItemOrder = products.Count + compounds.Count + combos.Count == 1;

                    foreach (var product in products)
                    {
                        ICommodityMarkInfo markLocal = null;
                        var disableWeighting = false;
                        var dish = product.BaseOrderEntry.CommodityMark;
                        var builder = product.ProductOrderItem;
                        // The `is var` pattern always matches, so this branch runs exactly when
                        // the line has no mark or its mark cannot take one more unit. The else
                        // branch therefore only sees lines whose mark can take another unit.
                        if ((dish == null || !dish.CanChangeQuality(1)) && Controller.OrderOperationsController.GetCommodityMarkForDish(Order, builder, null, false, null, true) is var getCommodityMarkDishResponse)
                        {
                            CommodityMarkState markState;
                            (markState, markLocal, _) = getCommodityMarkDishResponse;

                            // A cancelled mark request stops the whole plus command, including the
                            // remaining selected items.
                            if (markState == CommodityMarkState.Canceled)
                            {
                                return;
                            }

                            // A Disabled state means the product is added without a mark and with
                            // weighting turned off.
                            disableWeighting = markState == CommodityMarkState.Disabled;
                        }
                        else if (builder.CommodityMark?.Container != null
                                 && !Order.Builder.CanIncreaseProductAmountByBarcodeLimit(1, builder.CommodityMark.MarkBarcode, builder.CommodityMark.Container,
                                     out decimal resultAmount))
                        {
                            // The existing mark's container caps how much can be sold under one
                            // barcode. If one more unit would pass that cap, a warning shows the
                            // resulting amount and the container amount, both formatted "##.##",
                            // and the command stops.
                            var messageError = String.Format(OrderScreenLocalResources.TheMarkedProductLimitIsOverReached,
                                resultAmount.ToString("##.##"),
                                builder.CommodityMark.Container.Amount.ToString("##.##"));
                            Services.Messages.AddWarningMessage(messageError, "velvoBex",
                                CommonConstants.RemoveWarningMessagesInterval, false);
                            return;
                        }

                        var priceWithChildren = product.PriceWithChildren;
                        var salePriceSum = product.GetSalePriceIgnoringPredefinedPrice();
                        // A separate line is added instead of incrementing this one in four cases:
                        // a new mark was obtained, the price with children differs from the sale
                        // price ignoring the predefined price, the existing mark cannot take
                        // another unit, or weighting is disabled.
                        if (markLocal != null || priceWithChildren != salePriceSum || (dish != null && !dish.CanChangeQuality(1)) || disableWeighting)
                        {
                            // The mark is null when weighting is disabled. Otherwise it is the
                            // existing mark if it can take one more unit, else the newly obtained
                            // one. Example: when the existing mark can take a unit, no new mark
                            // was fetched and only a price difference led here, so the existing
                            // mark is passed on.
                            var commodityMark = disableWeighting ? null : dish != null && dish.CanChangeQuality(1) ? dish : markLocal;
                            // The added amount is the mark's fractional amount when the mark has a
                            // container and that amount is set; otherwise it is 1.
                            TryAddProduct(product.Dish, product.ProductSize, commodityMark?.Container != null && commodityMark.FractionalAmount.HasValue ? commodityMark.FractionalAmount.Value : 1, false, null, token, null, commodityMark, true, disableWeighting, null);
                        }
                        else
                        {
                            // This is the plain case: same price and no mark constraints, so the
                            // existing line's amount grows by one.
                            ChangeOrderItemProductAmount(product, 1);
                        }
                    }

                    if (products.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(products.Single(), false);
                    }

                    foreach (var compound in compounds)
                    {
                        // For a compound, a price mismatch means a new compound line is created
                        // from a copy, rather than changing the existing line's amount.
                        var priceWithChildren = compound.PriceWithChildren;
                        var salePriceSum = compound.GetSalePriceIgnoringPredefinedPrice();

                        if (priceWithChildren != salePriceSum)
                        {
                            var priceDiffFakedCompound =
                                Services.Orders.GetCopyOfOrderItem(compound.CompoundOrderItem.ToCompoundOrderItem(), false);
                            Services.Orders.ChangeCookingItemAmount(priceDiffFakedCompound, 1);
                            // Clearing the print time lets the new compound count as not yet
                            // printed, even when the copied source was.
                            priceDiffFakedCompound.PrintTime = null;
                            // The order cost is measured before and after the add so that the
                            // new-item event reports only the added cost.
                            var priceBefore = Order.OrderPrices.GetCostSum();
                            var newCompound =
                                Services.Orders.GetNewCompoundOrderItem(priceDiffFakedCompound.ToCompoundOrderItem());
                            IOrderItemCompoundModel compoundModel = null;
                            TryToExecuteAddItemOrSugestCreateNewOrder(
                                () => compoundModel = Order.CreateCompound(
                                    newCompound,
                                    item => CreateCompoundAdditionalActions(item), token));
                            // compoundModel stays null when the add did not happen through the
                            // callback, and the command then stops.
                            if (compoundModel == null)
                            {
                                return;
                            }
                            TryPrintOnAddIfRequired(compoundModel, token);
                            // The new compound becomes the selected item, and the event arguments
                            // below are read from it.
                            Order.SelectedItem = compoundModel;
                            var priceAfter = Order.OrderPrices.GetCostSum();
                            Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder,
                                Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(((IOrderItemCompoundModel)Order.SelectedItem).CompoundOrderItem),
                                ((IOrderItemCompoundModel)Order.SelectedItem).CompoundOrderItem.GetAmount(),
                                priceAfter - priceBefore);
                            ShowOrderItemOnCustomerDisplay(compoundModel, false);
                        }
                        else if (salePriceSum == priceWithChildren)
                        {
                            // When the prices match, the existing compound line's amount simply
                            // grows by one.
                            ChangeOrderItemCompoundAmount(compound, 1);
                        }
                    }

                    if (compounds.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(compounds.Single(), false);
                    }

                    // Combos are always incremented in place, with no stop-list, mark or price
                    // checks.
                    foreach (var combo in combos)
                    {
                        ChangeOrderItemComboAmount(combo, 1);
                    }

                    if (combos.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(combos.Single(), false);
                    }

                    if (!singleItemOrder)
                    {
                        CustomerDisplay.ShowTotalSum(Order.TotalSum);
                    }

                    // Saving here, after all items have changed, persists the whole batch at once
                    // under the lock token.
                    Controller.ResetIsPrintedBillActualIfNeeded();
                    Order.Save(token);
                }
            }

            /// <summary>
            /// Removes one unit from every selected item. There is no stop-list or mark handling,
            /// only the capability check and a permission check for unprinted items.
            /// </summary>
            public override void OrderItemMinus(ILockedObjectsToken token)
            {
                var products = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemProductModel>()
                    .Where(p => p.InMultipleSelection)
                    .ToList();
                var compounds = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemCompoundModel>()
                    .Where(p => p.InMultipleSelection)
                    .ToList();
                var combos = Order.ProductsWithCompoundsAndCombos.OfType<IOrderItemComboModel>().Where(c => c.InMultipleSelection).ToList();
                if (
                    products.Any(i => !i.CanRemoveOne) ||
                    compounds.Any(i => !i.CanRemoveOne) ||
                    combos.Any(i => !i.CanRemoveOne))
                {
                    throw new InvalidOperationException("Can't decrease quantity of some of selected order items");
                }

                // Deleting not-printed items needs a permission check; it runs when any selected
                // item of any kind is not printed.
                if (
                    products.Any(p => p.State == OrderProductState.Added)
                    || compounds.Any(p => p.State == OrderProductState.Added)
                    || combos.Any(c => c.State == OrderProductState.Added))
                {
                    // Products, compounds and combos are merged into one list so the permission
                    // check sees the whole selection at once. A refusal returns without any
                    // change.
                    if (!CanDeleteNotPrintedItems((products as IEnumerable<IOrderItemModel>).Concat(compounds).Concat(combos).ToList()))
                    {
                        return;
                    }
                }

                using (Order.InBatchUpdate(token))
                {
                    var singleItemOrder = products.Count + compounds.Count + combos.Count == 1;
                    // Each product's amount is decreased by one through the same helper that the
                    // plus command uses with +1.
                    foreach (var product in products)
                    {
                        ChangeOrderItemProductAmount(product, -1);
                    }

                    if (products.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(products.Single(), false);
                    }

                    // Compounds are decreased in place; unlike plus, no new lines are created for
                    // price differences.
                    foreach (var compound in compounds)
                    {
                        ChangeOrderItemCompoundAmount(compound, -1);
                    };

                    if (compounds.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(compounds.Single(), false);
                    }

                    foreach (var combo in combos)
                    {
                        ChangeOrderItemComboAmount(combo, -1);
                    };

                    if (combos.Count == 1 && singleItemOrder)
                    {
                        ShowOrderItemOnCustomerDisplay(combos.Single(), false);
                    };

                    // With more than one selected item, no single item is shown, so the customer
                    // display gets the new total instead.
                    if (!singleItemOrder)
                    {
                        CustomerDisplay.ShowTotalSum(Order.TotalSum);
                    }

                    Controller.ResetIsPrintedBillActualIfNeeded();
                    Order.Save(token);
                }
            }

            /// <summary>
            /// In this mode a quantity cannot be typed in; only one-step plus and minus are
            /// supported.
            /// </summary>
            public override void OrderItemQuantityChange(ILockedObjectsToken token)
            {
                throw new InvalidOperationException("Can't change order item quantity in multiple selection mode");
            }
        }
        #endregion
    }
}
