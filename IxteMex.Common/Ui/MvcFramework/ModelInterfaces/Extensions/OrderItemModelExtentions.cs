/*
 * Walks the parent links of the many order item model kinds to find their combo, compound, guest
 * and course, and answers per-item questions on state, bill cancellation, info tooltips, splitting
 * and commodity marks. Each lookup is a type switch in which the first matching case wins, so case
 * order matters when one model implements several of the interfaces. Null handling differs: the
 * combo and compound lookups return null, state returns Added and bill cancellation returns false,
 * while the guest, course, tooltip, print-reset, split and mark checks throw. The split check
 * builds on the combo and markability helpers, and the marking rules also consult the licence
 * service.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Magnets;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class OrderItemModelExtentions
    {
        /// <summary>
        /// Returns the combo an item belongs to by following its parent chain, e.g. a modifier uses
        /// its parent product's Combo; any kind not listed gives null.
        /// </summary>
        public static IOrderItemComboModel GetCombo(this IOrderItemModel item)
        {
            // Null input returns null, so a chained lookup on a missing item yields null rather
            // than throwing.
            if (item == null)
            {
                return null;
            }

            switch (item)
            {
                case IOrderItemComboModel model:
                    return model;
                case IOrderItemProductModel orderItemProduct:
                    return orderItemProduct.Combo;
                case IOrderItemCompoundModel orderItemCompoundModel:
                    return orderItemCompoundModel.Combo;
                case IOrderItemModifierModel orderItemModifierModel:
                    return orderItemModifierModel.ParentProduct.Combo;
                case IOrderItemComponentModel orderItemComponentModel:
                    return orderItemComponentModel.Parent.Combo;
                // Component modifiers sit two levels below the compound, hence the double Parent
                // before Combo.
                case IOrderItemComponentModifierModel orderItemComponentModifierModel:
                    return orderItemComponentModifierModel.Parent.Parent.Combo;
                case IOrderItemCompoundModifierModel orderItemCompoundModifierModel:
                    return orderItemCompoundModifierModel.Parent.Combo;
            }

            return null;
        }

        /// <summary>
        /// Per-unit markability: the dish allows a mark per unit, or the product carries mark
        /// modifiers; every non-product item is false.
        /// </summary>
        public static bool IsCommodityMarkableProductPerUnit(this IOrderItemModel item)
        {
            if (item is IOrderItemProductModel product)
            {
                return product.Dish.CanSetMarkPerUnit() || product.HasMarkModifiers();
            }

            return false;
        }

        /// <summary>
        /// Same shape as the per-unit check, but asks whether the dish can carry a mark at all.
        /// </summary>
        public static bool IsCommodityMarkableProduct(this IOrderItemModel item)
        {
            if (item is IOrderItemProductModel product)
            {
                return product.Dish.CanSetMark() || product.HasMarkModifiers();
            }

            return false;
        }

        /// <summary>
        /// A compound counts as marked per unit when it has a commodity mark, unless the licence
        /// allows the regional Ukrainian fiscalization feature, which turns the answer to false.
        /// </summary>
        public static bool IsCommodityMarkSetPerUnit(this IOrderItemCompoundModel compound)
        {
            var isRegionalRestriction = ServiceFactory.Instance.License.IsRegionalFeatureAllowed(Brarovo.Data.RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            return compound.CommodityMark != null && !isRegionalRestriction;
        }

        /// <summary>
        /// Finds the compound that owns an item: a compound is its own, its modifiers and
        /// components give their parent, and component modifiers go up two levels; other kinds and
        /// null give null.
        /// </summary>
        public static IOrderItemCompoundModel GetCompound(this IOrderItemModel item)
        {
            if (item == null)
            {
                return null;
            }

            switch (item)
            {
                case IOrderItemCompoundModel model:
                    return model;
                case IOrderItemCompoundModifierModel modifierModel:
                    return modifierModel.Parent;
                case IOrderItemComponentModel componentModel:
                    return componentModel.Parent;
                case IOrderItemComponentModifierModel orderItemComponentModifierModel:
                    return orderItemComponentModifierModel.Parent.Parent;
            }

            return null;
        }

        /// <summary>
        /// Maps each kind of item to its state; null and unknown kinds give Added.
        /// </summary>
        public static OrderProductState GetState(this IOrderItemModel item)
        {
            if (item == null)
            {
                return OrderProductState.Added;
            }

            // Each kind reads the State property of its own model; only a guest derives its state
            // from its children.
            switch (item)
            {
                case IOrderItemGuestModel guestModel:
                    // A guest's state is the lowest distinct state among its products, compounds
                    // and combos by underlying enum value; e.g. one item before InBill and one in
                    // InBill gives the earlier state, and a guest with no items gives the enum's
                    // zero value.
                    return guestModel.ProductsWithCompoundsAndCombos.Select(s => s.GetState()).Distinct().OrderBy(s => s).FirstOrDefault();
                case IOrderItemComboModel comboModel:
                    return comboModel.State;
                case IOrderItemWithDishModelBase withDishModelBase:
                    return withDishModelBase.State;
                case IOrderItemCompoundModel compoundModel:
                    return compoundModel.State;
                case IOrderItemComponentModel componentModel:
                    return componentModel.State;
                case IOrderItemCompoundModifierModelBase modifierModelBase:
                    return modifierModelBase.State;
                case IOrderItemCommentModelBase commentModelBase:
                    return commentModelBase.State;
                case IOrderItemMixModel mixModel:
                    return mixModel.State;
                case IOrderItemZeroAmountModifierModelBase zeroAmountModifierModelBase:
                    return zeroAmountModifierModelBase.State;
                default:
                    return OrderProductState.Added;
            }
        }

        /// <summary>
        /// Reports whether a bill was cancelled without confirmation for the item: a combo asks
        /// each child recursively and is true if any child is, dishes and compounds ask their
        /// underlying order entry, and everything else, including null, is false.
        /// </summary>
        public static bool GetBillCancelledWithoutConfirmation(this IOrderItemModel item)
        {
            if (item == null)
            {
                return false;
            }

            switch (item)
            {
                case IOrderItemComboModel comboModel:
                    return comboModel.Children.Any(c => c.GetBillCancelledWithoutConfirmation());
                case IOrderItemWithDishModelBase withDishModelBase:
                    return withDishModelBase.BaseOrderEntry.BillCancelledWithoutConfirmation();
                case IOrderItemCompoundModel compoundModel:
                    return compoundModel.CompoundOrderItem.BillCancelledWithoutConfirmation();
            }
            return false;
        }

        /// <summary>
        /// Получение гостя для элемента заказа
        /// </summary>
        /// <param name="item">Позиция заказа</param>
        /// <returns>Гость, которому принадлежит позиция заказа</returns>
        /// <exception cref="ArgumentNullException">Параметр 'item' не может быть null.</exception>
        /// <exception cref="NotSupportedException">Неподдерживаемый тип позиции заказа.</exception>
        public static IOrderItemGuestModel GetGuest(this IOrderItemModel item)
        {
            // A null item throws ArgumentNullException rather than returning null as the combo
            // lookup does.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Guests are their own guest, and items below them climb one or two parent links, e.g.
            // a zero-amount component modifier goes parent, parent, Guest. Any kind not listed
            // throws NotSupportedException naming the runtime type.
            switch (item)
            {
                case IOrderItemGuestModel guest:
                    return guest;
                // This broad case comes early, so any item with children is answered from its own
                // Guest before the more specific cases below are tried.
                case IOrderItemWithChildrenModelBase model:
                    return model.Guest;
                case IOrderItemCompoundModel compoundModel:
                    return compoundModel.Guest;
                case IOrderItemCompoundModifierModel modifierModel:
                    return modifierModel.Parent.Guest;
                case IOrderItemComponentModel componentModel:
                    return componentModel.Parent.Guest;
                case IOrderItemComponentModifierModel orderItemComponentModifierModel:
                    return orderItemComponentModifierModel.Parent.Parent.Guest;
                case IOrderItemChildWithDishModelBase childWithDish:
                    return childWithDish.Parent.Guest;
                case IOrderItemZeroAmountModifierModel zeroAmountModifierModel:
                    return zeroAmountModifierModel.Parent.Guest;
                case IOrderItemZeroAmountCompoundModifierModel zeroAmountCompoundModifierModel:
                    return zeroAmountCompoundModifierModel.Parent.Guest;
                case IOrderItemZeroAmountComponentModifierModel zeroAmountComponentModifierModel:
                    return zeroAmountComponentModifierModel.Parent.Parent.Guest;
                case IOrderItemProductCommentModel productCommentModel:
                    return productCommentModel.Product.Guest;
                case IOrderItemCompoundCommentModel compoundCommentModel:
                    return compoundCommentModel.Compound.Guest;
                case IOrderItemMixModel mixModel:
                    return mixModel.ParentProduct.Guest;
                case IOrderItemComboModel comboModel:
                    return comboModel.Guest;
                default:
                    throw new NotSupportedException("Invalid order item model type '" + item.GetType().FullName + "'");
            }
        }

        /// <summary>
        /// Получение номера курса для элемента заказа
        /// </summary>
        /// <param name="item">Позиция заказа</param>
        /// <returns>Номер курса</returns>
        /// <exception cref="ArgumentNullException">Параметр 'item' не может быть null.</exception>
        /// <exception cref="NotSupportedException">Неподдерживаемый тип позиции заказа.</exception>
        public static int GetCourse(this IOrderItemModel item)
        {
            // A null item throws rather than returning a default course.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Course numbers come from the course row itself or from the nearest product or
            // compound up the parent chain; e.g. a product comment uses its product's Course.
            // Unlisted kinds throw.
            switch (item)
            {
                case IOrderItemCourseModel orderItemCourse:
                    return orderItemCourse.CourseNumber;
                case IOrderItemProductModel orderItemProductModel:
                    return orderItemProductModel.Course;
                case IOrderItemCompoundModel orderItemCompoundModel:
                    return orderItemCompoundModel.Course;
                case IOrderItemCompoundModifierModel orderItemCompoundModifierModel:
                    return orderItemCompoundModifierModel.Parent.Course;
                case IOrderItemComponentModel orderItemComponentModel:
                    return orderItemComponentModel.Parent.Course;
                case IOrderItemComponentModifierModel orderItemComponentModifierModel:
                    return orderItemComponentModifierModel.Parent.Parent.Course;
                case IOrderItemZeroAmountModifierModel orderItemZeroAmountModifierModel:
                    return orderItemZeroAmountModifierModel.Parent.Course;
                case IOrderItemZeroAmountCompoundModifierModel orderItemZeroAmountCompoundModifierModel:
                    return orderItemZeroAmountCompoundModifierModel.Parent.Course;
                case IOrderItemZeroAmountComponentModifierModel orderItemZeroAmountComponentModifierModel:
                    return orderItemZeroAmountComponentModifierModel.Parent.Parent.Course;
                case IOrderItemProductCommentModel orderItemProductCommentModel:
                    return orderItemProductCommentModel.Product.Course;
                case IOrderItemCompoundCommentModel compoundCommentModel:
                    return compoundCommentModel.Compound.Course;
                case IOrderItemMixModel mixModel:
                    return mixModel.ParentProduct.Course;
                case IOrderItemSimpleModifierModel simpleModifierModel:
                    return simpleModifierModel.ParentProduct.Course;
                case IOrderItemChildModifierModel childMod:
                    return childMod.ParentProduct.Course;
                default:
                    throw new NotSupportedException("Invalid order item model type '" + item.GetType().FullName + "'");
            }
        }

        /// <summary>
        /// Может ли элемент заказа отображать подсказку при наведении курсора с расширенной инфомрацией (например, с датой добавления).
        /// </summary>
        /// <param name="item">Элемент заказа</param>
        /// <returns></returns>
        public static bool CanShowInfoTooltip(this IOrderItemModel item)
        {
            // Null throws here, unlike the lookups that return null or false.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // No tooltip for items without an order, outside single selection, deleted or not selected.
            if ((item.Order == null) || (item.Order.Mode != OrderEditMode.SingleSelection) || (item.Deleted) || (!item.Selected))
            {
                return false;
            }

            // Products, components, modifiers and time-pay entries always qualify; a compound only
            // when it has no secondary component, and a time-pay service only when a time limit is
            // set.
            switch (item)
            {
                case IOrderItemProductModel _:
                case IOrderItemComponentModel _:
                case IOrderItemModifierModel _:
                case IOrderItemCompoundModifierModel _:
                case IOrderItemComponentModifierModel _:
                case IOrderItemTimePayServiceEntryModel _:
                    return true;
                case IOrderItemCompoundModel compoundModel:
                    return (compoundModel.CompoundOrderItem.SecondaryComponent == null);
                case IOrderItemTimePayServiceModel payServiceModel:
                    return payServiceModel.TimeLimit.HasValue;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Сбрасывает дату начала отсрочки автоматической печати для элемента, который будет учитываться при печати блюд сервиса, в случае если она была более двух минут назад 
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Параметр 'cookingModel' должен быть указан.</exception>
        public static void ResetAutoServicePrintDelayStart(this IOrderItemCookingModel cookingModel)
        {
            if (cookingModel == null)
            {
                throw new ArgumentNullException("cookingModel");
            }

            // The reset itself, including any age check, is left to the underlying cooking item.
            cookingModel.CookingItem.ResetAutoServicePrintDelayStart();
        }

        /// <summary>
        /// Может ли данный объект splitOrderItem быть разделен
        /// </summary>
        /// <param name="item">Объект для проверки</param>
        /// <returns>True если объект может быть разделен, иначе false</returns>
        public static bool CanSplitItem(this IOrderItemModel item)
        {
            // Null throws; the combo check below relies on GetCombo, which covers every kind with
            // a parent chain up to a combo.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Combo members, deleted items and time-pay services are never split, whatever their
            // kind.
            if (item.GetCombo() != null || item.Deleted || item.IsTimePayService)
            {
                return false;
            }

            switch (item)
            {
                case IOrderItemWithDishModelBase itemWithDish:
                    // With multi-quantity marks licensed, any markable product is refused before
                    // the amount and state checks run.
                    if (ServiceFactory.Instance.License.IsMultiQtyMarksActive && item.IsCommodityMarkableProduct())
                    {
                        return false;
                    }
                    // Splitting needs more than 0.001 of quantity, a state before InBill, and no
                    // per-unit marking; e.g. an amount of 0.001 is refused.
                    return itemWithDish.Amount > 0.001m && itemWithDish.State < OrderProductState.InBill && !item.IsCommodityMarkableProductPerUnit();
                case IOrderItemCompoundModel compound:
                    // For a compound the licence check looks at the primary component's dish, and
                    // per-unit marking is judged by the compound-level check above.
                    if (ServiceFactory.Instance.License.IsMultiQtyMarksActive &&
                        compound.CompoundOrderItem.PrimaryComponent.Dish.CanSetMark())
                    {
                        return false;
                    }
                    // As for dishes, the amount must exceed 0.001 and the state must come before
                    // InBill; e.g. a compound of amount 1 in state InBill is refused.
                    return compound.Amount > 0.001m && compound.State < OrderProductState.InBill && !compound.IsCommodityMarkSetPerUnit();
            }

            // Kinds other than dishes and compounds cannot be split.
            return false;
        }

        /// <summary>
        /// Проверяет, может ли позиция меткой маркировки товаров
        /// </summary>
        /// <param name="item">Проверяемая позиция</param>
        /// <returns>
        /// ValueTuple состоящий из признаков, необходимости ввода метки маркировки и установки метки
        /// </returns>
        public static (bool isMarkable, bool isMarkConfirmed) CheckOrderItemIsMarkable(this IOrderItemModel item)
        {
            // Only products and modifiers can need a mark; the pair reports whether one is
            // required and whether one is already set, so (true, false) means a mark still has to
            // be entered.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            switch (item)
            {
                case IOrderItemProductModel itemWithDish:
                    return (itemWithDish.IsCommodityMarkRequired, itemWithDish.CommodityMark != null);
                case IOrderItemModifierModel modifierValue:
                    return (modifierValue.IsCommodityMarkRequired, modifierValue.CommodityMark != null);
                default:
                    // Every other kind reports (false, false): no mark required and none set.
                    return (false, false);
            }
        }
    }
}
