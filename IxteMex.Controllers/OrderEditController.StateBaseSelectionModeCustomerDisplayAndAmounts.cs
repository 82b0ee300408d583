/*
 * Drives the customer display and amount bookkeeping for the selection-mode states of the order
 * editor. Order item models are turned into a display name, with size and compound component names
 * folded in, and shown or shown as deleted together with the order's current total. Several
 * overloads flatten a product or compound builder, with its modifiers, into per-(dish, size)
 * amount totals, and one builds amounts that scale with a chosen product quantity. An add-item
 * wrapper turns a mark-limit failure into an offer to open a new order. A disposable calculator
 * snapshots a product's children before a group-modifier change and picks the selected item once
 * it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Interfaces;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    partial class OrderEditController
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            private static readonly ILog Log = LogFactory.Instance.GetLogger<StateBaseSelectionMode>();

            /// <summary>
            /// Picks the display name and size for each supported model kind and hands them to
            /// ShowOrderItemInfoOnCustomerDisplay. Cases are tested top to bottom, so a model
            /// matching several interfaces takes the first match; only product and compound items
            /// pass a size, the other two kinds pass null so no size is appended. Any other model
            /// type throws ArgumentException.
            /// </summary>
            protected void ShowOrderItemOnCustomerDisplay(IOrderItemModel item, bool isDeleting = false)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }
                switch (item)
                {
                    case IOrderItemProductModel menuItem:
                        ShowOrderItemInfoOnCustomerDisplay(menuItem.Name,
                                                           menuItem.Amount,
                                                           menuItem.ProductSize,
                                                           isDeleting);
                        break;
                    case IOrderItemCompoundModel combo:
                        ShowOrderItemInfoOnCustomerDisplay(GetCompoundItemNameForCustomerDisplay(combo),
                                                           combo.Amount,
                                                           combo.ProductSize,
                                                           isDeleting);
                        break;
                    case IOrderItemWithDishModelBase orderItem:
                        ShowOrderItemInfoOnCustomerDisplay(orderItem.Name,
                                                           orderItem.Amount,
                                                           null,
                                                           isDeleting);
                        break;
                    case IOrderItemComboModel combo:
                        ShowOrderItemInfoOnCustomerDisplay(combo.Name,
                                                           combo.Amount,
                                                           null,
                                                           isDeleting);
                        break;
                    default:
                        throw new ArgumentException(
                            $"Order item of type '{item.GetType()}' cannot be shown on customer display",
                            nameof(item));
                }
            }

            /// <summary>
            /// With a secondary component the two component entry names are combined through the
            /// localized ComponentsNamesFormat; otherwise only the primary component's name is
            /// used.
            /// </summary>
            private static string GetCompoundItemNameForCustomerDisplay(IOrderItemCompoundModel compoundItem)
            {
                return compoundItem.CompoundOrderItem.SecondaryComponent != null
                           ? string.Format(OrderScreenLocalResources.ComponentsNamesFormat,
                                           compoundItem.CompoundOrderItem.PrimaryComponent.GetEntryName(),
                                           compoundItem.CompoundOrderItem.SecondaryComponent.GetEntryName())
                           : compoundItem.CompoundOrderItem.PrimaryComponent.GetEntryName();
            }

            /// <summary>
            /// Shared sink for ShowOrderItemOnCustomerDisplay; it always sends Order.TotalSum, so
            /// the display shows the order total as it is at the moment of the call.
            /// </summary>
            private void ShowOrderItemInfoOnCustomerDisplay(string dishName, decimal amount,
                                                            IProductSize size, bool isDeleting)
            {
                // A null size leaves the name unchanged; otherwise the name becomes the localized
                // ProductNameWithSizeFormat of name and size name.
                if (size != null)
                {
                    // generate dish name with size from items
                    dishName = string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat, dishName, size.Name);
                }

                if (isDeleting)
                {
                    CustomerDisplay.ShowOrderItemDelete(dishName, amount, Order.TotalSum);
                }
                else
                {
                    CustomerDisplay.ShowOrderItem(dishName, amount, Order.TotalSum);
                }
            }

            /// <summary>
            /// Flattens a product builder into total amounts keyed by (dish, size). The main dish
            /// is keyed with the builder's size, while choice-binding entries are keyed with a null
            /// size, so a binding entry for the same dish as a sized main product stays a separate
            /// key.
            /// </summary>
            private static Dictionary<Pair<IProduct, IProductSize>, decimal> GetAllProductAmounts(IProductOrderItemBuilder product)
            {
                var amounts = new Dictionary<Pair<IProduct, IProductSize>, decimal>
                {
                    { new Pair<IProduct, IProductSize>(product.Dish, product.ProductSize), product.Amount }
                };

                foreach (var bindingEntry in product.ChoiceBindingEntries)
                {
                    // The update delegate adds this entry's amount to the stored total, so
                    // repeated dishes are summed: entries of amounts 1 and 3 for one dish give a
                    // single (dish, null) total of 4.
                    amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(bindingEntry.Dish, null), bindingEntry.Amount, (p, _) => p + bindingEntry.Amount);
                }

                return amounts;
            }

            /// <summary>
            /// Same as the overload above, except the main dish is keyed with the given productSize
            /// instead of the builder's own size, so amounts can be computed for a size that is not
            /// yet applied.
            /// </summary>
            private static Dictionary<Pair<IProduct, IProductSize>, decimal> GetAllProductAmounts(
                IProductOrderItemBuilder product, IProductSize productSize)
            {
                var amounts = new Dictionary<Pair<IProduct, IProductSize>, decimal>
                {
                    {new Pair<IProduct, IProductSize>(product.Dish, productSize), product.Amount}
                };

                foreach (var bindingEntry in product.ChoiceBindingEntries)
                    amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(bindingEntry.Dish, null), bindingEntry.Amount,
                                        (p, _) => p + bindingEntry.Amount);

                return amounts;
            }

            /// <summary>
            /// Sums every dish a compound builder uses: common modifiers first, then the primary
            /// component under the compound's size, its modifiers, and, when present, the secondary
            /// component and its modifiers. Components share compound.ProductSize, so a primary and
            /// secondary of the same dish fold into one key; with amounts 1 and 1 that key totals
            /// 2.
            /// </summary>
            private static Dictionary<Pair<IProduct, IProductSize>, decimal> GetAllProductAmounts(ICompoundOrderItemBuilder compound)
            {
                var amounts = new Dictionary<Pair<IProduct, IProductSize>, decimal>();

                foreach (var bindingEntry in compound.CommonModifiers)
                {
                    amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(bindingEntry.Dish, null), bindingEntry.Amount, (p, _) => p + bindingEntry.Amount);
                }

                amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(compound.PrimaryComponent.Dish, compound.ProductSize),
                                    compound.PrimaryComponent.Amount, (p, _) => p + compound.PrimaryComponent.Amount);

                foreach (var bindingEntry in compound.PrimaryComponent.Modifiers)
                {
                    amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(bindingEntry.Dish, null), bindingEntry.Amount, (p, _) => p + bindingEntry.Amount);
                }

                // A compound without a secondary component contributes only its common modifiers,
                // primary component and primary modifiers.
                if (compound.SecondaryComponent != null)
                {
                    amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(compound.SecondaryComponent.Dish, compound.ProductSize),
                                    compound.SecondaryComponent.Amount, (p, _) => p + compound.SecondaryComponent.Amount);

                    foreach (var bindingEntry in compound.SecondaryComponent.Modifiers)
                    {
                        amounts.AddOrUpdate(new Pair<IProduct, IProductSize>(bindingEntry.Dish, null), bindingEntry.Amount, (p, _) => p + bindingEntry.Amount);
                    }
                }

                return amounts;
            }

            /// <summary>
            /// Builds amounts for productAmount units of the product: the product itself under its
            /// size, plus each modifier whose amount depends on its parent, multiplied by
            /// productAmount. Modifiers marked amount-independent are left out entirely. Example:
            /// productAmount 3 and a dependent modifier of amount 2 give 6 for that modifier's
            /// dish.
            /// </summary>
            protected static Dictionary<Pair<IProduct, IProductSize>, decimal> GetProductDependentAmounts(IOrderItemProductModel product, decimal productAmount)
            {
                var amounts = new Dictionary<Pair<IProduct, IProductSize>, decimal>
                {
                    { new Pair<IProduct, IProductSize>(product.Dish, product.ProductSize), productAmount }
                };

                // First pass covers modifiers attached directly to the product.
                foreach (var modifier in product.Modifiers.OfType<IOrderItemLeafModifierModel>()
                                                .Where(m => !m.ChoiceBindingEntry.IsAmountIndependentOfParentAmount()))
                {
                    var key = new Pair<IProduct, IProductSize>(modifier.BaseOrderEntry.Dish, null);
                    var value = modifier.Amount * productAmount;
                    // Modifiers for the same dish accumulate into one (dish, null) entry instead
                    // of replacing each other.
                    if (!amounts.ContainsKey(key))
                    {
                        amounts.Add(key, value);
                    }
                    else
                    {
                        amounts[key] += value;
                    }
                }

                // Second pass covers the modifiers inside each group modifier, one level down,
                // with the same dependency filter and multiplication.
                foreach (var modifier in product.Modifiers.OfType<IOrderItemGroupModifierModel>()
                                                .SelectMany(groupModifier => groupModifier.Modifiers)
                                                .Where(m => !m.ChoiceBindingEntry.IsAmountIndependentOfParentAmount()))
                {
                    var key = new Pair<IProduct, IProductSize>(modifier.BaseOrderEntry.Dish, null);
                    var value = modifier.Amount * productAmount;
                    if (!amounts.ContainsKey(key))
                    {
                        amounts.Add(key, value);
                    }
                    else
                    {
                        amounts[key] += value;
                    }
                }

                return amounts;
            }

            /// <summary>
            /// Runs the add action; only OrderMarkLimitReachedException is caught, any other
            /// exception propagates to the caller. Cancelling the dialog swallows the exception and
            /// leaves the current order as it was.
            /// </summary>
            internal void TryToExecuteAddItemOrSugestCreateNewOrder(Action action)
            {
                if (action == null)
                {
                    throw new ArgumentNullException(nameof(action));
                }
                try
                {
                    action();
                }
                catch (OrderMarkLimitReachedException)
                {
                    // Confirming creates a new order with the current order's tables, waiter and
                    // guest count; the using block disposes the returned holder once navigation
                    // has been started.
                    if (MessageBox.ShowOkCancel(string.Format(
                                                    CommodityMarkLocalResources.MaximumNumberOfMarksInOrderHasBeenReached,
                                                    128),
                                                CommonUILocalResources.Warning,
                                                CommonUILocalResources.YES,
                                                CommonUILocalResources.CANCEL))
                    {
                        // Create new order
                        using (var newOrderHolder = Controller.OrderOperationsController.TryAddOrder(
                                   new TableModelsList(Order.Tables),
                                   Order.Waiter,
                                   -1,
                                   Order.Guests.Count,
                                   Order.Waiter == ModelFactory.NullWaiter,
                                   true,
                                   Profiler.Empty))
                        {
                            // A null holder or one whose lock failed ends the flow silently; the
                            // user stays on the current order.
                            if (newOrderHolder == null)
                            {
                                return;
                            }

                            if (!newOrderHolder.IsSuccessLock)
                            {
                                return;
                            }

                            // Fast-food orders open in the fast-food editor, all others in the
                            // regular order editor, both receiving the objects locked by the
                            // holder.
                            if (newOrderHolder.Target.IsFastFoodOrder())
                            {
                                ViewManager.NavigateToOrderEditFastFood(newOrderHolder.Target.Id,
                                                                        newOrderHolder.LockedObjects,
                                                                        true);
                            }
                            else
                            {
                                ViewManager.NavigateToOrderEdit(newOrderHolder.Target.Id, false,
                                                                newOrderHolder.LockedObjects);
                            }
                        }
                    }
                }
            }

            protected sealed partial class GroupModifierChangeSelectedItemCalculator : IDisposable
            {
                /// <summary>
                /// Used as a scope around a group-modifier change: created before the change,
                /// disposed after it, at which point it sets the order's selected item.
                /// </summary>
                private readonly IOrderItemProductModel product;
                private readonly IOrderItemModel selectedItemBeforeChange;
                private readonly List<IOrderItemModel> childrenBeforeChange;

                private GroupModifierChangeSelectedItemCalculator(IOrderItemProductModel product)
                {
                    this.product = product;
                    childrenBeforeChange = GetProductChildren(product).ToList();
                    // A selection outside this product's children is recorded as the product
                    // itself, so the dispose logic only ever restores a child of this product or
                    // the product.
                    selectedItemBeforeChange = childrenBeforeChange.Contains(product.Order.SelectedItem)
                                                     ? product.Order.SelectedItem
                                                     : product;
                }

                internal static IDisposable Create(IOrderItemProductModel product)
                {
                    if (product == null)
                    {
                        throw new ArgumentNullException(nameof(product));
                    }
                    // A product not among the order's visible items gets a no-op disposable, so
                    // its selection is not touched when the scope ends.
                    if (!product.Order.CurrentVisibleOrderItemsLinear.Contains(product))
                    {
                        return Disposable.Empty;
                    }
                    var result = new GroupModifierChangeSelectedItemCalculator(product);
                    return result;
                }

                /// <summary>
                /// Selection rules in priority order: newest added child, then the product when it
                /// was selected or now has no children, then the previous child if it still exists,
                /// else the child at the previous position.
                /// </summary>
                public void Dispose()
                {
                    var productChildren = GetProductChildren(product).ToList();
                    // Of the children not present before the change, the last one in the list is
                    // chosen, so after adding several modifiers the selection lands on the final
                    // one.
                    var lastNewChild = productChildren.LastOrDefault(child => !childrenBeforeChange.Contains(child));
                    if (lastNewChild != null)
                    {
                        product.Order.SelectedItem = lastNewChild;
                    }
                    else if (selectedItemBeforeChange == product || productChildren.IsEmpty())
                    {
                        product.Order.SelectedItem = product;
                    }
                    else if (productChildren.Contains(selectedItemBeforeChange))
                    {
                        product.Order.SelectedItem = selectedItemBeforeChange;
                    }
                    else
                    {
                        // The old selection must be a former child here, so its index is never -1,
                        // and productChildren is non-empty, so the clamp stays in range. Example:
                        // children [A, B, C] with C selected; C is removed, leaving [A, B]; index
                        // 2 is clamped to Min(2, 1) = 1, selecting B.
                        int oldSelected = childrenBeforeChange.IndexOf(selectedItemBeforeChange);
                        product.Order.SelectedItem = productChildren[Math.Min(oldSelected, productChildren.Count - 1)];
                    }
                }
            }
        }
    }
}
