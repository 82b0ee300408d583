using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Методы расширения для IProductOrderItem
    /// </summary>
    public static class BaseOrderItemExtensions
    {
        /// <summary>
        /// Entry point for a product line: walks its own choice binding entries and fixed group
        /// modifiers, scaled by the line's amount.
        /// </summary>
        public static void ExecuteActionsForOrderedVisibleModifiers(this IProductOrderItem orderItem,
                                                             IOrderPrices orderPrices,
                                                             Action<IChoiceBindingEntry, decimal, int, bool> realModifierAction,
                                                             Action<IFixedChildChoiceBinding, IRootOrderItem, int> zeroAmountModifierAction)
        {
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");
            ExecuteActionsForOrderedVisibleModifiers(orderItem, orderItem.ChoiceBindingEntries, orderItem.FixedGroupModifiers, orderItem.Amount, orderPrices, realModifierAction, zeroAmountModifierAction);
        }

        /// <summary>
        /// Entry point for a compound line: uses the common modifiers and common group bindings,
        /// scaled by the compound's total amount.
        /// </summary>
        public static void ExecuteActionsForOrderedVisibleModifiers(this ICompoundOrderItem compound,
                                                     IOrderPrices orderPrices,
                                                     Action<IChoiceBindingEntry, decimal, int, bool> realModifierAction,
                                                     Action<IFixedChildChoiceBinding, IRootOrderItem, int> zeroAmountModifierAction)
        {
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");
            ExecuteActionsForOrderedVisibleModifiers(compound, compound.CommonModifiers, compound.FixedCommonGroupModifiers, compound.GetAmount(), orderPrices, realModifierAction, zeroAmountModifierAction);
        }

        /// <summary>
        /// Entry point for one component of a compound line: takes the component's own modifiers
        /// but the compound's splittable group bindings, and default amounts are read per
        /// component.
        /// </summary>
        public static void ExecuteActionsForOrderedVisibleModifiers(this ICompoundItemComponent component, ICompoundOrderItem compound,
                                                             IOrderPrices orderPrices,
                                                             Action<IChoiceBindingEntry, decimal, int, bool> realModifierAction,
                                                             Action<IFixedChildChoiceBinding, IRootOrderItem, int> zeroAmountModifierAction)
        {
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");
            ExecuteActionsForOrderedVisibleModifiers(compound, component.Modifiers, compound.FixedSplittableGroupModifiers, component.Amount, orderPrices, realModifierAction, zeroAmountModifierAction, component);
        }

        /// <summary>
        /// Leaf modifiers and whole groups are merged into one sequence and run by rank, so
        /// callbacks fire in menu order; the component is null except for the per-component
        /// overload.
        /// </summary>
        private static void ExecuteActionsForOrderedVisibleModifiers(this ICookingOrderItem orderItem,
                                                                     IReadOnlyCollection<IChoiceBindingEntry> modifiers,
                                                                     IEnumerable<IFixedGroupChoiceBinding> groupBindings,
                                                                     decimal parentAmount,
                                                                     IOrderPrices orderPrices,
                                                                     Action<IChoiceBindingEntry, decimal, int, bool> realModifierAction,
                                                                     Action<IFixedChildChoiceBinding, IRootOrderItem, int> zeroAmountModifierAction,
                                                                     ICompoundItemComponent component = null)
        {
            if (orderItem == null) throw new ArgumentNullException("orderItem");
            if (modifiers == null) throw new ArgumentNullException("modifiers");
            if (groupBindings == null) throw new ArgumentNullException("groupBindings");
            if (orderPrices == null) throw new ArgumentNullException("orderPrices");
            if (realModifierAction == null) throw new ArgumentNullException("realModifierAction");
            if (zeroAmountModifierAction == null) throw new ArgumentNullException("zeroAmountModifierAction");

            // Действие на добавление модификатора по узлу ChoiceBindingEntry
            Func<IChoiceBindingEntry, Action> addLeafModifier = choiceBindingEntry => () =>
            {
                // A component's default amount differs from the whole line's, so the
                // default-amount lookup follows the component when one is given.
                int amount = component != null ? DefaultAmountHelper.GetDefaultAmount(choiceBindingEntry, component) : DefaultAmountHelper.GetDefaultAmount(choiceBindingEntry, orderItem);

                var cost = orderPrices[choiceBindingEntry].Cost;
                // A modifier that this check marks as free and hidden is skipped entirely and
                // never reaches the callback.
                if (choiceBindingEntry.IsPayFreeModifierThatMustBeHidden(parentAmount, cost, amount))
                {
                    return;
                }

                // The last argument tells the callback whether the modifier has a positive cost; a
                // cost of zero or below gives false.
                realModifierAction(choiceBindingEntry, parentAmount, amount, cost > 0);
            };

            // Действие на добавление модификатора по узлу FixedChildChoiceBinding с количеством по умолчанию = 0
            Func<IFixedChildChoiceBinding, Action> addZeroAmountModifier = choiceBinding => () =>
            {
                // The product group is looked up from the group bindings so the default amount is
                // the one set for this group.
                int defaultAmount = component != null ? DefaultAmountHelper.GetDefaultAmount(choiceBinding, component, DefaultAmountHelper.GetProductGroup(choiceBinding, groupBindings)) : 
                    DefaultAmountHelper.GetDefaultAmount(choiceBinding, orderItem, DefaultAmountHelper.GetProductGroup(choiceBinding, groupBindings));
                // Only a positive default on a binding marked hide-if-default is reported; a zero
                // default produces no call at all.
                if (defaultAmount > 0 && choiceBinding.HideIfDefaultAmount)
                {
                    zeroAmountModifierAction(choiceBinding, orderItem, defaultAmount);
                }
            };

            // Действие на добавление модификаторов по узлу GroupChoiceBinding
            Func<IFixedGroupChoiceBinding, IEnumerable<IChoiceBindingEntry>, Action> addChildModifiers =
                (groupChoiceBinding, choiceBindingEntries) => () =>
                    (from branch in
                         (from fcb in groupChoiceBinding.ChildBindings
                          join cbe in choiceBindingEntries on fcb equals cbe.ChildChoiceBinding into joinedChoiceBindingEntries
                          orderby fcb.Rank
                          select Tuples.Pair(fcb, joinedChoiceBindingEntries.Where(m => !m.IsDeleted())))
                         .Where(pair => pair.Second.Any() || !pair.First.IsZeroMutexModifier(orderItem, groupChoiceBinding))
                     let filteredModifiers = branch.Second
                     select /* Условие выполнения действий для модификаторов с количеством > 0 */ // MenuDef-852
                         filteredModifiers.Any()
                             ? filteredModifiers.Select(second => addLeafModifier(second))
                             : /* Иначе для модификаторов с количеством 0 (ChoiceBinding замещен FixedChoiceBinding) */ // MenuDef-697
                                 addZeroAmountModifier(branch.First).AsSequence())
                        .SelectMany(pair => pair)
                        .ForEach(addAction => addAction());

            // Список действий для модификаторов с ProductGroup == null (узел: ChoiceBindingEntry)
            var leafModificationActions = from choiceBindingEntry in modifiers
                                          where choiceBindingEntry.ParentGroupModifer == null
                                          select Tuples.Pair(addLeafModifier(choiceBindingEntry), choiceBindingEntry.SimpleChoiceBinding.Rank);

            // Список действий для модификаторов с ProductGroup != null (узлы: FixedGroupChoiceBinding, ChoiceBindingEntry)
            var groupModificationActions = from cb in groupBindings
                                           join cbe in modifiers.Where(cbe => cbe.ParentGroupModifer != null) on cb.ProductGroup equals cbe.ParentGroupModifer into joinedBindings
                                           select Tuples.Pair(addChildModifiers(cb, joinedBindings), cb.Rank);

            // Запускаем действия для модификаторов по порядку, в соответствии с их Rank
            leafModificationActions.Concat(groupModificationActions)
                                   .OrderBy(pair => (pair.Second))
                                   .ForEach(pair => pair.First());
        }

        /// <summary>
        /// Cooking time depends only on the dish, the cooking place type and whether it is peak
        /// time; the modifiers play no part.
        /// </summary>
        public static TimeSpan GetCookingRequiredTime(this IProductOrderItem orderItem, bool isTimePeak)
        {
            if(orderItem == null) throw new ArgumentNullException("orderItem");
            return CookingTimeHelper.GetCookingRequiredTime(isTimePeak, orderItem.Dish, orderItem.CookingPlaceType);
        }

        /// <summary>
        /// Проверяет, есть ли миксы, и не удалены ли они
        /// </summary>        
        public static bool HasNotDeletedMix(this ICookingOrderItem orderItem)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            return orderItem.HasMix && !orderItem.MixDeleted;
        }

        /// <summary>
        /// Any item that is not a product line is cast to a compound line, so any other
        /// implementation of the interface throws an invalid cast.
        /// </summary>
        public static bool NeedsToBePrintedOnAdd(this ICookingOrderItem cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException("cookingItem");
            }

            var productItem = cookingItem as IProductOrderItem;

            if (productItem != null)
            {
                return productItem.Dish.PrintOnAdd;
            }

            var compoundOrderItem = (ICompoundOrderItem)cookingItem;

            // A compound prints on add only if both components allow it; a missing secondary
            // component counts as allowing it. For example, primary true with no secondary gives
            // true, and primary true with secondary false gives false.
            return 
                compoundOrderItem.PrimaryComponent.Dish.PrintOnAdd && (compoundOrderItem.SecondaryComponent?.Dish.PrintOnAdd ?? true);
        }

        /// <summary>
        /// Сбрасывает (устанавливает в текущий момент) дату начала отсчета для автоматической печати продуктов
        /// данного кухонного заказа.
        /// </summary>
        /// <param name="cookingItem"> Кухонный заказ </param>
        /// <remarks> 
        /// Метод необходимо вызывать в тех случаях, когда стоит бит, отключающий автоматическую печать при
        /// добавлении продуктов. 
        /// Когда такой бит стоит, мы помечаем продукты признаком <see cref="ICookingOrderItem.AutoServicePrintDelayStart"/> 
        /// с датой только что добавленных продуктов. Но для случаев, когда бит снимается позже, а для автоматической печати
        /// продуктов используется дата начала добавления последних продуктов, 
        /// нужно сбросить значение даты начала автоматической печати, чтобы она началась тогда,
        /// когда бит снимется. В противном случае продукты, добавленные после 
        /// того, как была использована имеющаяся дата, могли быть отправлены на печать,
        /// когда пройдет время, установленное для печати, а бит включения печати уже снимется.
        /// </remarks>
        public static void ResetAutoServicePrintDelayStart(this ICookingOrderItemBuilder cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException("cookingItem");
            }

            // Если значение даты не задано, значит, режим отключен
            if (cookingItem.AutoServicePrintDelayStart == null)
            {
                return;
            }

            // Only a start that was already set is moved to the current local time, so the
            // automatic print delay counts again from this moment; an item with no start stays
            // unset.
            cookingItem.AutoServicePrintDelayStart = DateTime.Now;
        }
    }
}
