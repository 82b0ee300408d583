/*
 * Does two jobs for the order editor: it reports modifier quantity changes to the front-event
 * service, and it decides whether a clicked product can be merged into an existing order row. For
 * modifiers, the group modifier model holds the state before the edit and the proxy holds the
 * state after. Each child product is diffed between the two, and add or delete events are fired
 * with quantities scaled by the parent product amount. For merging, every compatibility check must
 * pass. The rest covers the split thresholds, disposal and navigation after a bill is printed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Context;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Core.Discounts.Policies;
using Brarovo.CashServer.Services.Core.DomainExceptions;
using Brarovo.CashServer.Services.Core.Validation;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Discounts.Policies;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.PrintWriting.Codes;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.BalancingOperations;
using Brarovo.CashServer.Services.Extensions.Commodity;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.History;
using Brarovo.CashServer.Services.Validators.Orders;
using IxteMex.Api.Data.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.PrintTemplates;
using Brarovo.Telemetry;
using Enumerable = System.Linq.Enumerable;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        /// <summary>
        /// Goes through every child in the proxy and sends it down the marked or unmarked path. The
        /// diffs only find something if groupModifier still holds the old modifiers when this runs;
        /// once the model has been updated, no events come out. Every quantity reported is child
        /// amount times parent amount, so a child amount of 2 on a parent amount of 3 is reported
        /// as 6.
        /// </summary>
        private static void FireChangeGroupModifiresEvents(IOrderItemGroupModifierModel groupModifier, IOrderItemGroupModifierProxy proxy)
        {
            var order = groupModifier.Order.Builder;
            var parentProductAmount = groupModifier.Parent.Amount;
            // The license flag is read once and passed down, so every child in one call uses the
            // same multi-quantity mode.
            var isMultiQtyMarksActive = Services.License.IsMultiQtyMarksActive;

            foreach (var modifierAfter in proxy.Modifiers)
            {
                // Products that can take a commodity mark are tracked per mark entry as well as by
                // total amount.
                if (modifierAfter.Product.BaseProduct.CanSetMark())
                {
                    FireEventsForMarkedModifier(groupModifier, modifierAfter, order, parentProductAmount, isMultiQtyMarksActive);
                }
                else
                {
                    FireEventsForNonMarkedModifier(groupModifier, modifierAfter, order, parentProductAmount);
                }
            }
        }

        private static void FireEventsForMarkedModifier(
            IOrderItemGroupModifierModel groupModifier, 
            IOrderItemChildModifierProxy modifierAfter, 
            IBaseOrderBuilder order, 
            decimal parentProductAmount,
            bool isMultiQtyMarksActive)
        {
            // Entries already in the order are collected across all products in the group. An
            // entry only counts as new when no child of any product holds it.
            var childrenAlreadyInOrder = groupModifier.Modifiers.Select(m => m.ChoiceBindingEntry).ToList();
            var childrenToAdd = modifierAfter.CurrentMarkModifiers.Except(childrenAlreadyInOrder).ToList();
            // Removals are limited to entries of this one product that the proxy no longer lists
            // among its current marks. Both sets are built with Except, so they use the entry
            // builders' own equality.
            var childrenToRemove = groupModifier.Modifiers
                                                .Where(m => m.ChoiceBinding.Product == modifierAfter.Product.BaseProduct)
                                                .Select(m => m.ChoiceBindingEntry)
                                                .Except(modifierAfter.CurrentMarkModifiers).ToList();

            // Each added or removed marked entry fires its own event with its own amount, before
            // the unmarked part of the quantity is handled.
            FireEventsForAddedMarkModifiers(modifierAfter, childrenToAdd, order, parentProductAmount);
            FireEventsForRemovedMarkModifiers(modifierAfter, childrenToRemove, order, parentProductAmount);

            // Which rule handles the quantity not covered by marks depends on the license flag
            // read by the caller.
            if (isMultiQtyMarksActive)
            {
                FireEventsForMultiQtyMarksWithoutMark(groupModifier, modifierAfter, order, parentProductAmount);
            }
            else
            {
                FireEventsForSingleMarkWithoutMark(modifierAfter, order, parentProductAmount);
            }
        }

        private static void FireEventsForAddedMarkModifiers(IOrderItemChildModifierProxy modifierAfter,
                                                            IEnumerable<IChoiceBindingEntryBuilder> childrenToAdd,
                                                            IBaseOrderBuilder order, decimal parentProductAmount)
        {
            foreach (var child in childrenToAdd)
            {
                Services.FrontEvents.FireNewItemAddedToOrder(order, [modifierAfter.Product.BaseProduct.CastForEvent(child.Amount * parentProductAmount)]);
            }
        }

        private static void FireEventsForRemovedMarkModifiers(IOrderItemChildModifierProxy modifierAfter,
                                                              IEnumerable<IChoiceBindingEntryBuilder> childrenToRemove,
                                                              IBaseOrderBuilder order, decimal parentProductAmount)
        {
            foreach (var child in childrenToRemove)
            {
                Services.FrontEvents.FireDeletedNewItems(order, [modifierAfter.Product.BaseProduct.CastForEvent(child.Amount * parentProductAmount)], null);
            }
        }

        /// <summary>
        /// Compares the first existing entry for the product with the proxy amount. Three cases are
        /// handled: newly added, dropped to zero, or changed. Equal amounts fire nothing. Example:
        /// before 3, after 1, parent 2 gives a difference of -2, so a deletion of 4 is reported.
        /// </summary>
        private static void FireEventsForMultiQtyMarksWithoutMark(IOrderItemGroupModifierModel groupModifier,
                                                                  IOrderItemChildModifierProxy modifierAfter,
                                                                  IBaseOrderBuilder order, decimal parentProductAmount)
        {
            // FirstOrDefault is used because a marked product can have several entries in the
            // group, one per mark.
            var modifierBefore = groupModifier.Modifiers.FirstOrDefault(m => m.ChoiceBinding.Product == modifierAfter.Product.BaseProduct);
            if (modifierBefore is null && modifierAfter.Amount > 0)
            {
                Services.FrontEvents.FireNewItemAddedToOrder(order, [modifierAfter.Product.BaseProduct.CastForEvent(modifierAfter.Amount * parentProductAmount)]);
            }
            else if (modifierBefore != null && modifierAfter.Amount == 0)
            {
                Services.FrontEvents.FireDeletedNewItems(order, [modifierAfter.Product.BaseProduct.CastForEvent(modifierBefore.Amount * parentProductAmount)], null);
            }
            else if (modifierBefore != null && modifierBefore.Amount != modifierAfter.Amount)
            {
                // The difference here is after minus before, so a positive value means an
                // addition. The unmarked method below uses the opposite sign.
                var quantityDiff = modifierAfter.Amount - modifierBefore.Amount;
                if (quantityDiff > 0)
                {
                    Services.FrontEvents.FireNewItemAddedToOrder(order,
                                                                 [modifierAfter.Product.BaseProduct.CastForEvent(quantityDiff * parentProductAmount)]);
                }
                else
                {
                    Services.FrontEvents.FireDeletedNewItems(order,
                                                             [modifierAfter.Product.BaseProduct.CastForEvent(-quantityDiff * parentProductAmount)], null);
                }
            }
        }

        private static void FireEventsForSingleMarkWithoutMark(IOrderItemChildModifierProxy modifierAfter,
                                                               IBaseOrderBuilder order, decimal parentProductAmount)
        {
            // Only the units without a mark are reported here. For example, amount 5 with 2 mark
            // entries and parent amount 1 reports 3 added units. A result of zero or less fires no
            // event, so a decrease is never reported by this path.
            var totalAmount = modifierAfter.Amount - modifierAfter.CurrentMarkModifiers.Count;
            if (totalAmount > 0)
            {
                Services.FrontEvents.FireNewItemAddedToOrder(order,
                                                             [modifierAfter.Product.BaseProduct.CastForEvent(totalAmount * parentProductAmount)]);
            }
        }

        /// <summary>
        /// Unmarked children are diffed by total amount alone: a missing previous entry means an
        /// addition, otherwise the signed difference picks an add or delete event.
        /// </summary>
        private static void FireEventsForNonMarkedModifier(IOrderItemGroupModifierModel groupModifier,
                                                           IOrderItemChildModifierProxy modifierAfter,
                                                           IBaseOrderBuilder order, decimal parentProductAmount)
        {
            var modifierProduct = modifierAfter.Product.BaseProduct;
            // SingleOrDefault throws InvalidOperationException if the group holds more than one
            // entry for the same unmarked product. So there must be at most one such entry.
            var modifierBefore = groupModifier.Modifiers.SingleOrDefault(gm => gm.ChoiceBinding.Product == modifierProduct);
            if (modifierBefore == null)
            {
                // A child that is new with amount zero fires nothing.
                if (modifierAfter.Amount > 0)
                {
                    Services.FrontEvents.FireNewItemAddedToOrder(order, [modifierProduct.CastForEvent(modifierAfter.Amount * parentProductAmount)]);
                }
            }
            else
            {
                if (modifierBefore.Amount != modifierAfter.Amount)
                {
                    // Before minus after: positive means units were removed. For example, before
                    // 4, after 1, parent 2 reports 6 deleted.
                    var quantityDiff = modifierBefore.Amount - modifierAfter.Amount;
                    if (quantityDiff > 0)
                    {
                        Services.FrontEvents.FireDeletedNewItems(order, [modifierProduct.CastForEvent(quantityDiff * parentProductAmount)], null);
                    }
                    else
                    {
                        Services.FrontEvents.FireNewItemAddedToOrder(order, [modifierProduct.CastForEvent(-quantityDiff * parentProductAmount)]);
                    }
                }
            }
        }

        /// <summary>
        /// The clicked product may only raise an existing row's amount when every check passes. The
        /// checks run in order and stop at the first failure. The size check runs first and throws
        /// ArgumentNullException when the row or the clicked product is null, before any other
        /// check reads them.
        /// </summary>
        bool CanChangeProductAmountByProductClick(IOrderItemProductModel product, IProduct clickedProduct, decimal amount, IProductSize productSize, 
                                                  IPriceListDocument selectedOrderPriceListDocument,
                                                  IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument,
                                                  IClientPriceCategory priceCategory,
                                                  string barcode, ICommodityMarkInfo mark, bool isChangeAmount)
        {
            if (!IsNewProductSizeCompatibleWithExistingProduct(clickedProduct, productSize, product))
            {
                return false;
            }

            if (!CheckProductBasicCompatibility(product, clickedProduct))
            {
                return false;
            }

            if (!CheckProductMarkCompatibility(product, mark, isChangeAmount))
            {
                return false;
            }

            if (!CheckProductPriceListCompatibility(product, selectedOrderPriceListDocument, useBasePriceListDocument))
            {
                return false;
            }

            if (!CheckProductAmountCompatibility(product, amount))
            {
                return false;
            }

            if (!CheckProductModifiersCompatibility(product, clickedProduct, selectedPriceListDocumentBySchedule, useBasePriceListDocument, priceCategory))
            {
                return false;
            }

            if (!CheckProductBarcodeCompatibility(product, barcode))
            {
                return false;
            }

            return CheckProductMixCompatibility(product);
        }

        private bool CheckProductBasicCompatibility(IOrderItemProductModel product, IProduct clickedProduct)
        {
            // A row given a custom dish name is never merged.
            if (product.BaseOrderEntry.DishCustomName != null)
            {
                return false;
            }

            // The target course comes from the products service unless the order is in course view
            // mode and the dish has no default course. In that case the order's current course is
            // used. The row must already be in that course.
            var courseNumber = !order.IsCourseViewMode || product.Dish.DefaultCourse.HasValue
                                   ? Services.Products.GetDefaultCourseFor(product.Dish, order.Builder)
                                   : order.CurrentCourse;

            // A merge also needs all of the following: an ordinary product (no balance sale, open
            // price or time pay), a row price equal to its computed sale price, the current guest,
            // no modifiers, combo, comment or mix, a mix group of exactly one row, and
            // duplicate-row joining turned on in the config.
            return product.Course == courseNumber &&
                   clickedProduct.UseBalanceForSell == false &&
                   clickedProduct.CanSetOpenPrice == false &&
                   clickedProduct.IsTimePayProduct == false &&
                   product.PriceWithChildren == product.GetSalePriceIgnoringPredefinedPrice() &&
                   product.Guest.IsCurrentGuest &&
                   product.Modifiers.Count == 0 &&
                   product.Combo == null &&
                   product.Comment == null &&
                   product.Mix == null &&
                   product.GetMixGroup().Count == 1 &&
                   Services.Config.CashServerConfig.JoinDuplicateRowsInOrder;
        }

        private bool CheckProductMarkCompatibility(IOrderItemProductModel product, ICommodityMarkInfo mark, bool isChangeAmount)
        {
            // Products that take no mark always pass. With containers, neither the row nor the
            // incoming item may carry a mark, and the call must be an amount change. Without
            // containers, the incoming item must carry no mark, and either this is an amount
            // change or the dish supports multi-quantity marks.
            if (product.Dish.CanSetMark())
            {
                return product.Dish.Containers.Any()
                    ? product.CommodityMark == null && mark == null && isChangeAmount
                    : mark == null && (isChangeAmount || product.Dish.SupportsMultiQtyMarks());
            }

            return true;
        }

        private bool CheckProductPriceListCompatibility(IOrderItemProductModel product,
                                                        IPriceListDocument selectedOrderPriceListDocument,
                                                        bool useBasePriceListDocument)
        {
            // Three pairings are accepted. With no order price list and the base list not used,
            // the row must have a null document id. With no order price list and the base list
            // used, the row id must be Guid.Empty. With a selected document, the ids must match.
            return (selectedOrderPriceListDocument == null && !useBasePriceListDocument && product.ProductOrderItem.PriceListDocumentId == null) ||
                   (selectedOrderPriceListDocument == null && useBasePriceListDocument && product.ProductOrderItem.PriceListDocumentId == Guid.Empty) ||
                   (selectedOrderPriceListDocument != null && product.ProductOrderItem.PriceListDocumentId == selectedOrderPriceListDocument.Id);
        }

        private static bool CheckProductAmountCompatibility(IOrderItemProductModel product, decimal amount)
        {
            // Both amounts must be whole numbers and the merged total must not exceed 999.999. For
            // example, adding 2.5 fails, and adding 2 to 998 fails because the total is 1000.
            return amount - Math.Round(amount) == 0 &&
                   product.Amount - Math.Round(product.Amount) == 0 &&
                   product.Amount + amount <= 999.999m;
        }

        private static bool CheckProductModifiersCompatibility(IOrderItemProductModel product, IProduct clickedProduct,
                                                               IPriceListDocument selectedPriceListDocumentBySchedule,
                                                               bool useBasePriceListDocument, IClientPriceCategory priceCategory)
        {
            return ModifiersHelper.AreModifiersCompatible(product.ProductOrderItem, clickedProduct, selectedPriceListDocumentBySchedule, useBasePriceListDocument, priceCategory);
        }

        private bool CheckProductBarcodeCompatibility(IOrderItemProductModel product, string barcode)
        {
            // The barcode is only compared when barcode info is saved. Then the row's barcode must
            // equal the scanned one, so two null barcodes also match.
            return !SaveAndCheckBarcodeInfo || product.ProductOrderItem.Barcode == barcode;
        }

        private bool CheckProductMixCompatibility(IOrderItemProductModel product)
        {
            // Takes the guest's last row by OrderRank. If it is a product with a mix that is not
            // deleted, the check fails. A row without a mix, or a last row that is not a product,
            // passes because the null-propagated comparison is false. Last throws when the guest
            // has no rows.
            return !((product.Guest.Products.OrderBy(x => x.BaseOrderItem.OrderRank).Last() as IOrderItemProductModel)?.Mix?.Deleted == false);
        }

        /// <summary>
        /// Sizes must agree before the scales are even looked at. With no scale on either side, the
        /// product is compatible. If only one side has a size, or the scales differ, it is not.
        /// </summary>
        private static bool IsNewProductSizeCompatibleWithExistingProduct(IProduct newProduct, IProductSize productSize, IOrderItemProductModel existingProduct)
        {
            if (null == existingProduct)
            {
                throw new ArgumentNullException(nameof(existingProduct));
            }

            if (newProduct == null)
            {
                throw new ArgumentNullException(nameof(newProduct));
            }

            var scale = newProduct.Scale;

            if (null == scale && null == existingProduct.ProductSize)
            {
                return true;
            }

            if ((null == scale && null != existingProduct.ProductSize) || (null != scale && null == existingProduct.ProductSize))
            {
                return false;
            }

            if (scale != existingProduct.ProductSize.Scale)
            {
                return false;
            }

            // An explicit size matches only if it is the row's size. Any other explicit size is
            // rejected just after the assertion.
            if (null != productSize && productSize == existingProduct.ProductSize)
            {
                return true;
            }

            Debug.Assert(scale != null, "scale != null");

            if (null != productSize)
            {
                return false;
            }

            // With no explicit size, the clicked product would get its available default size
            // (disabled sizes excluded), so it matches if that size is the row's size.
            if (scale.GetAvailableDefaultSize(newProduct.DisabledSizes) == existingProduct.ProductSize)
            {
                return true;
            }

            // Failing that, it only matches when exactly one size is available and that size is
            // the row's size.
            var avalSizes = scale.GetAvailableSizes(newProduct.DisabledSizes);
            return (avalSizes.Count == 1 && avalSizes.Single() == existingProduct.ProductSize);
        }

        private static bool CanSplitProduct(IOrderItemProductModel product)
        {
            // Splitting needs more than 0.001, so an amount of 0.001 or less cannot be split. The
            // compound check below uses the same bound.
            return product.Amount > 0.001m;
        }

        private static bool CanSplitCompound(IOrderItemCompoundModel compound)
        {
            return compound.Amount > 0.001m;
        }

        /// <summary>
        /// Delayed external edit callbacks run first, before the activity is disposed and base
        /// disposal runs. Unhooking ScreenChanged stops ViewManager from keeping this controller
        /// alive and calling it after disposal.
        /// </summary>
        protected override void DisposeCore()
        {
            CallDelayedExternalOrderEditCallbacks();
            Activity?.AddMetricEvent("brarovo.dispose_core");
            Activity?.Dispose();
            base.DisposeCore();
            ViewManager.ScreenChanged -= ViewManager_ScreenChanged;
            // The remembered decreased items are cleared so nothing is carried past disposal.
            lastDecreasedItems.Clear();
        }

        private static void NavigateAfterPrint(IOrderModel order)
        {
            // Delivery orders always return to the deliveries screen, whatever the configured
            // action after printing is.
            if (order.IsDeliveryOrder)
            {
                ViewManager.NavigateToDeliveriesScreenView();
                return;
            }

            switch (Services.Config.ActionAfterPrint)
            {
                case ActionAfterPrintType.OrderPage:
                    // Ничего не делаем
                    break;
                case ActionAfterPrintType.BlockPage:
                    ViewManager.LockUI();
                    break;
                case ActionAfterPrintType.PreviosPage:
                    ViewManager.NavigateToOrdersLastView();
                    break;
                // An unknown setting behaves like PreviosPage and returns to the last orders view.
                default:
                    ViewManager.NavigateToOrdersLastView();
                    break;
            }
        }
    }
}
