/*
 * The order edit screen's single-selection state handles three actions on the selected order item:
 * applying a price list document that is not active today, adding a mix to the current product,
 * and changing a product's size. Each action reads the selected model from Order, asks the view
 * manager for the user's choice, changes the order item, fires a front event describing the
 * change, and saves the order under the lock token it was given. FireCompoundItemChanged compares
 * an old and a new compound item and reports the difference as deleted and added entries plus a
 * size change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер окна редактирования заказа.
    /// </summary>
    // ReSharper disable once ClassTooBig
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
    {
        #region Nested types

        // ReSharper disable once ClassTooBig
        sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
        {
            // ReSharper disable once FunctionComplexityOverflow
            void FireCompoundItemChanged(ICompoundOrderItem oldItem, ICompoundOrderItem newItem, IBaseOrder order,
                IOrderPrices oldPrices, IOrderPrices newPrices)
            {
                // Both items are required, because every following step reads their components and
                // modifiers.
                if (oldItem == null)
                    throw new ArgumentNullException(nameof(oldItem));
                if (newItem == null)
                    throw new ArgumentNullException(nameof(newItem));

                var deleted = new List<BaseOrderEntryForEvent>();
                var added = new List<BaseOrderEntryForEvent>();

                // If the primary dish differs, or the secondary component appears, disappears or
                // changes dish, the item counts as fully replaced: one deletion event for all old
                // entries, one addition event for all new entries, and no per-modifier comparison.
                if (oldItem.PrimaryComponent.Dish.Id != newItem.PrimaryComponent.Dish.Id ||
                    (oldItem.SecondaryComponent == null && newItem.SecondaryComponent != null) ||
                    (oldItem.SecondaryComponent != null && newItem.SecondaryComponent == null) ||
                    (oldItem.SecondaryComponent != null && newItem.SecondaryComponent != null &&
                     oldItem.SecondaryComponent.Dish.Id != newItem.SecondaryComponent.Dish.Id))
                {
                    // Deletion events carry Controller.lastDecreasedAuthUser as the user; addition
                    // events carry no user.
                    Services.FrontEvents.FireDeletedNewItems(order, Services.FrontEvents.GetEventEntry(oldItem, oldPrices).ToList(), Controller.lastDecreasedAuthUser);
                    Services.FrontEvents.FireNewItemAddedToOrder(order, Services.FrontEvents.GetEventEntry(newItem, newPrices).ToList());
                    return;
                }

                // Common and primary-component modifiers of both items are full-outer-joined, with
                // each modifier serving as its own key, so a modifier found on only one side
                // yields a pair with an empty First or Second.
                var joinResult = oldItem.CommonModifiers
                    .Concat(oldItem.PrimaryComponent.Modifiers)
                    .FullOuterJoin(newItem.CommonModifiers.Concat(newItem.PrimaryComponent.Modifiers), a => a, a => a)
                    .ToList();

                // Only the old item is checked here: the replacement branch above has already
                // returned when one side has a secondary component and the other does not, so the
                // new one is non-null here.
                if (oldItem.SecondaryComponent != null)
                {
                    joinResult.AddRange(oldItem.SecondaryComponent.Modifiers
                        .FullOuterJoin(newItem.SecondaryComponent.Modifiers, a => a, a => a));
                }

                foreach (var item in joinResult)
                {
                    // A modifier only on the new side is reported as added in full; Single()
                    // expects GetEventEntry to yield exactly one entry for a modifier.
                    if (item.First.IsEmpty)
                    {
                        // Кол-во было 0 стало X
                        added.Add(Services.FrontEvents.GetEventEntry(item.Second.Value, newPrices).Single());
                        continue;
                    }

                    // A modifier only on the old side is reported as deleted in full, priced with
                    // the old prices.
                    if (item.Second.IsEmpty)
                    {
                        // Кол-во было X стало 0
                        deleted.Add(Services.FrontEvents.GetEventEntry(item.First.Value, oldPrices).Single());
                        continue;
                    }

                    // Only the difference is reported, e.g. amount 2 at cost 20 becoming 5 at cost
                    // 50 adds an entry with amount 3 and sum 30.
                    if (item.First.Value.Amount < item.Second.Value.Amount)
                    {
                        // Кол-во увеличилось
                        var deltaAmount = item.Second.Value.Amount - item.First.Value.Amount;
                        var deltaSum = newPrices[item.Second.Value].Cost - oldPrices[item.First.Value].Cost;
                        added.Add(item.Second.Value.CastForEvent(null, deltaAmount, deltaSum));
                        continue;
                    }

                    // Mirror case, e.g. 5 at cost 50 becoming 2 at cost 20 deletes an entry with
                    // amount 3 and sum 30; equal amounts fall through and report nothing.
                    if (item.First.Value.Amount > item.Second.Value.Amount)
                    {
                        // Кол-во уменьшилось
                        var deltaAmount = item.First.Value.Amount - item.Second.Value.Amount;
                        var deltaSum = oldPrices[item.First.Value].Cost - newPrices[item.Second.Value].Cost;
                        deleted.Add(item.First.Value.CastForEvent(null, deltaAmount, deltaSum));
                        continue;
                    }
                }

                // Events fire only for non-empty lists, deletions before additions.
                if (deleted.Count > 0)
                    Services.FrontEvents.FireDeletedNewItems(order, deleted, Controller.lastDecreasedAuthUser);
                if (added.Count > 0)
                    Services.FrontEvents.FireNewItemAddedToOrder(order, added);

                // Одинаковая сумма, но изменившийся размер
                if (!ReferenceEquals(oldItem.ProductSize, newItem.ProductSize))
                {
                    // The size is compared by reference; the event carries the change in the total
                    // cost of the whole price set.
                    Services.FrontEvents.FireChangedItemSize(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(newItem),
                        newPrices.GetCostSum() - oldPrices.GetCostSum(), oldItem.ProductSize);
                }
            }

            public override void SetPriceListDocument(ILockedObjectsToken token)
            {
                if (token == null)
                    throw new ArgumentNullException(nameof(token));

                // The price category is read once and used both to filter the documents and by the
                // chooser popup.
                var priceCategory = Order.Builder.GetPriceCategory();

                IDishOrderEntry orderItem;
                IProductSize productSize;
                decimal price;

                var selectedModel = Order.SelectedItem;
                // Each branch picks the size, the order entry whose price list document is shown,
                // and the displayed price.
                switch (selectedModel)
                {
                    case IOrderItemWithDishModelBase selectedEntryToDisplayAndEdit:
                    {
                        // These two models match the dish base case but are rejected before it is
                        // used.
                        if (selectedEntryToDisplayAndEdit is IOrderItemGroupModifierModel
                            || selectedEntryToDisplayAndEdit is IOrderItemTimePayServiceModel)
                        {
                            throw new InvalidOperationException(
                                $"Unsupported order item type {selectedEntryToDisplayAndEdit.GetType()}.");
                        }

                        productSize = Order.CurrentProduct.BaseOrderItem.TryGetOrderItemSize();
                        orderItem = selectedEntryToDisplayAndEdit.BaseOrderEntry;
                        price = selectedEntryToDisplayAndEdit.Price;

                        break;
                    }

                    case IOrderItemCompoundModel selectedEntryToDisplayAndEdit:
                    {
                        // A compound model is accepted only when it has no components; its primary
                        // component then provides the dish.
                        if (selectedEntryToDisplayAndEdit.Components.Any())
                        {
                            throw new
                                InvalidOperationException("Cannot apply pricelist document to compound item with both components.");
                        }

                        productSize = Order.CurrentCompound.CompoundOrderItem.TryGetOrderItemSize();
                        orderItem = selectedEntryToDisplayAndEdit.CompoundOrderItem.PrimaryComponent;
                        price = selectedEntryToDisplayAndEdit.Price;

                        break;
                    }

                    case IOrderItemComponentModel selectedEntryToDisplayAndEdit:
                    {
                        productSize = Order.CurrentCompound.CompoundOrderItem.TryGetOrderItemSize();
                        // A component model uses whichever component of its parent it represents.
                        orderItem = selectedEntryToDisplayAndEdit.IsPrimary
                            ? selectedEntryToDisplayAndEdit.Parent.CompoundOrderItem.PrimaryComponent
                            : selectedEntryToDisplayAndEdit.Parent.CompoundOrderItem.SecondaryComponent;
                        price = selectedEntryToDisplayAndEdit.Price;

                        break;
                    }

                    case IOrderItemCompoundModifierModelBase selectedEntryToDisplayAndEdit:
                    {
                        productSize = Order.CurrentCompound.CompoundOrderItem.TryGetOrderItemSize();
                        orderItem = selectedEntryToDisplayAndEdit.ChoiceBindingEntry;
                        price = selectedEntryToDisplayAndEdit.Price;

                        break;
                    }

                    default:
                    {
                        throw new InvalidOperationException($"Unsupported order item type {selectedModel.GetType()}.");
                    }
                }

                // The secondary component or the choice binding entry can be null, so the entry is
                // checked after the switch.
                if (orderItem == null)
                {
                    throw new InvalidOperationException("Selected dish cannot be null.");
                }

                var product = orderItem.Dish;

                // The options are documents inactive today that include the product in the menu,
                // where an unknown inclusion counts as no; documents without intervals come before
                // those with intervals, then by name; the active document is put first.
                var priceListDocuments = Services.PriceList.GetTodayInactivePriceListDocuments(product, productSize)
                    .Where(document => Services.PriceList.GetIncludedInMenuByPriceList(product, productSize, priceCategory, document.Id).GetValueOrDefault())
                    .OrderBy(i => i.Intervals != null)
                    .ThenBy(i => i.Name)
                    .StartWith(ActivePriceListDocument)
                    .ToList();

                // With no document found for the item's stored id, the active document is treated
                // as current.
                var currentPriceListDocument = Services.PriceList.GetPriceListDocument(orderItem.PriceListDocumentId) ??
                                               ActivePriceListDocument;

                var chosenDocument = ViewManager.ShowPriceListDocumentChooserPopup(priceListDocuments, currentPriceListDocument, priceCategory, product, productSize);
                // Null means the user cancelled, and nothing is changed.
                if (chosenDocument == null)
                {
                    return;
                }

                // A choice that is not an IPriceListDocument gives a null id, which is what
                // SetPriceListDocumentId then receives.
                var priceListDocument = chosenDocument.Value.First as IPriceListDocument;
                var documentName = chosenDocument.Value.First.Name;
                // The second part of the choice is the user reported in the event.
                var user = chosenDocument.Value.Second;

                // The document active for this product and size, or the screen's active one, is
                // reported by name as the configured document.
                var configDocument = Services.PriceList.GetActivePriceListDocument(product, productSize) ??
                                     ActivePriceListDocument;
                Order.SelectedItem.SetPriceListDocumentId(priceListDocument?.Id);

                // These prices are passed both to the event and to UpdateSalePrice; the event
                // fires before the predefined price is updated.
                var currentPrice = Order.OrderPrices;

                Services.FrontEvents.FireInactivePriceListDocumentApplied(Order.Builder, user, orderItem, price, documentName, configDocument.Name, currentPrice);
                Order.SelectedItem.UpdatePredefinedPriceIfNeed();
                Order.SelectedItem.UpdateSalePrice(currentPrice);

                // The order is saved only after the event and both price updates.
                Order.Save(token);
            }

            public override void MixClick(ILockedObjectsToken token)
            {
                // The action is allowed only while the mix button is enabled; the cast below
                // requires the current product to be a product model.
                if (!Order.IsMixButtonEnabled)
                {
                    throw new InvalidOperationException();
                }
                ((IOrderItemProductModel)Order.CurrentProduct).AddMix();
                Order.Save(token);
            }

            // ReSharper disable once FunctionComplexityOverflow
            public override void ChangeProductSize(ILockedObjectsToken token)
            {
                // Combo items follow their own size-change path.
                if (Order.SelectedItem is IOrderItemComboModel combo)
                {
                    ChangeComboSize(combo, token);
                    return;
                }

                // Casting null gives null, so the check below catches a missing current product.
                var product = (IOrderItemProductModel)Order.CurrentProduct;

                if (product == null)
                {
                    throw new InvalidOperationException("Current product is null.");
                }

                if (product.ProductSize == null)
                {
                    throw new InvalidOperationException("Current product hasn't size.");
                }

                var productScale = product.ProductSize.Scale;
                var productCombo = product.Combo;
                // True only when the product belongs to a combo flagged as RMS.
                var isRmsCombo = productCombo?.BaseOrderCombo.IsRmsCombo == true;

                IReadOnlyCollection<IProductSize> availableSizes;
                // Outside RMS combos, sizes are filtered by section, price category, the item's
                // price list document and pricing time, falling back to print time; RMS combos
                // exclude only the dish's disabled sizes.
                if (!isRmsCombo)
                {
                    availableSizes = productScale
                        .GetAvailableSizes(
                            product.Dish,
                            Order.Builder.RestaurantSection,
                            Order.Builder.GetPriceCategory(),
                            product.ProductOrderItem.PriceListDocumentId,
                            Order.Builder.PricingTime ?? product.PrintTime);
                }
                else
                {
                    availableSizes = productScale
                        .GetAvailableSizes(product.Dish.DisabledSizes);
                }

                // Sizes on the stop list are hidden only when the user lacks CAN_SELL_STOP_LIST
                // and the group settings hide out-of-stock items.
                if (!ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_SELL_STOP_LIST) &&
                    Services.FrontEntities.GetSingleton<IFrontGroupSettings>().HideOutOfStockItemsFromPos)
                {
                    availableSizes = availableSizes.Where(size => !ServiceFactory.Instance.StopList.IsInStopList(product.Product, size)).ToList();
                }

                if (productCombo != null)
                {
                    // An explicit combo group narrows the sizes to those its restrictions and the
                    // combo size permit; the price list service is passed only for RMS combos.
                    var explicitComboGroup = GetComboGroupForOrderItem(product, productCombo);
                    if (explicitComboGroup != null)
                    {
                        var comboResrictions = new ComboGroupResrictions(explicitComboGroup);
                        availableSizes = ComboPriceListFilter.GetAvailableProductSizesForComboGroup(
                            availableSizes.ToList(),
                            product.Dish,
                            comboResrictions,
                            productCombo.BaseOrderCombo.Size,
                            isRmsCombo,
                            Order.Builder,
                            isRmsCombo ? Services.PriceList : null);
                    }
                }

                // If nothing but the current size remains, e.g. only that size is on sale, the
                // user sees a message and the item stays unchanged.
                if (!availableSizes.Where(size => size != product.ProductSize).Any())
                {
                    var message = string.Format(OrderScreenLocalResources.CannotChangeProductSizeMessageFormat,
                        product.Name);

                    MessageBox.ShowOk(message, OrderScreenLocalResources.ProductSizeChooserTitle);
                    return;
                }

                IProductSize newProductSize;
                // Delayed printing of the item and external order edits are suspended while
                // dialogs are open; the using blocks restore them on every exit, including the
                // early returns.
                using (Controller.SuspendDelayedPrinting(product.ProductOrderItem))
                using (Controller.SuspendExternalOrderEdit())
                {
                    newProductSize = ViewManager.ShowProductSizeWithStopListChooser(
                        product.Product,
                        availableSizes,
                        productScale);
                    if (newProductSize == null)
                    {
                        return;
                    }

                    // The chosen size is checked against the stop list for the full amount; a
                    // failed check aborts.
                    if (!CheckStopList(product.Dish, newProductSize, product.Amount))
                    {
                        return;
                    }

                    // The user may be asked to split the item; the returned product, which can
                    // differ from the one passed in, is the one changed from here, and null
                    // aborts.
                    product = GetProductWhichNeedsToBeChanged(product,
                        OrderScreenLocalResources.ShouldSplitProductOnSizeChangeQuestionFormat,
                        OrderScreenLocalResources.ProductSizeChooserTitle, token);
                    if (product == null)
                    {
                        return;
                    }
                }

                // Необходимо оповестить клиент был изменен размер
                var oldSize = product.ProductOrderItem.ProductSize;
                // Cost is read before and after the change, e.g. 120 becoming 150 gives the event
                // a difference of 30.
                var openInitCost = Order.OrderPrices[product.ProductOrderItem].Cost;

                product.ProductOrderItem.ProductSize = newProductSize;
                product.ResetAutoServicePrintDelayStart();

                // The predefined price is refreshed before the second cost read so the difference
                // reflects it.
                product.UpdatePredefinedPriceIfNeed();

                var closeInitCost = Order.OrderPrices[product.ProductOrderItem].Cost;

                Services.FrontEvents.FireChangedItemSize(Order.Builder,
                    Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(product.ProductOrderItem),
                    closeInitCost - openInitCost, oldSize);

                // Model size and sale price are refreshed after the event has been fired.
                product.UpdateProductSize();
                product.UpdateSalePrice();

                // For items in a combo, the combo price is recalculated from its items after the
                // size change.
                if (productCombo != null)
                {
                    // необходимо проверить блюда внешних комбо акций на соответствие условию акции
                    Services.Orders.UpdateRmsComboPriceFromItems(productCombo.BaseOrderCombo, Order.Builder, Order.OrderPrices);
                }

                // Saving comes before the customer display shows the changed product.
                Order.Save(token);

                ShowOrderItemOnCustomerDisplay(product, false);
            }
        }

        #endregion Nested types
    }
}
