/*
 * Handles a cashier picking a group or simple modifier for an order item while the order editor is
 * in single-selection mode, and works out which row to select after the selected row is deleted.
 * Both modifier paths first call IfToApplyModifierToAllProductInstances for the owning product. No
 * aborts, Yes edits the owner in place, and No2 splits a product off with Order.SplitProduct and
 * re-enters the same handler on the split product's matching available modifier. The in-place
 * paths update the parent's sale price, reset the printed-bill flag, save the order under the
 * caller's lock token and refresh the customer display. The deletion helpers capture positions and
 * the chosen row before deletion and return a delegate that is evaluated later against the visible
 * item list as it is then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Resources;
using IxteMex.Common.RetailApi;
using IxteMex.Common.RetailApi.Models;
using IxteMex.Common.Ui.Core.UiInput;
using IxteMex.Common.Ui.MvcFramework.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.Rest;
using IxteMex.Api.Management;
using IxteMex.Api.Printing;
using IxteMex.Common;
using Brarovo.Input.Processors;
using Brarovo.Licensing.Core;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
	{
        private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
        {
            /// <summary>
            /// Returns a delegate rather than an item, so the choice is built from state read
            /// before deletion but resolved against the list as it is when the delegate runs. If
            /// nothing is selected, every cast below fails and the helper call throws
            /// ArgumentNullException.
            /// </summary>
            private static Func<IOrderItemModel> GetNextSelectedItemSourceAfterDeleteSelectedItem(IOrderModel order)
            {
                if(order == null)
                    throw new ArgumentNullException("order");

                var selectedItem = order.SelectedItem;

                var comment = selectedItem as IOrderItemCommentModelBase;
                if(comment != null)
                {
                    // The parent is read now, while the comment still links to it, and the
                    // delegate just returns that captured reference.
                    var selectedParent = comment.Parent;
                    return () => selectedParent;
                }

                var childModifier = selectedItem as IOrderItemChildModifierModel;

                // An added child modifier whose binding has a positive default amount and hides
                // itself at that default is resolved by position rather than by identity.
                if(childModifier != null && childModifier.State == OrderProductState.Added &&
                    childModifier.ChoiceBinding.DefaultAmount > 0 && childModifier.ChoiceBinding.HideIfDefaultAmount)
                {
                    // The index is taken before deletion, and the delegate returns whatever row
                    // holds that index when it runs. For example, with [G, P, M1, M2] and M1 at
                    // index 2, the delegate yields the row then at index 2.
                    var selectedItemIndex = order.CurrentVisibleOrderItemsLinear.IndexOf(selectedItem);
                    return () => order.CurrentVisibleOrderItemsLinear[selectedItemIndex];
                }

                // The count is captured before deletion so the delegate can tell whether the list
                // actually got shorter.
                var itemsCount = order.CurrentVisibleOrderItemsLinear.Count;
                var itemToSelectAfterDelete = GetOrderItemToSelectAfterDeleteSelectedItem(selectedItem, order.CurrentVisibleOrderItemsLinear);
                return () =>
                    {
                        var collection = order.CurrentVisibleOrderItemsLinear;
                        // If the list is not shorter than before, null is returned. Otherwise the
                        // precomputed row is returned if it is still present by reference, and
                        // failing that the first guest row.
                        return itemsCount <= collection.Count ? null : collection.SingleOrDefault(i => i == itemToSelectAfterDelete) ?? collection.OfType<IOrderItemGuestModel>().FirstOrDefault();
                    };
            }

            /// <summary>
            /// Picks a neighbour of the selected row in the flattened visible list, chosen by the
            /// selected row's kind. Kinds not handled below throw InvalidOperationException.
            /// </summary>
            private static IOrderItemModel GetOrderItemToSelectAfterDeleteSelectedItem(IOrderItemModel selectedItem, IReadOnlyList<IOrderItemModel> items)
            {
                if(selectedItem == null)
                    throw new ArgumentNullException("selectedItem");

                if(items == null)
                    throw new ArgumentNullException("items");

                // Row kinds treated as sub-rows here: leaf modifiers, zero-amount modifiers,
                // comments and mixes.
                Func<IOrderItemModel, bool> isOrderItemShouldTofocus = (orderItem =>
                                                                            orderItem is IOrderItemLeafModifierModel ||
                                                                            orderItem is IOrderItemZeroAmountModifierModel ||
                                                                            orderItem is IOrderItemCommentModelBase ||
                                                                            orderItem is IOrderItemMixModel);

                int selectedItemIndex = items.IndexOf(selectedItem);

                // A sub-row moves to the next row only if that row is also a sub-row; otherwise it
                // moves to the previous row. For example, in [G, P, A, B] deleting A gives B,
                // deleting B (the last row) gives A, and a sub-row followed by a product gives the
                // row above it.
                if (isOrderItemShouldTofocus(selectedItem))
                {
                    if (items.Last() != selectedItem && isOrderItemShouldTofocus(items[selectedItemIndex + 1]))
                    {
                        return items[selectedItemIndex + 1];
                    }
                    return items[selectedItemIndex - 1];
                }

                // For a product, compound or combo, the first later product-with-children or
                // compound before the next guest is chosen, and combo rows are not candidates.
                // Failing that, the nearest earlier product, compound or guest is chosen. For
                // example, in [G1, P1, M, P2, G2, P3] deleting P1 gives P2, and deleting P2 stops
                // at G2 at once, so it falls back to P1.
                if (selectedItem is IOrderItemWithChildrenModelBase || selectedItem is IOrderItemCompoundModel || selectedItem is IOrderItemComboModel)
                {
                    return
                        items.Skip(selectedItemIndex + 1)
                            .TakeWhile(item => !(item is IOrderItemGuestModel))
                            .FirstOrDefault(item => item is IOrderItemWithChildrenModelBase || item is IOrderItemCompoundModel) ??
                        items.Take(selectedItemIndex)
                            .LastOrDefault(
                                item =>
                                    item is IOrderItemWithChildrenModelBase || item is IOrderItemCompoundModel ||
                                    item is IOrderItemGuestModel);
                }

                // For the last guest, the choice steps back to the nearest earlier product,
                // compound or guest using Last, which throws if there is none.
                if(selectedItem is IOrderItemGuestModel)
                {
                    if (items.Last() == selectedItem)
                        return
                            items.Take(selectedItemIndex).Last(
                                item =>
                                    item is IOrderItemWithChildrenModelBase || item is IOrderItemCompoundModel ||
                                    item is IOrderItemGuestModel);

                    // Otherwise the row after the guest is chosen when it is the last row or when
                    // the row after it is another guest; in other cases the row two below is
                    // chosen. For example, in [G1, P1, G2, P2, M] deleting G1 gives P1, and
                    // deleting G2 gives M.
                    var nextItem = items[selectedItemIndex + 1];
                    if(items.Last() == nextItem)
                        return nextItem;

                    var nextNextItem = items[selectedItemIndex + 2];
                    if (nextNextItem is IOrderItemGuestModel)
                        return nextItem;

                    return nextNextItem;
                }

                throw new InvalidOperationException(string.Format("Order items of type {0} are not supported", selectedItem.GetType()));
            }

            /// <summary>
            /// Handles a tap on a group modifier. The dialog result decides between editing the
            /// owner in place, splitting via Order.SplitProduct, or doing nothing.
            /// </summary>
            private void GroupModifierSelected(IAvailableGroupModifierModel availableModifier, ILockedObjectsToken token)
            {
                // Shared tail for the in-place branch: it sets the current user as waiter on the
                // parent's base item, restarts its auto service-print delay, saves the order under
                // the lock token and shows the new total.
                void selectLastChildOrParentAction(IOrderItemGroupModifierModel modifier)
                {
                    modifier.ParentProduct.BaseOrderItem.Waiter = CurrentUser;
                    modifier.ParentProduct.ResetAutoServicePrintDelayStart();
                    Order.Save(token);
                    CustomerDisplay.ShowTotalSum(Order.TotalSum);
                }

                DialogResult buttonResult = IfToApplyModifierToAllProductInstances(availableModifier.Owner);

                switch(buttonResult)
                {
                case DialogResult.No:
                    return;
                case DialogResult.Yes:
                    var selectLastChildOrParent = selectLastChildOrParentAction;
                    bool changed;

                    // True when no modifier of the group has an amount and none sits hidden at a
                    // positive default. In that case a fresh modifier is created from the owner;
                    // otherwise the one returned by GetModifierFor is changed.
                    if(availableModifier.AvailableModifiers.All(
                        m => m.Amount == 0 && (m.DefaultAmount == 0 || !m.HideIfDefaultAmount)))
                    {
                        var modifier = availableModifier.Owner.CreateModifierFor(availableModifier);

                        // The fresh modifier is attached to the owner only after a successful
                        // change. It is therefore disposed here when ChangeGroupModifier throws,
                        // before rethrowing, and below when nothing changed.
                        try
                        {
                            changed = ChangeGroupModifier(modifier, 0);
                        }
                        catch
                        {
                            modifier.Dispose();

                            throw;
                        }

                        if(changed)
                        {
                            // The modifier is added inside the calculator scope created for the
                            // owner, and that scope is disposed right after the add.
                            using(GroupModifierChangeSelectedItemCalculator.Create(availableModifier.Owner))
                            {
                                availableModifier.Owner.AddModifier(modifier);
                            }
                            modifier.ParentProduct.UpdateSalePrice(null);
                            selectLastChildOrParent(modifier);
                        }
                        else
                        {
                            modifier.Dispose();
                        }
                    }
                    else
                    {
                        var modifier = availableModifier.Owner.GetModifierFor(availableModifier);
                        changed = ChangeGroupModifier(modifier, 0);
                        if(changed)
                        {
                            modifier.ParentProduct.UpdateSalePrice(null);
                            selectLastChildOrParent(modifier);
                        }
                    }

                    // The printed-bill flag is reset only when ChangeGroupModifier reported a
                    // change in either sub-branch.
                    if(changed)
                        Controller.ResetIsPrintedBillActualIfNeeded();
                    break;
                case DialogResult.No2:
                    // Timer-driven updates and external order edits are suspended while the split
                    // runs. TryApplyGroupModifier is the callback passed to the split, and a
                    // non-null result gets its last child or parent selected.
                    using(Controller.SuspendUpdatesByTimer())
                    using(Controller.SuspendExternalOrderEdit())
                    {
                        var product = Order.SplitProduct(availableModifier.Owner, p => TryApplyGroupModifier(p, availableModifier, token), token);
                        if(product != null)
                            GroupModifierChangeSelectedItemCalculator.SelectLastChildOrParent(product);
                    }
                    CustomerDisplay.ShowTotalSum(Order.TotalSum);
                    break;
                default:
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Re-enters GroupModifierSelected on the split product, using its available group
            /// modifier with the same tree node; First throws if none matches. That call runs
            /// IfToApplyModifierToAllProductInstances again, now for the split product. The return
            /// value, whether the product now has any modifiers, is what SplitProduct receives from
            /// this callback.
            /// </summary>
            private bool TryApplyGroupModifier(IOrderItemProductModel product, IAvailableGroupModifierModel modifier,
                ILockedObjectsToken token)
            {
                // В методе не нужно проверять доступность модификатора для продукта,
                // т.к. логика с группами рассчитана на то,
                // что она есть, соответственно модификаторы и не будут отображаться
                GroupModifierSelected(
                    product.AvailableModifiers.OfType<IAvailableGroupModifierModel>()
                        .First(m => m.ProductTreeNode == modifier.ProductTreeNode),
                    token);
                return product.Modifiers.Any();
            }

            private void SimpleModifierSelected(IAvailableSimpleModifierModel modifier, ILockedObjectsToken token)
            {
                // A modifier that cannot take one more unit is ignored silently. Otherwise the
                // full handler runs with the stop-list check enabled.
                if (!modifier.CanAddOne)
                {
                    return;
                }
                DoSimpleModifierSelected(modifier, true, token);
            }

            /// <summary>
            /// Price of one unit of the modifier for the owner's size. It reuses the price list
            /// document of an existing leaf modifier for the same dish on the owner; otherwise it
            /// asks the price list service for the document selected for this order by schedule or
            /// by the base-list flag.
            /// </summary>
            private decimal GetModifierPrice(IAvailableSimpleModifierModel availableModifier)
            {
                var modifier = availableModifier.Owner.Modifiers
                            .OfType<IOrderItemLeafModifierModel>()
                            .FirstOrDefault(
                                m => m.BaseOrderEntry.Dish.Equals(availableModifier.ChoiceBinding.Product));
                var priceListDocumentId = modifier != null
                    ? modifier.BaseOrderEntry.PriceListDocumentId
                    : Services.PriceList.GetSelectedForOrderPriceListDocumentId(availableModifier.Product.BaseProduct,
                        availableModifier.Owner.ProductSize,
                        Order.SelectedPriceListDocumentBySchedule,
                        Order.UseBasePriceListDocument);
                // The builder's pricing time is used when set; otherwise the owner's print time is
                // used.
                var pricingTime = Order.Builder.PricingTime;

                return Services.PriceList.GetPrice(availableModifier.Product.BaseProduct,
                    availableModifier.Owner.ProductSize,
                    Order.Builder.GetPriceCategory(),
                    priceListDocumentId,
                    pricingTime ?? availableModifier.Owner.PrintTime);
            }

            /// <summary>
            /// The checkStopList flag lets the recursive call after a split skip a second stop-list
            /// check.
            /// </summary>
            private void DoSimpleModifierSelected(IAvailableSimpleModifierModel availableModifier, bool checkStopList,
                ILockedObjectsToken token)
            {
                // Quantity passed to the stop-list check: 1 when the binding's amount is
                // independent of the parent, otherwise the owner's amount, for example 3 for an
                // owner of amount 3.
                var circlingSelectedItemCount = availableModifier.ChoiceBinding.AmountIndependentOfParentAmount
                    ? 1
                    : availableModifier.Owner.Amount;

                switch(IfToApplyModifierToAllProductInstances(availableModifier.Owner))
                {
                case DialogResult.No:
                    return;
                case DialogResult.Yes:
                    {
                        // The client payments limit is checked against the unit price times the
                        // owner's amount before anything in the order changes.
                        if(!Controller.CheckClientPaymentsLimit(GetModifierPrice(availableModifier) * availableModifier.Owner.Amount))
                            return;

                        if(checkStopList &&
                            !CheckStopList(availableModifier.Product.BaseProduct, null, circlingSelectedItemCount))
                        {
                            return;
                        }

                        // A null result ends the handler and leaves the order untouched.
                        var modifierOutputResult = ScanAndPrepareSimpleModifier(availableModifier);

                        if(modifierOutputResult == null)
                        {
                            return;
                        }

                        var (resultModifier, needAdd, count) = modifierOutputResult.Value;

                        // Amount for the order entry: the chosen count as it is when independent
                        // of the parent, otherwise scaled by the owner's amount. For example,
                        // count 2 with owner amount 3 gives 6.
                        var amountToAdd = availableModifier.ChoiceBinding.AmountIndependentOfParentAmount
                            ? count
                            : count * availableModifier.Owner.Amount;

                        // В случае выбора определенного количества возникает несколько
                        // сценариев. Если его необходимо добавить - добавить
                        // с корректным amount, т.к. сам модификатор лежит в группе и ее
                        // кол-во может тоже измениться.
                        ChangeOrderItemSimpleModifierAmount(resultModifier, count, amountToAdd);

                        // The prepared modifier is attached to the owner only when the scan
                        // result's flag asks for it.
                        if(needAdd)
                        {
                            availableModifier.Owner.AddModifier(resultModifier);
                        }

                        // The price update, printed-bill reset, save and selection all follow the
                        // amount change, so the saved order and the customer display reflect the
                        // new amount.
                        resultModifier.ParentProduct.UpdateSalePrice(null);
                        Controller.ResetIsPrintedBillActualIfNeeded();
                        Order.Save(token);

                        //default selection
                        Order.SelectedItem = resultModifier;
                        ShowOrderItemOnCustomerDisplay(resultModifier, false);
                        break;
                    }
                case DialogResult.No2:
                    {
                        // In this branch the limit is checked against a single unit price, not
                        // scaled by the owner's amount. The stop-list check always runs here,
                        // still using the quantity computed from the original owner.
                        if (!Controller.CheckClientPaymentsLimit(GetModifierPrice(availableModifier)))
                            return;

                        if (!CheckStopList(availableModifier.Product.BaseProduct, null, circlingSelectedItemCount))
                        {
                            return;
                        }
                        // The split accepts every product. The handler then runs again on the
                        // split product's matching available modifier with the stop-list check
                        // off, and it calls IfToApplyModifierToAllProductInstances again for that
                        // product.
                        var product = Order.SplitProduct(availableModifier.Owner,
                                                         _ => true,
                                                         token);

                        DoSimpleModifierSelected(
                            product.AvailableModifiers
                                .OfType<IAvailableSimpleModifierModel>()
                                .First(m => m.ProductTreeNode == availableModifier.ProductTreeNode),
                            false,
                            token);
                        break;
                    }
                default:
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Returns the prepared modifier, whether it must be added to the owner, and the chosen
            /// count, or null to abort. The multi-quantity marking path is taken only when the
            /// license enables it and the modifier's base product can carry a mark.
            /// </summary>
            private (IOrderItemSimpleModifierModel, bool, int)? ScanAndPrepareSimpleModifier(IAvailableSimpleModifierModel availableModifier)
            {
                var isMarkableModifier = availableModifier.Product.BaseProduct.CanSetMark();

                return Services.License.IsMultiQtyMarksActive && isMarkableModifier
                    ? ScanAndPrepareMultiQtyModifier(availableModifier)
                    : ScanAndPrepareSingleModifier(availableModifier);
            }
        }
    }
}
