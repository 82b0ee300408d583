using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Группирует блюда заказа по типу подразделения приготовления и по кассе.
        /// Выполняет распределение для случаев с выбором по категории в чеках и комбо.
        /// </summary>
        /// <param name="orderBuilder">Заказ, блюда которого будут выполняться</param>
        /// <param name="defaultCashRegister">Касса для печати блюд, для которых не удалось определить кассу распределением</param>
        /// <exception cref="ArgumentNullException">Если не передан заказ</exception>
        private static IDictionary<OrderSplitInfo, IList<IRootOrderItemBuilder>> GetOrderSplitInfoWithOrderItems(
            IBaseOrderBuilder orderBuilder,
            ICashRegister defaultCashRegister = null)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));

            // Распределение кассы и типа подразделения приготовления по типам и оформленности чеков
            var groupCashRegisterToCookingPlaceTypes = Services.Config.Group.Current.GetCashRegisterToCookingPlaceTypesMapping(orderBuilder.OrderType, defaultCashRegister);

            // Для комбо с выбором по категориям составляем мапу распределения по кассе и типу подразделения приготовления
            var orderRootItemsToCookingPlaceTypeOverrides =
                GetComboCookingPlaceOverrides(orderBuilder, groupCashRegisterToCookingPlaceTypes);

            var resultOrderItems = new Dictionary<OrderSplitInfo, IList<IRootOrderItemBuilder>>();
            var weightConfirmationOrderItems = new Dictionary<OrderSplitInfo, IList<IRootOrderItemBuilder>>();

            var noModifiersOrderItemsForPurchase = new List<Pair<ICookingOrderItem, IChoiceBindingEntry>>();

            // Блюда с весовым подтверждением перестают быть блюдами для готовки
            // В заказах мобильного терминала могут быть блюда в статусе удаления, поэтому исключаем их
            orderBuilder.Items
                .Split(item => item.IsDeleted(), out var rootOrderItemsWithWeightConfirmationMode, out var rootOrderItemsForCooking);

            foreach (var dataPair in groupCashRegisterToCookingPlaceTypes)
            {
                var splitInfo = dataPair.Key;
                var cookingPlaceTypesMap = dataPair.Value;

                // Распределение блюд для готовки
                var orderItemsForCooking = GetAndModifyOrderItemsByCookingPlaceTypes(
                    rootOrderItemsForCooking,
                    cookingPlaceTypesMap,
                    noModifiersOrderItemsForPurchase,
                    orderRootItemsToCookingPlaceTypeOverrides);

                // Распределение блюд с весовым подтверждением
                var orderItemsWithWeightConfirmationMode = GetAndModifyOrderItemsByCookingPlaceTypes(
                    rootOrderItemsWithWeightConfirmationMode,
                    cookingPlaceTypesMap,
                    noModifiersOrderItemsForPurchase,
                    orderRootItemsToCookingPlaceTypeOverrides);

                if (orderItemsForCooking.Count == 0)
                {
                    // The empty list is still stored so that free modifiers and purchase items can
                    // be added to this register in the loop below.
                    resultOrderItems[splitInfo] = orderItemsForCooking;

                    if (orderItemsWithWeightConfirmationMode.Count > 0)
                    {
                        // Weight-confirmation items alone do not make a group; they are held back
                        // so they never print as a register's only items while another register
                        // has cooking items.
                        weightConfirmationOrderItems[splitInfo] = orderItemsWithWeightConfirmationMode;
                    }
                    continue;
                }

                resultOrderItems[splitInfo] = orderItemsForCooking
                    .Concat(orderItemsWithWeightConfirmationMode)
                    .ToList();
            }

            foreach (var resultOrderItemPair in resultOrderItems)
            {
                var splitInfo = resultOrderItemPair.Key;
                var items = resultOrderItemPair.Value;

                // Свободные модификаторы распределяются по типам подразделений приготовления
                items.AddRange(GetFreeModifiersByCookingPlaceTypes(groupCashRegisterToCookingPlaceTypes[splitInfo], noModifiersOrderItemsForPurchase));

                // блюда с весовым подтверждением добавляются к непустому распределению той же кассы
                if (items.Count > 0 && weightConfirmationOrderItems.TryGetValue(resultOrderItemPair.Key, out var orderItems))
                {
                    // Removed so that the leftover pass below moves only items no register has
                    // taken yet.
                    weightConfirmationOrderItems.Remove(resultOrderItemPair.Key);
                    items.AddRange(orderItems);
                }
            }

            // оставшиеся блюда с весовым подтверждением
            // отдаются в первое непустое распределение
            if (weightConfirmationOrderItems.Count > 0)
            {
                // Leftover weight-confirmation items go to the first non-empty group in dictionary
                // order, so which register gets them depends on the order of the mapping.
                var firstItemsWithMinimalSupportedItemsCount = resultOrderItems
                    .Values
                    .FirstOrDefault(items => items.Count > 0);

                if (firstItemsWithMinimalSupportedItemsCount != null)
                {
                    firstItemsWithMinimalSupportedItemsCount.AddRange(
                        weightConfirmationOrderItems
                            .SelectMany(x => x.Value));
                }
                else
                {
                    // When every group is empty, the first group takes the leftovers so they still
                    // print; with no groups at all they are lost.
                    var listAndArraysOfItems = resultOrderItems.Values.FirstOrDefault();
                    if (listAndArraysOfItems != null)
                    {
                        listAndArraysOfItems.AddRange(weightConfirmationOrderItems.SelectMany(x => x.Value));
                    }
                }
            }

            // New keys are collected first and added after the loop, because adding to
            // resultOrderItems while iterating its Keys would throw.
            var resultsToBeUpdated = new List<Pair<OrderSplitInfo, IList<IRootOrderItemBuilder>>>();

            // Для касс, поддерживающих чеки покупки, блюда для покупки выделяются в отдельное распределение
            foreach (var splitInfo in resultOrderItems.Keys)
            {
                if (splitInfo.CashRegister.IsBuyChequeSupported())
                {
                    var items = resultOrderItems[splitInfo];
                    if (items.All(i => i.IsForPurchase()))
                    {
                        // An all-purchase group is flagged on its existing key instead of being
                        // split, so no empty cooking group is left behind.
                        splitInfo.IsForPurchase = true;
                        continue;
                    }

                    if (items.Any(i => i.IsForPurchase()))
                    {
                        if (items.Any(i => !i.IsForPurchase()))
                        {
                            // A mixed group is split: purchase items move to a new key for the
                            // same register and taxation system with the purchase flag set, and
                            // the rest stay under the original key.
                            resultsToBeUpdated.Add(new Pair<OrderSplitInfo, IList<IRootOrderItemBuilder>>(
                                new OrderSplitInfo(splitInfo.CashRegister, splitInfo.TaxationSystem, true),
                                items.Where(i => i.IsForPurchase()).ToList()));

                            items.RemoveAll(i => i.IsForPurchase());
                        }
                    }
                }
            }

            foreach (var result in resultsToBeUpdated)
            {
                resultOrderItems[result.First] = result.Second;
            }

            // Groups still empty after every pass are dropped, so callers never get a register
            // with nothing to print.
            return resultOrderItems
                .Where(kvp => kvp.Value.Any())
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        private static Dictionary<IRootOrderItemBuilder, ICookingPlaceType> GetComboCookingPlaceOverrides(
            IBaseOrderBuilder orderBuilder,
            Dictionary<OrderSplitInfo, HashSet<ICookingPlaceType>> cashRegisterToCookingPlaceTypes)
        {
            var comboItemsToPlaceTypeOverrides = new Dictionary<IRootOrderItemBuilder, ICookingPlaceType>();

            // Для комбо с выбором категорий определяем на какой кассе оформляется чек на комбо и добавляем в мап соиветствия
            foreach (var combo in orderBuilder.Combos)
            {
                // Items whose id no longer appears in the order are skipped; SingleOrDefault
                // throws if two order items share an id.
                var comboItems = combo.OrderRootItemsByGroups.Values
                    .Select(ci => orderBuilder.Items.SingleOrDefault(oi => oi.Id == ci))
                    .Where(x => x != null)
                    .ToArray();

                // Кассы, которые оформляют чеки на содержимое комбо, с блюдами комбо для каждой из них
                var comboBelongedCrs = cashRegisterToCookingPlaceTypes
                    .Where(cr => comboItems.Any(ci => cr.Value.Contains(ci.CookingPlaceType)))
                    .ToDictionary(cr => cr.Key, cr => comboItems.Where(ci => cr.Value.Contains(ci.CookingPlaceType)).ToList());

                // With only one register, the combo already prints in one place, so no override is
                // needed.
                if (comboBelongedCrs.Count > 1) // Решение проблемы дублирования блюд внутри комбо при распределении
                {
                    // Касса на которой будет пробит чек на комбо - касса, назначенная текущей, иначе - первая по списку
                    var defaultCashRegister =
                        comboBelongedCrs.Keys.FirstOrDefault(cr => cr.CashRegister == ServiceBase.Services.LocalDevices.DefaultCashRegister) ??
                        comboBelongedCrs.Keys.First();
                    

                    foreach (var crWithComboItems in comboBelongedCrs
                        .Where(cr => cr.Key != defaultCashRegister)
                        .SelectMany(i => i.Value))
                    {
                        // Items on other registers are moved to the first cooking place type of
                        // the chosen register, which is enough to route them there. Add throws if
                        // the same item belongs to two combos or to two other registers.
                        comboItemsToPlaceTypeOverrides.Add(crWithComboItems,
                            cashRegisterToCookingPlaceTypes[defaultCashRegister].FirstOrDefault());
                    }
                }
            }

            return comboItemsToPlaceTypeOverrides;
        }
    }
}
