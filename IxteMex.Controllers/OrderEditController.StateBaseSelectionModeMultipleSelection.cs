/*
 * Keeps the multiple selection of order items (products, compounds, combos and their children) in
 * one cooking group: either every selected item is in the CookingStarted state, or none is. Each
 * click handler either clears an item's selection or selects it with its children. After a
 * selection it builds a predicate from the clicked item's state and calls
 * UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds. That call runs in a
 * fixed order: combos first, then products, then compounds, and the order depends on it. All of
 * these methods read and write the shared InMultipleSelection flags on items reached through
 * Order.
 */
#pragma warning disable CS0108
using Brarovo.CashServer.Services;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Controls;
using IxteMex.Common.DeliveryRestrictions;
using IxteMex.Common.Support;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Webview;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Api.Attributes.JetBrains;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.DataObjects;
using IxteMex.Api;
using ItemNotNullAttribute = Brarovo.Framework.Attributes.JetBrains.ItemNotNullAttribute;
using NotNullAttribute = Brarovo.Framework.Attributes.JetBrains.NotNullAttribute;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController
    {

        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Selects a batch of items in one cooking group. If any candidate is CookingStarted,
            /// only CookingStarted items are selected; otherwise only items in other states are.
            /// For example, given three products where one is CookingStarted, only that one ends up
            /// selected.
            /// </summary>
            [NotNull]
            private void SelectOrderItemsWithChildren([NotNull, ItemNotNull] IOrderItemModel[] nonDeletedProductsWithCompoundsAndCombos)
            {
                // With no input, the method returns before the final unselect pass, so any
                // existing selection stays as it was.
                if (nonDeletedProductsWithCompoundsAndCombos.Length == 0)
                {
                    return;
                }

                var combos = nonDeletedProductsWithCompoundsAndCombos.OfType<IOrderItemComboModel>().ToList();

                // Children of combos are added to the top-level items so that products inside a
                // combo are checked and selected too; OfType keeps only the item kinds with
                // children.
                var compoundsAndProducts =
                    nonDeletedProductsWithCompoundsAndCombos
                        .Concat(combos.SelectMany(c => c.Children))
                        .OfType<IOrderItemWithChildrenModelBase>()
                        .ToList();
                var comboModifiersAndProductModifiers =
                    nonDeletedProductsWithCompoundsAndCombos.Concat(combos.SelectMany(c => c.Children)).OfType<IOrderItemCompoundModel>().ToList();

                var hasCompoundsAndProductsWithPreparingState = compoundsAndProducts.Any(p => p.State == OrderProductState.CookingStarted);
                var combosAndComboModifiersHasPreparingState = comboModifiersAndProductModifiers.Any(p => p.State == OrderProductState.CookingStarted);
                // The cast on one branch gives the conditional expression a delegate type, because
                // a bare lambda on both sides has none. Any CookingStarted item, in either list,
                // switches the whole batch to the CookingStarted group.
                var selectorWithPreparingState = hasCompoundsAndProductsWithPreparingState || combosAndComboModifiersHasPreparingState
                    ? (s => s == OrderProductState.CookingStarted)
                    : (Predicate<OrderProductState>)(s => s != OrderProductState.CookingStarted);

                if (compoundsAndProducts.Count > 0)
                {
                    foreach (var product in compoundsAndProducts.Where(p => selectorWithPreparingState(p.State)))
                    {
                        product.SelectWithChildren();
                    }
                }

                if (comboModifiersAndProductModifiers.Count > 0)
                {
                    foreach (var productModifier in comboModifiersAndProductModifiers.Where(p => selectorWithPreparingState(p.State)))
                    {
                        productModifier.SelectWithChildren();
                    }
                }

                // A combo's flag is assigned straight from the predicate, so it is set or cleared
                // by its own state, not by the states of its children.
                combos.ForEach(c => c.InMultipleSelection = selectorWithPreparingState(c.State));

                // This pass covers the whole order, so items selected before this call that belong
                // to the other cooking group are unselected as well.
                UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds(selectorWithPreparingState);
            }

            /// <summary>
            /// Toggles a combo. Deselecting clears it. Selecting uses the combo's own state to
            /// decide which group stays selected across the order.
            /// </summary>
            [NotNull]
            private void ComboMultipleSelectionAreaClick([NotNull] IOrderItemComboModel combo)
            {
                if (combo.InMultipleSelection)
                {
                    combo.ClearMultipleSelection();
                }
                else
                {
                    Predicate<OrderProductState> selector = combo.State == OrderProductState.CookingStarted
                        ? (s => s == OrderProductState.CookingStarted)
                        : (s => s != OrderProductState.CookingStarted);
                    combo.SelectWithChildren();

                    UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds(selector);
                }
            }

            /// <summary>
            /// The item's current flag decides whether this click removes it from the selection or
            /// adds it.
            /// </summary>
            [NotNull]
            private void ProductMultipleSelectionAreaClick([NotNull] IOrderItemWithChildrenModelBase product)
            {
                if (product.InMultipleSelection)
                {
                    SelectedProductMultipleSelectionAreaClick(product);
                }
                else
                {
                    NonselectedProductMultipleSelectionAreaClick(product);
                }
            }
            /// <summary>
            /// Deselects a product. A printed product inside a selected combo cannot be removed:
            /// the user gets a message and the selection stays. A printed product with no selected
            /// combo is simply cleared.
            /// </summary>
            private static void SelectedProductMultipleSelectionAreaClick(IOrderItemWithChildrenModelBase product)
            {
                if (product?.IsPrinted ?? false)
                {
                    var combo = product.GetCombo();
                    if (combo?.InMultipleSelection ?? false)
                    {
                        MessageBox.ShowOk(
                            string.Format(CommonLocalResources.TheSelectedPositionIsPartOfComboAndCannotBeRemoved, product.Name),
                            CommonUILocalResources.Attention
                        );
                    }
                    else
                    {
                        product.ClearMultipleSelection();
                    }
                    return;
                }
                // For an unprinted product, the owning combo's flag is dropped first, so the combo
                // no longer counts as selected once one of its parts is removed.
                if (product is IOrderItemProductModel product1)
                {
                    if (product1.Combo != null)
                    {
                        product1.Combo.InMultipleSelection = false;
                    }
                }
                product.ClearMultipleSelection();
            }

            [NotNull]
            private void CompoundMultipleSelectionAreaClick([NotNull] IOrderItemCompoundModel compound)
            {
                if (compound.InMultipleSelection)
                {
                    SelectedProductMultipleSelectionAreaClick(compound);
                }
                else
                {
                    NonselectedCompoundMultipleSelectionAreaClick(compound);
                }
            }
            /// <summary>
            /// Overload for compound arguments. A printed compound is cleared without the combo
            /// check the product overload makes. An unprinted one also unmarks its combo.
            /// </summary>
            private static void SelectedProductMultipleSelectionAreaClick(IOrderItemCompoundModel compound)
            {
                if (compound?.IsPrinted ?? false)
                {
                    compound.ClearMultipleSelection();
                }
                else
                {
                    if (compound.Combo != null)
                    {
                        compound.Combo.InMultipleSelection = false;
                    }

                    compound.ClearMultipleSelection();
                }
            }

            /// <summary>
            /// Selects the product with its children, then keeps only items in the product's group.
            /// For example, if the product is CookingStarted, previously selected products,
            /// compounds and combos in other states lose their selection.
            /// </summary>
            [NotNull]
            private void NonselectedProductMultipleSelectionAreaClick([NotNull] IOrderItemWithChildrenModelBase product)
            {
                product.SelectWithChildren();

                Predicate<OrderProductState> selector = product.State == OrderProductState.CookingStarted
                    ? (s => s == OrderProductState.CookingStarted)
                    : (s => s != OrderProductState.CookingStarted);

                UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds(selector);
            }

            /// <summary>
            /// Same as the product case, but the group is taken from the compound's state.
            /// </summary>
            [NotNull]
            private void NonselectedCompoundMultipleSelectionAreaClick([NotNull] IOrderItemCompoundModel compound)
            {
                compound.SelectWithChildren();

                Predicate<OrderProductState> selector = compound.State == OrderProductState.CookingStarted
                    ? (s => s == OrderProductState.CookingStarted)
                    : (s => s != OrderProductState.CookingStarted);

                UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds(selector);
            }

            /// <summary>
            /// Handles a click on a child item. The child must be of type TChild, because it is
            /// cast to that type so getParent can find its parent.
            /// </summary>
            [NotNull]
            private void ProductChildMultipleSelectionAreaClick<TChild>(
                [NotNull] IOrderItemModel child,
                [NotNull] Func<TChild, IOrderItemModel> getParent)
            {
                if (child.InMultipleSelection)
                {
                    SelectedProductChildMultipleSelectionAreaClick(child, getParent((TChild) child));
                }
                else
                {
                    NonselectedProductChildMultipleSelectionAreaClick(child, getParent((TChild) child));
                }
            }

            /// <summary>
            /// Deselects a child. Under a printed parent, only the child is cleared. Otherwise the
            /// child, the parent, every product or compound still in multiple selection, and the
            /// child's combo are all unselected.
            /// </summary>
            [NotNull]
            private void SelectedProductChildMultipleSelectionAreaClick([NotNull] IOrderItemModel child, [NotNull] IOrderItemModel parent)
            {
                var parentPrintedOrderItem = parent as IPrintedOrderItem;
                if (parentPrintedOrderItem?.IsPrinted ?? false)
                {
                    child.ClearMultipleSelection();
                    return;
                }
                // The flags are set directly here; the loop below then calls
                // ClearMultipleSelection on whatever the order still reports as selected.
                child.InMultipleSelection = false;
                parent.InMultipleSelection = false;

                foreach (var product in Order.ProductsWithCompoundsInMultipleSelection())
                {
                    product.ClearMultipleSelection();
                }

                var combo = child.GetCombo();
                if (combo != null)
                {
                    combo.InMultipleSelection = false;
                }
            }
            /// <summary>
            /// Selects only the child, not its parent. It then clears every other product or
            /// compound that is not in the same combo (same Id) as the parent. For example, with
            /// the parent in combo 5, a product in combo 5 keeps its selection, while a product
            /// with no combo is cleared.
            /// </summary>
            [NotNull]
            private void NonselectedProductChildMultipleSelectionAreaClick([NotNull] IOrderItemModel child, [NotNull] IOrderItemModel parent)
            {
                child.InMultipleSelection = true;

                foreach (var product in Order.ProductsWithCompounds.Where(p => !ReferenceEquals(p, parent)))
                {
                    var productCombo = product.GetCombo();
                    var parentCombo = parent.GetCombo();
                    // If the parent has no combo, this check is true for every other item, so all
                    // of them are cleared.
                    if (productCombo == null || parentCombo == null || productCombo.Id != parentCombo.Id)
                    {
                        product.ClearMultipleSelection();
                    }
                }
            }

            /// <summary>
            /// Drops the flag on visible combos that are selected but whose state fails the current
            /// group predicate.
            /// </summary>
            [NotNull]
            private void UnselectCombo([NotNull] Predicate<OrderProductState> currentStateSelector)
            {
                foreach (var p in Order.CurrentVisibleOrderItemsLinear.OfType<IOrderItemComboModel>().Where(p => p.InMultipleSelection && !currentStateSelector(p.State)))
                {
                    p.InMultipleSelection = false;
                }
            }

            /// <summary>
            /// Runs the product stage of the cascade. First it unselects products outside the
            /// current group. Then it calls ClearMultipleSelection on every product left
            /// unselected, including those just unselected by the first loop, which is why the
            /// loops run in this order.
            /// </summary>
            [NotNull]
            private void UnselectProductsWithOtherStateAndSelectedModifiersOfNonselectedProducts(
                [NotNull] Predicate<OrderProductState> currentStateSelector)
            {
                // Combos are handled before products, so a combo outside the group is unmarked
                // even when its products stay selected.
                UnselectCombo(currentStateSelector);
                foreach (var product in Order
                    .Products
                    .Where(p => p.InMultipleSelection && !currentStateSelector(p.State)))
                {
                    product.InMultipleSelection = false;
                }
                foreach (var product in Order.Products.Where(p => !p.InMultipleSelection))
                {
                    product.ClearMultipleSelection();
                }
            }

            /// <summary>
            /// The entry point of the unselect cascade: combos, then products, then compounds.
            /// Compounds are picked out of ProductsWithCompounds by type and handled with the same
            /// two steps: unselect the ones outside the group, then clear the ones that are not
            /// selected.
            /// </summary>
            [NotNull]
            private void UnselectCompoundsWithOtherStateAndSelectedModifiersOfNonselectedCompounds(
                [NotNull] Predicate<OrderProductState> currentStateSelector)
            {
                UnselectProductsWithOtherStateAndSelectedModifiersOfNonselectedProducts(currentStateSelector);

                var compounds = Order
                    .ProductsWithCompounds
                    .Select(c => c as IOrderItemCompoundModel)
                    .Where(c => c != null)
                    .ToList();
                // An order without compounds stops here; combos and products have already been
                // handled.
                if (!compounds.Any())
                {
                    return;
                }
                foreach (var compound in compounds
                    .Where(p => p.InMultipleSelection && !currentStateSelector(p.State)))
                {
                    compound.InMultipleSelection = false;
                }
                foreach (var compound in compounds.Where(p => !p.InMultipleSelection))
                {
                    compound.ClearMultipleSelection();
                }
            }

            /// <summary>
            /// Logs the missing combo's name, ProgramId and SourceActionId, and shows the user a
            /// warning that copying the combo is not possible. It is protected and static so
            /// derived selection states can call it.
            /// </summary>
            protected static void ShowWarningComboDoesNotExist([NotNull] IOrderComboBuilder combo)
            {
                Log.Warn($"Combo '{combo.Name}' (ProgramId = {combo.ProgramId}, SourceActionId = {combo.SourceActionId}) does not exist. Copy/Plus combo is not available.");
                MessageBox.ShowWarning(string.Format(CommonLocalResources.ImpossibleToCopyComboWithComment, BrarovoCard5LocalResources.ComboIsMissingInLoyalityApp));
            }
        }
    }
}
