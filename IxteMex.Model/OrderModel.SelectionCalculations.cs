/*
 * Works out selection-dependent state for an order: whether the selected items can lose one unit,
 * be moved or be split, which dish is current and its size, whether the mix button is shown and
 * enabled, the latest cooking start time and the order total. Each method reads the selection
 * (Mode, SelectedItem, ItemsInMultipleSelection) and other members of the partial class and
 * returns a value without assigning any field. CalculateCurrentProduct maps a selected child item
 * to the dish that owns it. CalculateIsMixButtonEnabled reuses the visibility check so that both
 * stay consistent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Promotions;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.TablesLayout;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.Resources;
using IxteMex.Common.Ui.Utils;
using IxteMex.Model.Accounting;
using IxteMex.Model.ModificationActions;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.Modifications.Actions;
using IxteMex.Common;

namespace IxteMex.Model
{
    using Brarovo.CashServer.Services.Data.LockInfo;
    using IxteMex.Model.Utils;

    internal sealed partial class OrderModel
        : DisposableModelBase<OrderModel>, ILockableWithDependents,
          IOrderModel
    {
        #region Private properties

        /// <summary>
        /// Rules are checked in order and the first one that fails returns false, so a non-editable
        /// order or an empty selection is rejected before any item is examined.
        /// </summary>
        private bool CalculateCanDecreaseSelectionAmount()
        {
            if (!IsEditable)
            {
                return false;
            }
            if (ItemsInMultipleSelection.Count == 0)
            {
                return false;
            }
            // нельзя удалить напиток к блюду
            if (ItemsInMultipleSelection.Any(item => item is IOrderItemTimePayServiceModel || item is IOrderItemTimePayServiceEntryModel
                || item is IOrderItemProductCommentModel || item is IOrderItemCompoundCommentModel || item is IOrderItemMixModel))
            {
                return false;
            }
            // нельзя удалить модификатор и компонент отдельно от блюда 
            if (!ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().Any())
            {
                // Modifiers and components are rejected only when no compound is selected with
                // them; when a compound is present they pass here and only the compound's
                // CanRemoveOne is tested later.
                if (ItemsInMultipleSelection.Any(item => item is IOrderItemCompoundModifierModel || item is IOrderItemComponentModel || item is IOrderItemComponentModifierModel))
                {
                    return false;
                }
            }
            // нельзя удалить усиление\ослабление отдельно от блюда
            if(!ItemsInMultipleSelection.OfType<IOrderItemProductModel>().Any() && ItemsInMultipleSelection.OfType<IOrderItemModifierModel>().Any())
            {
                return false;
            }

            // Materialized once because both arrays are enumerated again in the combo branch and
            // in the final check.
            var itemsProducts = ItemsInMultipleSelection.OfType<IOrderItemProductModel>().ToArray();
            var itemsCompounds = ItemsInMultipleSelection.OfType<IOrderItemCompoundModel>().ToArray();

            // проверка комбо
            var combos = ItemsInMultipleSelection.OfType<IOrderItemComboModel>().ToList();
            if (combos.Count > 0)
            {
                // A combo with any child whose state differs from the combo's own state blocks the
                // decrease.
                if (combos.Any(c => c.Children.Any(p => p.GetState() != c.State)))
                {
                    return false;
                }
            }

            if (combos.Count > 0)
            {
                // When every selected combo can lose one, products and compounds that belong to
                // those combos are excluded, and only the remaining selected ones must allow
                // CanRemoveOne. If any combo cannot, control falls through to the general check
                // below, which tests every selected product and compound, combo children included.
                if (combos.All(x => x.CanRemoveOne))
                {
                    var allComboProducts = combos.SelectMany(x => x.Children).OfType<IOrderItemProductModel>().ToList();
                    var allComboCompounds = combos.SelectMany(x => x.Children).OfType<IOrderItemCompoundModel>().ToList();
                    if (itemsProducts.Where(x=>!allComboProducts.Contains(x)).All(oi => oi.CanRemoveOne) && itemsCompounds.Where(x => !allComboCompounds.Contains(x)).All(oi => oi.CanRemoveOne))
                    {
                        return true;
                    }
                    return false;
                }
            }

            // All is true for an empty sequence, so a selection with no products or compounds that
            // passed the earlier rules yields true.
            if (itemsProducts.All(oi => oi.CanRemoveOne))
            {
                return itemsCompounds.All(oi => oi.CanRemoveOne);
            }
            return false;
        }

        /// <summary>
        /// Max over nullable DateTime skips nulls and returns null when every value is null or both
        /// sequences are empty.
        /// </summary>
        private DateTime? CalculateLastPrintTimeProperty()
        {
            return NotDeletedProducts.Select(o => o.CookingStartTime).Concat(
                NotDeletedProductsWithCompounds
                    .OfType<IOrderItemCompoundModel>().Select(o => o.CookingStartTime))
                                    .Max();
        }

        /// <summary>
        /// Moving is refused while any product has an open price conflict; in single selection the
        /// current dish must also not be part of a combo.
        /// </summary>
        private bool CalculateCanMove()
        {
            // запрет перемещения блюд с открытыми конфликтами
            if (ProductsWithOpenPriceConflict.Any())
            {
                return false;
            }

            // запрет переноса комбо
            switch (Mode)
            {
                case OrderEditMode.SingleSelection:
                    var comboItem = CurrentProduct?.BaseOrderItem as ICookingOrderItem;
                    return comboItem == null || !comboItem.IsComboItem(Builder);
                case OrderEditMode.MultipleSelection:
                    // Collects the distinct ids of combos that own selected items, then counts how
                    // many of those combos are themselves selected. Moving is allowed only when
                    // each touched combo is selected as a whole: for example, two children of
                    // combo A selected without A give one id and zero selected combos, so the
                    // result is false.
                    var comboIds = ItemsInMultipleSelection
                                .Where(p => p.GetCombo() != null)
                                .Select(p => p.GetCombo().Id)
                                .Distinct()
                                .ToList();
                    var selectedCombo = ItemsInMultipleSelection
                                .OfType<OrderItemComboModel>()
                                .Where(p => comboIds.Contains(p.Id))
                                .ToList();
                    return comboIds.Count == selectedCombo.Count;
                // Other modes carry no combo restriction.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Splitting needs no open price conflict, an editable order and a selection that resolves
        /// to exactly one item allowing CanSplitItem.
        /// </summary>
        private bool CalculateCanSplit()
        {
            // запрет разделения блюда с открытым конфликтом (не просто блюда, а в котором найден конфликт)
            if (ProductsWithOpenPriceConflict.Any())
            {
                return false;
            }

            if (!IsEditable)
            {
                return false;
            }


            switch (Mode)
            {
                case OrderEditMode.SingleSelection:
                {
                    var item = CurrentProduct ?? (IOrderItemModel)CurrentCompound;
                    return item != null && item.CanSplitItem();
                }
                case OrderEditMode.MultipleSelection:
                {
                    // Each selected item is mapped to the dish or compound it belongs to, and the
                    // set collapses several items of the same dish into one entry. Items of any
                    // other kind are ignored, so they neither count nor block.
                    var selectedEntities = new HashSet<IOrderItemModel>();
                    foreach (var model in ItemsInMultipleSelection)
                    {
                        if (model is IOrderItemWithChildrenModelBase)
                        {
                            selectedEntities.Add(model);
                        }
                        else if (model is IOrderItemChildWithDishModelBase)
                        {
                            selectedEntities.Add(((IOrderItemChildWithDishModelBase)model).Parent);
                        }
                        else if (model is IOrderItemCompoundModel)
                        {
                            selectedEntities.Add(model);
                        }
                        else if (model is IOrderItemCompoundModifierModel)
                        {
                            selectedEntities.Add(((IOrderItemCompoundModifierModel)model).Parent);
                        }
                        else if (model is IOrderItemComponentModel)
                        {
                            selectedEntities.Add(((IOrderItemComponentModel)model).Parent);
                        }
                        else if (model is IOrderItemComponentModifierModel)
                        {
                            // A component modifier is resolved two Parent levels up rather than
                            // one.
                            selectedEntities.Add(((IOrderItemComponentModifierModel)model).Parent.Parent);
                        }
                    }

                    // For example, a dish and two of its modifiers resolve to one entry and split
                    // is checked on that dish; items from two different dishes give two entries
                    // and false.
                    return selectedEntities.Count == 1 && selectedEntities.First().CanSplitItem();
                }
                default:
                    return false;
            }
        }

        #region CalculateCurrentProduct

        /// <summary>
        /// Checks run in order, so an item matching several interfaces is resolved by the first
        /// match; any other kind of selection returns null.
        /// </summary>
        private IOrderItemWithChildrenModelBase CalculateCurrentProduct()
        {
            if (SelectedItem is IOrderItemWithChildrenModelBase)
            {
                return (IOrderItemWithChildrenModelBase)SelectedItem;
            }
            if (SelectedItem is IOrderItemChildWithDishModelBase)
            {
                return ((IOrderItemChildWithDishModelBase)SelectedItem).Parent;
            }
            if (SelectedItem is IOrderItemZeroAmountModifierModel)
            {
                return ((IOrderItemZeroAmountModifierModel)SelectedItem).Parent;
            }
            if (SelectedItem is IOrderItemProductCommentModel)
            {
                return ((IOrderItemProductCommentModel)SelectedItem).Product;
            }
            if (SelectedItem is IOrderItemMixModel)
            {
                return ((IOrderItemMixModel)SelectedItem).ParentProduct;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// A size is returned only in single selection: an unprinted product gives its own size.
        /// </summary>
        private IProductSize CalcCurrentProductSize()
        {
            if (Mode != OrderEditMode.SingleSelection)
            {
                return null;
            }

            var product = CurrentProduct as IOrderItemProductModel;
            if (product != null && !product.IsPrinted)
            {
                return product.ProductSize;
            }

            // A printed product falls through here, so it yields null unless the selected item is
            // a combo, in which case the combo's size is used.
            return (SelectedItem as IOrderItemComboModel)?.BaseOrderCombo.Size;
        }

        private bool CalculateIsMixButtonVisible()
        {
            // Conditions short-circuit left to right, so Section is tested for null before
            // MixEnabled is read.
            return
                Routine == CashServerRoutine.TableService &&
                !IsFastFoodOrder &&
                Section != null &&
                Section.MixEnabled &&
                Mode == OrderEditMode.SingleSelection &&
                CurrentProduct is IOrderItemProductModel &&
                CurrentProduct.State == OrderProductState.Added &&
                !ShowEditComboButton;
        }

        private bool CalculateIsMixButtonEnabled()
        {
            if (!CalculateIsMixButtonVisible())
                return false;

            // The cast holds because visibility already required CurrentProduct to be a product
            // model; enabling additionally needs the product to have no mix yet.
            return ((IOrderItemProductModel) CurrentProduct).Mix == null;
        }
        
        #region Весь закз

        /// <summary>
        /// Подсчет общей суммы заказа.
        /// </summary>
        private decimal CalculateSum()
        {

            // Dish totals and compound totals are summed separately, each including their
            // children; an order with no items gives 0.
            return
                NotDeletedProductsWithCompounds.OfType<IOrderItemWithChildrenModelBase>()
                    .Sum(product => product.PriceWithChildren)
                + NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>()
                    .Sum(compound => compound.PriceWithChildren);
        }

        #endregion
        #endregion
    }
}
