/*
 * Keeps kitchen order builders in step with their base orders and moves kitchen items through
 * cooking statuses. CreateOrder starts a kitchen order; Update copies the header fields, then
 * UpdateItems removes kitchen items whose base item is gone, updates the rest and creates items
 * for new base items, with modifiers and zero-amount modifiers reconciled the same way under each
 * item. When a base item's amount shrinks because it was cut, the per-status split kept in
 * EarlyProcessingAmounts is divided between the original and its copies. SetProcessingStatus first
 * rebalances that split, then walks the status up or down one step at a time, stamping or clearing
 * stage times, and dependent modifiers follow. Builders are changed in place, and most changes
 * raise Revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Configs.Cooking;
using Brarovo.CashServer.Data.Deliveries;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal static partial class KitchenOrderBuilderExtensions
    {
        /// <summary>
        /// Shared logger for these static helpers; only the status-change debug line in
        /// SetProcessingStatus writes to it.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (KitchenOrderBuilderExtensions));

        /// <summary>
        /// A new kitchen order starts with a fresh id. It is marked as delivery only when the base
        /// order is an IDeliveryOrder.
        /// </summary>
        public static KitchenOrderBuilder CreateOrder(this IBaseOrder baseOrder, Guid? groupKitchenId = null)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            // For a non-delivery order this is null, so the null-conditional reads below give a
            // null comment and a null delivery time.
            var deliveryOrder = baseOrder as IDeliveryOrder;

            // Only identity, numbers and delivery data are set here; table, waiter, guests,
            // priorities and items are left for the kitchen-order Update.
            return new KitchenOrderBuilder(Guid.NewGuid(), false, deliveryOrder != null, Guid.Empty, Guid.Empty, 0)
            {
                // order
                BaseOrderId = baseOrder.Id,
                Number = baseOrder.Number,
                ExternalNumber = baseOrder.ExternalNumber,
                DeliveryComment = CoerseDeliveryComment(deliveryOrder?.Delivery.Comment),
                GroupKitchenOrderId = groupKitchenId,
                DeliveryTime = deliveryOrder?.Delivery.DeliverTime
            };
        }

        /// <summary>
        /// Builds the kitchen item for a new plain product. Update runs with changeStatus false, so
        /// a serve or unserve by the user is not replayed on creation. Processing data is applied
        /// last, and SetProcessingData only raises the status. If the early amounts passed in
        /// already set it to Processing2 and the data says Processing1, the item stays at
        /// Processing2.
        /// </summary>
        [NotNull]
        private static KitchenOrderCookingItemBuilder CreateProduct(
            KitchenService kitchenService,
            IConfigService configService,
            [NotNull] IProductOrderItem baseOrderItem,
            [NotNull] IBaseOrderGuest guest,
            int itemOrderRank,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewProductProcessingData,
            DateTime now,
            [CanBeNull] IOrderCombo combo,
            [CanBeNull] IDictionary<ProductProcessingStatus, decimal> earlyProcessingAmountsForCurrentItem = null)
        {
            // The kitchen item gets its own new id and keeps the base item's id, which UpdateItems
            // later uses to match the two.
            var cooking = new KitchenOrderProductItemBuilder(Guid.NewGuid(), baseOrderItem.Id, baseOrderItem.CookingPlace,
                baseOrderItem.CookingPlaceType, baseOrderItem.Dish, baseOrderItem.CanChangeCookedDishAmount);
            // The same callback is passed on so that the item's modifiers can fetch their own
            // processing data.
            cooking.Update(kitchenService, configService, baseOrderItem, baseOrderItem.ItemSaleEventId,
                baseOrderItem.ItemCookingEventId,
                baseOrderItem.Amount, guest, itemOrderRank, getNewProductProcessingData, false, now
                , combo, earlyProcessingAmountsForCurrentItem);
            // The callback receives both the item's id and the id it was copied from, so a cut
            // copy can be given data based on its source item.
            cooking.SetProcessingData(getNewProductProcessingData(baseOrderItem.Id, baseOrderItem.CopiedFromItemId));
            return cooking;
        }

        /// <summary>
        /// Same steps as CreateProduct for a compound item. The sale and cooking events come from
        /// the primary component, and the amount comes from the order item's own GetAmount.
        /// </summary>
        [NotNull]
        private static KitchenOrderCompoundItemBuilder CreateCompoundProduct(
            KitchenService kitchenService,
            IConfigService configService,
            [NotNull] ICompoundOrderItem compoundOrderItem,
            [NotNull] IBaseOrderGuest guest,
            int itemOrderRank,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewProductProcessingData,
            DateTime now,
            [CanBeNull] IOrderCombo combo,
            [CanBeNull] IDictionary<ProductProcessingStatus, decimal> earlyProcessingAmountsForCurrentItem = null)
        {
            // Takes the modifier schema in place of a single dish; components and modifiers are
            // filled by the Update call below.
            var cooking = new KitchenOrderCompoundItemBuilder(Guid.NewGuid(), compoundOrderItem.Id,
                compoundOrderItem.CookingPlace, compoundOrderItem.CookingPlaceType, compoundOrderItem.ModifierSchema);
            // changeStatus is false here for the same reason as in CreateProduct.
            cooking.Update(kitchenService, configService, compoundOrderItem, compoundOrderItem.PrimaryComponent.ItemSaleEventId,
                compoundOrderItem.PrimaryComponent.ItemCookingEventId,
                compoundOrderItem.GetAmount(), guest, itemOrderRank, getNewProductProcessingData, false, now
                , combo, earlyProcessingAmountsForCurrentItem);
            // Runs after Update so that the fetched status and stage times override what Update
            // set, apart from the never-lower rule in SetProcessingData.
            cooking.SetProcessingData(getNewProductProcessingData(compoundOrderItem.Id, compoundOrderItem.CopiedFromItemId));
            return cooking;
        }

        /// <summary>
        /// Creates one modifier kitchen item. It is marked separate when it does not cook with the
        /// main dish, and only non-separate modifiers follow the parent's status changes through
        /// ForEachDependentModifier.
        /// </summary>
        [NotNull]
        private static KitchenOrderModifierItemBuilder CreateModifier(
            [NotNull] IChoiceBindingEntry choiceBindingEntry,
            decimal parentAmount,
            int parentCourse,
            [NotNull] Either<IRootOrderItem, ICompoundItemComponent> parentChoiceBindingEntry,
            [NotNull] CompoundOrderRank orderRank,
            DateTime now,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewModifierProcessingData)
        {
            // The fifth argument is the separate flag. orderRank fixes the modifier's place among
            // its siblings.
            var modifier = new KitchenOrderModifierItemBuilder(Guid.NewGuid(), choiceBindingEntry.Id,
                choiceBindingEntry.GetCookingPlace(), choiceBindingEntry.GetCookingPlaceType(),
                !choiceBindingEntry.GetCookWithMainDish(), orderRank, choiceBindingEntry.Dish)
            {
                ItemCookingEventIdSecondary = Guid.NewGuid()
            };
            // Update reads ItemCookingEventIdSecondary and keeps it when the entry has none, so
            // the fresh id has to be set before this call.
            modifier.Update(choiceBindingEntry, parentAmount, parentCourse, parentChoiceBindingEntry, now);
            // Processing data is fetched by the entry's own id and its copied-from id, the same
            // way as for dishes.
            modifier.SetProcessingData(getNewModifierProcessingData(choiceBindingEntry.Id, choiceBindingEntry.CopiedFromItemId));
            return modifier;
        }

        /// <summary>
        /// Rebinds the kitchen order to the copy that replaces a storned order. Only a copy with
        /// SourceOrderInfo is accepted.
        /// </summary>
        public static void SwitchToStornedOrder([NotNull] this KitchenOrderBuilder kitchenOrder, [NotNull] IBaseOrderEntity baseOrder)
        {
            if (kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (baseOrder.SourceOrderInfo == null)
                throw new ArgumentException($"Order {baseOrder.ToLogString()} must be copy of storned.", nameof(baseOrder));
            // Only the id and the number move to the copy. Items and the other header fields stay
            // as they are until the next Update.
            kitchenOrder.BaseOrderId = baseOrder.Id;
            kitchenOrder.Number = baseOrder.Number;
        }

        /// <summary>
        /// Copies the header from the base order, then reconciles the items. Only entries that are
        /// ICookingOrderItem and pass isKitchenProduct are considered. A base item id in
        /// ignoreStatusChangeItemIds still gets its amount and data updated, but a serve or unserve
        /// by the user is not applied to it.
        /// </summary>
        public static void Update([NotNull] this KitchenOrderBuilder kitchenOrder,
            KitchenService kitchenService,
            IConfigService configService,
            [NotNull] IBaseOrderEntity baseOrder,
            [NotNull] Func<ICookingOrderItem, bool> isKitchenProduct,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewItemProcessingData,
            [NotNull] HashSet<Guid> ignoreStatusChangeItemIds, DateTime now)
        {
            // All the reference arguments are checked before the builder is touched, so a bad call
            // leaves the kitchen order unchanged.
            if (kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (isKitchenProduct == null) throw new ArgumentNullException(nameof(isKitchenProduct));
            if (getNewItemProcessingData == null) throw new ArgumentNullException(nameof(getNewItemProcessingData));
            if (ignoreStatusChangeItemIds == null) throw new ArgumentNullException(nameof(ignoreStatusChangeItemIds));

            // kitchenOrder
            kitchenOrder.DeliveryComment = CoerseDeliveryComment((baseOrder as IDeliveryOrder)?.Delivery.Comment);
            // Cleared again when the order is not a delivery order.
            kitchenOrder.DeliveryTime = (baseOrder as IDeliveryOrder)?.Delivery.DeliverTime;
            kitchenOrder.ExternalNumber = baseOrder.ExternalNumber;
            kitchenOrder.OrderType = baseOrder.OrderType;
            kitchenOrder.OriginName = baseOrder.OriginName;
            // Only the first table of the order is kept on the kitchen order.
            kitchenOrder.Table = baseOrder.Tables.First;
            kitchenOrder.Waiter = baseOrder.Waiter;
            kitchenOrder.TabName = baseOrder.TabName;

            kitchenOrder.OrderOpenTime = baseOrder.OpenTime;
            kitchenOrder.InitialGuestsCount = baseOrder.InitialGuestsAmount;
            // InitialGuestsCount holds the count the order was opened with; ActualGuestsCount
            // holds the current number of guests.
            kitchenOrder.ActualGuestsCount = baseOrder.Guests.Count;

            // priorities
            kitchenOrder.IsTopCookingPriority = baseOrder.IsTopCookingPriority;
            // Copied on every Update, so a priority change on the base order reaches the kitchen
            // on the next pass.
            kitchenOrder.CookingPriority = baseOrder.CookingPriority;

            // items
            UpdateItems(kitchenService, configService, kitchenOrder,
                baseOrder.Items.OfType<ICookingOrderItem>().Where(isKitchenProduct),
                baseOrder.Guests, getNewItemProcessingData, ignoreStatusChangeItemIds, now, baseOrder.Combos);
        }

        /// <summary>
        /// A blank comment is stored as null.
        /// </summary>
        private static string CoerseDeliveryComment(string comment)
        {
            // Example: "  " and "" both become null, while " soup " is stored unchanged,
            // surrounding spaces included.
            return string.IsNullOrWhiteSpace(comment) ? null : comment;
        }

        /// <summary>
        /// Обновить блюда в кухонном заказе на основании блюд из основного заказа.
        /// </summary>
        /// <param name="kitchenOrder">Целевой кухонный заказ, в который нужно внести изменения.</param>
        /// <param name="cookingOrderItems">Список из блюд основного заказа (может быть пустым).</param>
        /// <param name="guests">Список гостей основного заказа (может быть пустым).</param>
        /// <param name="getNewItemProcessingData">Передать сюда метод из KitchenManager</param>
        private static void UpdateItems(KitchenService kitchenService, IConfigService configService,
            [NotNull] KitchenOrderBuilder kitchenOrder,
            [NotNull, ItemNotNull] IEnumerable<ICookingOrderItem> cookingOrderItems,
            [NotNull, ItemNotNull] IEnumerable<IBaseOrderGuest> guests,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewItemProcessingData,
            [NotNull] HashSet<Guid> ignoreStatusChangeItemIds, DateTime now,
            [NotNull, ItemNotNull] IReadOnlyList<IOrderCombo> baseOrderCombos)
        {
            // Every item's GuestId must be in guests, and guest ids must be unique, or the lookups
            // throw.
            var guestsById = guests.ToDictionary(guest => guest.Id);
            // Index is the dish's rank across the whole order, guest order first and then item
            // order.
            var idToItemWithRank = cookingOrderItems
                .OrderBy(item => guestsById[item.GuestId].OrderRank)
                .ThenBy(item => item.OrderRank)
                .Select((item, index) => new {Item = item, Index = index})
                .ToDictionary(pair => pair.Item.Id);

            // Kitchen items whose base item is gone from the order are removed first, so the
            // lookup below always succeeds.
            kitchenOrder.Items.Remove(kitchenOrder.Items.Where(item => !idToItemWithRank.ContainsKey(item.BaseOrderItemId)).ToList());

            // Each root item may belong to at most one combo group, because duplicate ids throw.
            var itemIdToCombo = baseOrderCombos
                .SelectMany(x => x.OrderRootItemsByGroups
                    .Select(y => (
                        combo: x,
                        id: y.Value)))
                .ToDictionary(x=>x.id, x=>x);
            // Pairs of a cut original's base item id and the per-status amounts it leaves for its
            // copies. The first loop fills this list and the creation loop below uses it up.
            var updatedCopiedProcessingStatus = new List<Pair<Guid, IDictionary<ProductProcessingStatus, decimal>>>();
            // After the removal above, every remaining kitchen item has its base item in
            // idToItemWithRank.
            foreach (var cookingItem in kitchenOrder.Items)
            {
                // The lookup cannot miss, because unmatched items were removed before this loop.
                var itemWithRank = idToItemWithRank[cookingItem.BaseOrderItemId];
                var sourceItem = itemWithRank.Item;

                // Runs before Update, because it reads and rewrites EarlyProcessingAmounts while
                // the old amount is still on the item.
                var earlyProcessingAmountsForOtherCutItems = GetEarlyProcessingAmountsForOtherCutItems(cookingItem, sourceItem);
                // Null means the item was not cut or left nothing over for copies.
                if (earlyProcessingAmountsForOtherCutItems != null)
                {
                    // Keyed by the original's base id, which a copy carries as CopiedFromItemId.
                    updatedCopiedProcessingStatus.Add(new Pair<Guid, IDictionary<ProductProcessingStatus, decimal>>(cookingItem.BaseOrderItemId, earlyProcessingAmountsForOtherCutItems));
                }
                
                // Existing items get no early amounts passed in; their split was already adjusted
                // by GetEarlyProcessingAmountsForOtherCutItems.
                if (sourceItem is IProductOrderItem productItem)
                {
                    // changeStatus is false only for ids in ignoreStatusChangeItemIds. The combo
                    // is null when the item belongs to no combo group.
                    cookingItem.Update(kitchenService, configService, sourceItem, productItem.ItemSaleEventId,
                        productItem.ItemCookingEventId,
                        productItem.Amount, guestsById[sourceItem.GuestId],
                        itemWithRank.Index, getNewItemProcessingData,
                        !ignoreStatusChangeItemIds.Contains(cookingItem.BaseOrderItemId), now,
                        itemIdToCombo.GetOrDefault(productItem.Id)?.combo);
                }
                // A cooking item is either a product or a compound, so at most one of the two
                // branches runs.
                if (sourceItem is ICompoundOrderItem compoundItem)
                {
                    // Compound events come from the primary component, as they do when the item is
                    // created.
                    cookingItem.Update(kitchenService, configService, sourceItem, compoundItem.PrimaryComponent.ItemSaleEventId,
                        compoundItem.PrimaryComponent.ItemCookingEventId,
                        compoundItem.GetAmount(), guestsById[sourceItem.GuestId],
                        itemWithRank.Index, getNewItemProcessingData,
                        !ignoreStatusChangeItemIds.Contains(cookingItem.BaseOrderItemId), now,
                        itemIdToCombo.GetOrDefault(compoundItem.Id)?.combo);
                }
            }

            // Base items with no kitchen item yet, including fresh cut copies, get created here.
            foreach (var kvp in idToItemWithRank.Where(kvp => kitchenOrder.Items.All(x => x.BaseOrderItemId != kvp.Key)))
            {
                // Each new base item whose source was cut in this pass receives its share of that
                // source's leftovers.
                var copiedFromItemIdCurrentKvp = kvp.Value.Item.CopiedFromItemId;
                // Stays null for an item that is not a copy of a cut item, and then its status
                // comes only from the processing data fetched in Create*.
                Dictionary<ProductProcessingStatus, decimal> updatedReminder = null;
                // A cut copy takes its share of the leftover per-status amounts of the item it was
                // copied from. Any rest stays available for the next copy.
                if (updatedCopiedProcessingStatus.Any(p => p.First == copiedFromItemIdCurrentKvp))
                {
                    // Example: leftovers {Processing1:2, Processing3:4} and a copy of amount 3
                    // give {Processing1:2, Processing3:1} to this copy and keep {Processing3:3}
                    // for the next one.
                    updatedReminder = SetEarlyProcessingAmountsForCutItem(updatedCopiedProcessingStatus.Single(p => p.First == copiedFromItemIdCurrentKvp).Second, kvp.Value.Item.GetAmount(), out var tempEarlyProcessingAmounts);
                    // The old pair is dropped first, so a single pair per source remains for the
                    // Single calls on the next copy.
                    updatedCopiedProcessingStatus.Remove(updatedCopiedProcessingStatus.Single(y => y.First == copiedFromItemIdCurrentKvp));
                    // When the leftovers are used up, no pair is added back, and a later copy of
                    // the same source gets no early amounts.
                    if (!tempEarlyProcessingAmounts.IsEmpty())
                    {
                        // The rest keeps the source id, so a second copy of the same original
                        // takes from it next.
                        updatedCopiedProcessingStatus.Add(new Pair<Guid, IDictionary<ProductProcessingStatus, decimal>>(copiedFromItemIdCurrentKvp, tempEarlyProcessingAmounts));
                    }
                }

                // The early amounts are handed to the new item, and Update turns the lowest status
                // among them into the item's own status.
                if (kvp.Value.Item is IProductOrderItem product)
                {
                    // The index from idToItemWithRank becomes the new item's rank, the same rank
                    // existing items get.
                    kitchenOrder.Items.Add(CreateProduct(kitchenService, configService, product,
                        guestsById[kvp.Value.Item.GuestId], kvp.Value.Index, getNewItemProcessingData, now,
                        itemIdToCombo.GetOrDefault(product.Id)?.combo, updatedReminder)
                    );
                }
                
                // Compound copies take part in the same split as product copies.
                if (kvp.Value.Item is ICompoundOrderItem compoundItem)
                {
                    // Added after the product check; an item is never both, so at most one builder
                    // is added per base item.
                    kitchenOrder.Items.Add(CreateCompoundProduct(kitchenService, configService, compoundItem,
                        guestsById[kvp.Value.Item.GuestId], kvp.Value.Index, getNewItemProcessingData, now,
                        itemIdToCombo.GetOrDefault(compoundItem.Id)?.combo, updatedReminder)
                    );
                }
            }
        }

        /// <summary>
        /// Splits a dish whose base amount shrank (a cut) into the share it keeps and the rest.
        /// Returns the remaining per-status amounts for the new cut item, or null when there is no
        /// cut or nothing is left over.
        /// </summary>
        private static IDictionary<ProductProcessingStatus, decimal> GetEarlyProcessingAmountsForOtherCutItems(KitchenOrderCookingItemBuilder item, ICookingOrderItem sourceItem)
        {

            //Если нет разрезаний, то и смысла принимать во внимания EarlyProcessingAmounts нет ( в идеале их вообще бы быть не должно без разрезаний)
            if (item.EarlyProcessingAmounts == null)
            {
                // No split means there is nothing to hand to a copy.
                return null;
            }

            // Раз это не блюдо которое разрезалось, то смысла снова принимать во внимания EarlyProcessingAmounts
            if (sourceItem.GetAmount() == item.GetAmount())
            {
                // An unchanged amount means the item was not cut in this pass.
                return null;
            }

            //Сколько будет у того блюда, который был разрезан
            var updatedReminder = item.GetAmount() - sourceItem.GetAmount();
            
            //Другие случаи (Вдруг понадобится)
            var tempEarlyProcessingAmounts = new Dictionary<ProductProcessingStatus, decimal>((IDictionary<ProductProcessingStatus, decimal>)item.EarlyProcessingAmounts);
            //Случаи для исходного item (когда EarlyProcessingAmounts сумма больше) Одно верно преобразованное EarlyProcessingAmounts - другое остальное 
            if (item.EarlyProcessingAmounts.Values.Sum() > updatedReminder)
            {
                // Part of the early total that stays on the original. Example: item amount 10 with
                // {Processing1:2, Processing3:4}, source now 5, so 5 goes to the copy and 6-5=1
                // stays; the loop keeps Processing1:1 on the item and returns {Processing1:1,
                // Processing3:4} for the copy. If the amount grew instead, say 3 to 5 with
                // {Processing1:2}, the difference is -2, every entry stays on the item and null is
                // returned.
                var amountOfCooking = item.EarlyProcessingAmounts.Values.Sum() - updatedReminder;
                // Entries are taken in enumeration order, and the first ones stay on the original.
                var itemEarlyProcessingAmounts = new Dictionary<ProductProcessingStatus, decimal>();
                // The dictionary is read through the item while item.EarlyProcessingAmounts is
                // reassigned only after the loop.
                foreach (var earlyProcessingAmount in item.EarlyProcessingAmounts)
                {
                    //Если статус подходит - просто пишем и вычитаем кол-во
                    if (earlyProcessingAmount.Value <= amountOfCooking)
                    {
                        // A whole entry stays on the original, so it is taken out of what the copy
                        // receives.
                        itemEarlyProcessingAmounts.Add(earlyProcessingAmount.Key, earlyProcessingAmount.Value);
                        amountOfCooking -= earlyProcessingAmount.Value;
                        // Entries kept whole are removed from the copy's set, so the copy's set
                        // starts at the entry being split.
                        tempEarlyProcessingAmounts.Remove(earlyProcessingAmount.Key);
                    }
                    else // Если кол-во не сходится
                    {
                        //Добавлям оставшееся
                        itemEarlyProcessingAmounts.Add(earlyProcessingAmount.Key, amountOfCooking);

                        //Вычитаем добавленную часть из того что нужно добавить в другое item
                        //И добавляем в начало этот статус
                        tempEarlyProcessingAmounts = AddToDictionaryBeginning(
                            new Pair<ProductProcessingStatus, decimal>(earlyProcessingAmount.Key, tempEarlyProcessingAmounts.First().Value - amountOfCooking),
                            tempEarlyProcessingAmounts.Where(i => i.Key != earlyProcessingAmount.Key).ToDictionary(i => i.Key, i => i.Value)
                        );
                        // The split entry closes the share for the original.
                        amountOfCooking = 0;
                    }

                    // Stops once the original's share is covered; any later entries stay only in
                    // the copy's set.
                    if (amountOfCooking == 0)
                    {
                        // The entries not reached stay only in tempEarlyProcessingAmounts.
                        break;
                    }
                }

                // The original keeps only its share, and the rest is returned for the copy.
                item.EarlyProcessingAmounts = itemEarlyProcessingAmounts;
            }
            else if (item.EarlyProcessingAmounts.Values.Sum() < updatedReminder)//Случаи для исходного item (когда сумма EarlyProcessingAmounts меньше, а также когда вообще не было EarlyProcessingAmounts) Одно верно преобразованное EarlyProcessingAmounts 
            {
                // The copy takes all early entries and, in front, the missing part at the item's
                // own status. Example: item amount 5 at its own status with {Processing3:1},
                // source now 2, so 3 goes out and the result is {own status:2, Processing3:1}.
                // AddToDictionaryBeginning throws on a duplicate key, and
                // SetEarlyProcessingAmounts and UpdateEarlyProcessingAmount both drop the item's
                // own status from its early keys.
                tempEarlyProcessingAmounts = AddToDictionaryBeginning(
                    new Pair<ProductProcessingStatus, decimal>(item.ProcessingStatus, updatedReminder - item.EarlyProcessingAmounts.Values.Sum()),
                    tempEarlyProcessingAmounts);
                // Every early unit went to the copy, so the original is left entirely at its own
                // status.
                item.EarlyProcessingAmounts = null;
            }
            else if (item.EarlyProcessingAmounts.Values.Sum() == updatedReminder)//Сумма EarlyProcessingAmounts совпадает с кол-вом которое должно было остаться
            {
                // Example: item amount 5 with {Processing2:2}, source now 3, so 2 goes out. The
                // copy gets {Processing2:2} and the original keeps all 3 at its own status.
                item.EarlyProcessingAmounts = null;
            }


            // An empty result becomes null, so UpdateItems records nothing for this item.
            return tempEarlyProcessingAmounts.IsEmpty() ? null : tempEarlyProcessingAmounts;
        }
        /// <summary>
        /// Takes 'amount' from the front of the per-status amounts for a new cut item. Returns what
        /// it takes, and gives back the rest through the out parameter. Example: {P1:2,P3:4} with
        /// amount 3 gives result {P1:2,P3:1} and rest {P3:3}.
        /// </summary>
        private static Dictionary<ProductProcessingStatus, decimal> SetEarlyProcessingAmountsForCutItem(IDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts, decimal amount, out Dictionary<ProductProcessingStatus, decimal> tempEarlyProcessingAmounts)
        {
            // Amounts that move to the new cut item.
            var resultEarlyProcessingAmounts = new Dictionary<ProductProcessingStatus, decimal>();
            // Starts as a full copy, and whatever is not taken remains for later copies.
            tempEarlyProcessingAmounts = new Dictionary<ProductProcessingStatus, decimal>(earlyProcessingAmounts);
            foreach (var earlyProcessingAmount in earlyProcessingAmounts)
            {
                // A whole status fits into what the copy still needs, so it moves over entirely.
                if (earlyProcessingAmount.Value <= amount)
                {
                    resultEarlyProcessingAmounts.Add(earlyProcessingAmount.Key, earlyProcessingAmount.Value);
                    tempEarlyProcessingAmounts.Remove(earlyProcessingAmount.Key);
                    amount -= earlyProcessingAmount.Value;
                }
                else
                {
                    // Only the part still needed moves, so the copy is complete after this entry.
                    resultEarlyProcessingAmounts.Add(earlyProcessingAmount.Key, amount);

                    // Removed before the insert, because AddToDictionaryBeginning throws when the
                    // key is already there.
                    tempEarlyProcessingAmounts.Remove(earlyProcessingAmount.Key);
                    // A partly used status goes back to the front of the rest, so the next cut
                    // item takes it first. Zero entries are dropped.
                    tempEarlyProcessingAmounts = AddToDictionaryBeginning(
                        new Pair<ProductProcessingStatus, decimal>(earlyProcessingAmount.Key, earlyProcessingAmount.Value - amount),
                        tempEarlyProcessingAmounts.Where(i => i.Value>decimal.Zero).ToDictionary(i => i.Key, i => i.Value)
                    );
                    // The copy's amount is covered, and the check below ends the loop.
                    amount = 0;
                }

                // Stops once the copy is covered. If the amount is larger than all leftovers
                // together, every entry moves and the rest comes back empty.
                if (amount <= decimal.Zero)
                {
                    break;
                }
            }

            // The result may sum to less than the copy's amount when leftovers run short.
            return resultEarlyProcessingAmounts;
        }


        /// <summary>
        /// Rebuilds the same dictionary instance with the element inserted first. Callers depend on
        /// enumeration order to hand out amounts. Throws if the key is already present in the
        /// dictionary.
        /// </summary>
        private static Dictionary<ProductProcessingStatus, decimal> AddToDictionaryBeginning(
            Pair<ProductProcessingStatus, decimal> elementToAdd,
            Dictionary<ProductProcessingStatus, decimal> dictionary)
        {
            // The copy is taken first, because the same instance is cleared and refilled and its
            // old entries are needed afterwards.
            var copiedDictionary = new Dictionary<ProductProcessingStatus, decimal>(dictionary);
            // Emptying the instance puts the new element ahead of the old entries when they are
            // added back.
            dictionary.Clear();
            // Throws if the key is already in the copied entries, since AddRange adds them back
            // after it.
            dictionary.Add(elementToAdd.First, elementToAdd.Second);
            dictionary.AddRange(copiedDictionary);
            // The returned object is the argument itself, so a caller passing its working
            // dictionary sees it reordered.
            return dictionary;
        }
        /// <summary>
        /// Изменить статус готовки для блюда
        /// </summary>
        /// <param name="item">Блюро</param>
        /// <param name="amount">Кол-во блюда</param>
        /// <param name="currentStatus">На каком статусе блюдо</param>
        /// <param name="newStatus">Какой будет статус у блюда</param>
        /// <param name="newStatusTimestamp">Время изменения статуса</param>
        /// <returns>Возвращается статус блюда на котором он оказался</returns>
        public static ProductProcessingStatus SetProcessingStatus(this KitchenOrderItemBuilder item, decimal amount, ProductProcessingStatus currentStatus, ProductProcessingStatus newStatus, DateTime? newStatusTimestamp)
        {
            // The item is needed for every step that follows.
            if (item == null) throw new ArgumentNullException(nameof(item));
            // Idle carries no timestamp, and every other status needs one because SetGreaterStatus
            // stamps it.
            if (newStatus == ProductProcessingStatus.Idle && newStatusTimestamp.HasValue)
                throw new ArgumentException("newStatusTimestamp must be null", nameof(newStatusTimestamp));
            // A missing timestamp for a non-Idle target would fail later in SetGreaterStatus; this
            // check stops it first.
            if (newStatus != ProductProcessingStatus.Idle && !newStatusTimestamp.HasValue)
                throw new ArgumentException("newStatusTimestamp cannot be null", nameof(newStatusTimestamp));

            // For a partial amount the target can change. Example: 2 of 5 units moving from
            // Processing1 to Processing3 leave the item at Processing1 with {Processing3:2}.
            newStatus = item.SetEarlyProcessingAmounts(amount, currentStatus, newStatus, newStatusTimestamp);

            // Steps one status at a time, so every intermediate begin time is stamped or cleared.
            if (newStatus > item.ProcessingStatus)
            {
                // Example: Processing1 to Processing3 stamps both Processing2BeginTime and
                // Processing3BeginTime with the same timestamp.
                item.SetGreaterStatus(newStatus, newStatusTimestamp.Value);
            }
            else if (newStatus < item.ProcessingStatus)
            {
                // Clears the stage times above the target and keeps the target's own time.
                item.SetLowerStatus(newStatus);
            }
            // The log line shows the requested source and target together with the status the item
            // actually reached.
            Log.Debug($"Processing status for {ToLogString(item, true)} in section {item.Kitchen.ToLogString()} changed. Source: {currentStatus}, target: {newStatus}, actual: {item.ProcessingStatus}");
            // Raised even when the status did not move, for example when only the early split
            // changed.
            item.Revision++;

            // The returned status may differ from item.ProcessingStatus because of partial
            // amounts.
            return newStatus; // This is potentially not the same as the item processing status
        }

        /// <summary>
        /// Used in log messages to identify the order by number and both ids.
        /// </summary>
        public static string ToLogString(this KitchenOrderBuilder order)
        {
            return
                $"kitchen order #{order.Number}, id {order.Id}, base order id {order.BaseOrderId}";
        }

        /// <summary>
        /// The parent order is added only when asked for and the item's parent is a kitchen order.
        /// </summary>
        private static string ToLogString(this KitchenOrderItemBuilder item, bool logKitchenOrder = false)
        {
            var result = $"kitchen order item {item.Id} from order item {item.BaseOrderItemId}";
            // For an item whose parent is not a KitchenOrderBuilder, such as a modifier, this is
            // null and the order part is left out.
            var kitchenOrder = item.Parent as KitchenOrderBuilder;
            if (logKitchenOrder && kitchenOrder != null)
            {
                result += $" ({kitchenOrder.ToLogString()})";
            }
            return result;
        }

        /// <summary>
        /// Moves 'amount' units of a cooking item from currentStatus to newStatus and keeps the
        /// per-status split of partial amounts. Returns the status the item as a whole should end
        /// up in. Dependent modifiers always follow that status.
        /// </summary>
        private static ProductProcessingStatus SetEarlyProcessingAmounts(this KitchenOrderItemBuilder item, decimal amount, ProductProcessingStatus currentStatus, ProductProcessingStatus newStatus, DateTime? newStatusTimestamp)
        {
            // Modifiers and other non-cooking items keep no split and take the requested status
            // unchanged.
            if (!(item is KitchenOrderCookingItemBuilder cookingItem))
            {
                return newStatus;
            }

            // The whole amount is moving, so no partial split remains.
            if (cookingItem.GetAmount() == amount)
            {
                // Moving the whole amount clears the split, and the requested status applies to
                // the whole item.
                cookingItem.EarlyProcessingAmounts = null;
            }
            else
            {
                // The working copy is taken and the item's split cleared, so the item ends with
                // either the rebuilt split or none.
                var updatedEarlyProcessingAmounts = cookingItem.EarlyProcessingAmounts?.ToDictionary(x => x.Key, x => x.Value) ?? new Dictionary<ProductProcessingStatus, decimal>();
                cookingItem.EarlyProcessingAmounts = null;
                
                //----------- Если находимся на том же статусе (идем по нормальному пути)
                if (updatedEarlyProcessingAmounts.TryGetValue(currentStatus, out var currentEarlyProcessingAmount))
                {
                    // Units left in the source status after the move.
                    var updatedReminder = currentEarlyProcessingAmount - amount;
                    // More units cannot leave a status than it holds.
                    if (updatedReminder < 0)
                    {
                        // Example: {Processing2:1} with 2 units asked to leave Processing2 throws
                        // here, before anything is written back to the item.
                        throw new ArgumentOutOfRangeException(
                            nameof(amount),
                            amount,
                            $"Cannot cut {amount} to status {newStatus} from total amount {currentEarlyProcessingAmount} in the status {currentStatus} for item {item.Id}");
                    }

                    // An emptied status is dropped, so no zero entries remain.
                    if (updatedReminder == 0)
                    {
                        // A status with no units left is dropped from the split.
                        updatedEarlyProcessingAmounts.Remove(currentStatus);
                    }
                    else
                    {
                        // The source status keeps the units that did not move.
                        updatedEarlyProcessingAmounts[currentStatus] = updatedReminder;
                    }
                }

                //-----------Режем на новом статусе или каком-то другом (которые отличаеются от общего статуса)
                if (updatedEarlyProcessingAmounts.ContainsKey(newStatus))
                {
                    // Units join a status that already has early units.
                    updatedEarlyProcessingAmounts[newStatus] += amount;
                }
                else if (newStatus < cookingItem.ProcessingStatus)
                {
                    //Например:  Вначале имеется 15 позиций в статусе 3 - пришло 11 позиций в 1 статус - режем 
                    // в говоря на удаления получается 15 штук когда удаляется неглавный прожарка или что-то другое...
                    updatedEarlyProcessingAmounts.Add(cookingItem.ProcessingStatus, cookingItem.GetAmount() - updatedEarlyProcessingAmounts.Values.Sum() - amount);
                }
                else if (newStatus > cookingItem.ProcessingStatus)
                {
                    // A partial raise is kept as an early entry; the item's own status stays
                    // lower, as the else branch below keeps it.
                    updatedEarlyProcessingAmounts.Add(newStatus, amount);
                }

                // Non-positive entries, which the lowering case can produce, are dropped so that
                // they do not count in the sums below.
                updatedEarlyProcessingAmounts.RemoveRange(updatedEarlyProcessingAmounts.Where(x => x.Value <= 0).Select(x => x.Key).ToList());

                // Once the explicit entries cover the whole amount, the lowest status becomes the
                // item's own status and is not kept as an early entry.
                if (updatedEarlyProcessingAmounts.Values.Sum() >= cookingItem.GetAmount())
                {
                    // Example: amount 5 with {Processing3:5} after a second move of 3 units makes
                    // Processing3 the item's status and leaves the split empty.
                    newStatus = updatedEarlyProcessingAmounts.Keys.Min();
                    // The lowest status is now the item's own, so it is not kept as an early
                    // entry.
                    updatedEarlyProcessingAmounts.Remove(newStatus);
                   
                }
                else
                {
                    // Otherwise the item is never raised by a partial move, only lowered.
                    newStatus = (newStatus < cookingItem.ProcessingStatus) ? newStatus : cookingItem.ProcessingStatus;
                }

                // An empty split is left as null, which is what the null check in
                // GetEarlyProcessingAmountsForOtherCutItems relies on.
                if (!updatedEarlyProcessingAmounts.IsEmpty())
                {
                    // The working copy becomes the item's new split.
                    cookingItem.EarlyProcessingAmounts = updatedEarlyProcessingAmounts;
                }
            }

            // Modifiers that cook with the dish follow the resulting status in full. NotReady
            // takes a null timestamp, because SetProcessingStatus requires that.
            cookingItem.ForEachDependentModifier(modifier =>
                modifier.SetProcessingStatus(modifier.Amount, modifier.ProcessingStatus, newStatus,
                    newStatus != ProductProcessingStatus.Idle ? newStatusTimestamp : null));
            
            // SetProcessingStatus walks the item to this status, which may differ from the
            // requested one.
            return newStatus;
        }

        public static void SetEstimatedCookingBeginTime([NotNull] this KitchenOrderItemBuilder item, DateTime value, TimeSpan itemCookingTime)
        {
            // The item is needed for the one-time check below.
            if (item == null) throw new ArgumentNullException(nameof(item));
            // Set once only; a second call throws, and dependent modifiers go through the same
            // check.
            if (item.EstimatedCookingBeginTime != null)
                throw new InvalidOperationException("Estimated cooking begin time already has value");
            // Stored as given; it is later the Idle stage time that
            // GetCurrentProcessingStatusBeginTime returns.
            item.EstimatedCookingBeginTime = value;
            // A cooking time already known is kept; the argument only fills a missing one.
            item.CookingTime = item.CookingTime ?? itemCookingTime;
            // The new begin time counts as a change.
            item.Revision++;

            // Only cooking items carry modifiers that follow them.
            var cookingItem = item as KitchenOrderCookingItemBuilder;
            if (cookingItem != null)
            {
                // Each dependent modifier runs the same one-time check, so one that already has a
                // begin time throws after the item's own fields were set.
                cookingItem.ForEachDependentModifier(modifier => modifier.SetEstimatedCookingBeginTime(value, itemCookingTime));
            }
        }

        /// <summary>
        /// Never lowers the status. A missing stage time is copied from the previous stage when the
        /// status already reaches that stage, so the chain of times stays filled.
        /// </summary>
        internal static void SetProcessingData([NotNull] this KitchenOrderItemBuilder item,
            [NotNull] KitchenItemProcessingData processingData)
        {
            // Example: an item at Processing3 given data with Processing1 stays at Processing3.
            if (item.ProcessingStatus < processingData.Status)
                item.ProcessingStatus = processingData.Status;

            // Overwritten even with null, unlike the status.
            item.EstimatedCookingBeginTime = processingData.EstimatedCookingBeginTime;

            // Example: status Processing2, data with no Processing1 or Processing2 time and
            // estimated begin T gives both times T, while Processing3 stays null.
            item.Processing1BeginTime = processingData.Processing1BeginTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Processing1 ? item.EstimatedCookingBeginTime : null);
            // Each stage falls back to the stage before it, so one known time fills every stage
            // the status has reached.
            item.Processing2BeginTime = processingData.Processing2BeginTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Processing2 ? item.Processing1BeginTime : null);
            item.Processing3BeginTime = processingData.Processing3BeginTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Processing3 ? item.Processing2BeginTime : null);
            item.Processing4BeginTime = processingData.Processing4BeginTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Processing4 ? item.Processing3BeginTime : null);
            item.ProcessingCompletedTime = processingData.ProcessingCompletedTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Processed ? item.Processing4BeginTime : null);
            // The serve time is filled only for an item that has reached Served.
            item.ServeTime = processingData.ServeTime ?? (item.ProcessingStatus >= ProductProcessingStatus.Served ? item.ProcessingCompletedTime : null);

            // Applying processing data always counts as a change.
            item.Revision++;

            // Only cooking items have modifiers to pass the data on to.
            var cookingItem = item as KitchenOrderCookingItemBuilder;
            if (cookingItem != null)
            {
                // Dependent modifiers get the same data and apply the same rules themselves.
                cookingItem.ForEachDependentModifier(modifier => modifier.SetProcessingData(processingData));
            }
        }

        /// <summary>
        /// Covers every place a kitchen item keeps modifiers: a product's own list, and for a
        /// compound its common list and each component's list.
        /// </summary>
        private static void ForEachDependentModifier([NotNull] this KitchenOrderCookingItemBuilder cookingItem,
            [NotNull] Action<KitchenOrderModifierItemBuilder> action)
        {
            // A plain product keeps its modifiers in one list.
            var product = cookingItem as KitchenOrderProductItemBuilder;
            if (product != null)
            {
                // Only the non-separate modifiers of the list reach the action.
                product.Modifiers.ForEachDependentModifier(action);
            }

            // A compound item keeps modifiers in several lists, all visited below.
            var compoundProduct = cookingItem as KitchenOrderCompoundItemBuilder;
            if (compoundProduct != null)
            {
                compoundProduct.CommonModifiers.ForEachDependentModifier(action);
                // The primary component is visited without a null check, unlike the secondary one.
                compoundProduct.PrimaryComponent.Modifiers.ForEachDependentModifier(action);
                // The secondary component is optional and is skipped when absent.
                if (compoundProduct.SecondaryComponent != null)
                    compoundProduct.SecondaryComponent.Modifiers.ForEachDependentModifier(action);
            }
        }

        private static void ForEachDependentModifier([NotNull] this IEnumerable<KitchenOrderModifierItemBuilder> modifiers,
            [NotNull] Action<KitchenOrderModifierItemBuilder> action)
        {
            // Separate modifiers, which cook on their own, are left out.
            modifiers.Where(modifier => !modifier.IsSeparate).ForEach(action);
        }

        /// <summary>
        /// Moves up one status per call, stamping that stage's time, until newStatus is reached.
        /// Recursion ends only if newStatus is above the current status.
        /// </summary>
        private static void SetGreaterStatus(this KitchenOrderItemBuilder item, [NotNull] ProductProcessingStatus newStatus,
            DateTime newStatusTimestamp)
        {
            // The item is needed for the recursive step.
            if (item == null) throw new ArgumentNullException(nameof(item));
            // Advances before stamping, so the starting status's own time is not touched.
            item.ProcessingStatus = item.ProcessingStatus.NextStatus();
            // No case for Idle, which has no stage time to set.
            switch (item.ProcessingStatus)
            {
                // The stage reached in this step gets its begin time.
                case ProductProcessingStatus.Processing1:
                    item.Processing1BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing2:
                    item.Processing2BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing3:
                    item.Processing3BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing4:
                    item.Processing4BeginTime = newStatusTimestamp;
                    break;
                // Processed and Served have their own time fields, separate from the begin times.
                case ProductProcessingStatus.Processed:
                    item.ProcessingCompletedTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Served:
                    item.ServeTime = newStatusTimestamp;
                    break;
            }

            // Stops at the target; each recursion stamps the stage it just entered.
            if (item.ProcessingStatus == newStatus)
                return;

            // Recurses for the next stage; the recursion depth is the number of steps.
            item.SetGreaterStatus(newStatus, newStatusTimestamp);
        }

        /// <summary>
        /// Clears the current stage's time, then steps down one status until newStatus is reached.
        /// </summary>
        private static void SetLowerStatus(this KitchenOrderItemBuilder item, [NotNull] ProductProcessingStatus newStatus)
        {
            // The item is needed for the recursive step.
            if (item == null) throw new ArgumentNullException(nameof(item));
            // The current stage's time is cleared before stepping down, so the target's own time
            // survives.
            switch (item.ProcessingStatus)
            {
                // Example: Served to Processed clears ServeTime and keeps ProcessingCompletedTime.
                case ProductProcessingStatus.Served:
                    item.ServeTime = null;
                    break;
                case ProductProcessingStatus.Processed:
                    item.ProcessingCompletedTime = null;
                    break;
                // Processing1's begin time is cleared only when leaving Processing1, for example
                // on the way to Idle.
                case ProductProcessingStatus.Processing1:
                    item.Processing1BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing2:
                    item.Processing2BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing3:
                    item.Processing3BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing4:
                    item.Processing4BeginTime = null;
                    break;
            }

            // Steps down one status and stops once the target is reached.
            item.ProcessingStatus = item.ProcessingStatus.PreviousStatus();
            // Stops at the target, whose own time stays in place.
            if (item.ProcessingStatus == newStatus)
                return;

            // Recurses for the next lower stage.
            item.SetLowerStatus(newStatus);
        }

        public static void SetCookingStarted([NotNull] this KitchenOrderCookingItemBuilder product)
        {
            // The product is needed for the check below.
            if (product == null) throw new ArgumentNullException(nameof(product));
            // Cooking can be started once; a second start throws.
            if (product.IsCookingStarted)
                throw new InvalidOperationException("Cooking already started");
            // Marks the product as started and bumps Revision.
            product.IsCookingStarted = true;
            // The start counts as a change.
            product.Revision++;
        }

        public static void SetCookingCompleteTimeByCourse([NotNull] this KitchenOrderCookingItemBuilder product, DateTime value)
        {
            // The product is needed for the check below.
            if (product == null) throw new ArgumentNullException(nameof(product));
            // Set once only; a second value throws.
            if (product.CookingCompleteTimeByCourse != null)
                throw new InvalidOperationException("Cooking complete time by course already has value");
            // Stored once and then kept.
            product.CookingCompleteTimeByCourse = value;
            // The new time counts as a change.
            product.Revision++;
        }

        // Это время соответствует статусу в котором блюдо
        // Т.е. если статус готовки - это время начала готовки
        // Если статус на зале - это время, когда блюдо переведено на зал
        // И т.д.
        [CanBeNull]
        public static DateTime? GetCurrentProcessingStatusBeginTime([NotNull] this KitchenOrderItemBuilder item)
        {
            // The item is needed to read its status.
            if (item == null) throw new ArgumentNullException(nameof(item));
            switch (item.ProcessingStatus)
            {
                // At Idle nothing has started, so the estimated begin time stands in.
                case ProductProcessingStatus.Idle:
                    return item.EstimatedCookingBeginTime;
                case ProductProcessingStatus.Processing1:
                    return item.Processing1BeginTime;
                case ProductProcessingStatus.Processing2:
                    return item.Processing2BeginTime;
                case ProductProcessingStatus.Processing3:
                    return item.Processing3BeginTime;
                case ProductProcessingStatus.Processing4:
                    return item.Processing4BeginTime;
                case ProductProcessingStatus.Processed:
                    return item.ProcessingCompletedTime;
                case ProductProcessingStatus.Served:
                    return item.ServeTime;
                // A status outside this list has no matching time field.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The kitchen item follows its base order item: amount, deletion and course (through the
        /// revision-keeping Update), print and serve data, comment, combo, modifiers and the
        /// zero-amount modifiers. A cut copy's early amounts set its status. A cooking start by the
        /// waiter starts the item's cooking with the animation; a serve or unserve by the user moves
        /// the item to Served or back to the cooked stage, unless its status change is ignored.
        /// </summary>
        public static void Update([NotNull] this KitchenOrderCookingItemBuilder cooking,
            KitchenService kitchenService,
            IConfigService configService,
            [NotNull] ICookingOrderItem cookingOrderItem,
            Guid itemSaleEventId,
            Guid itemCookingEventId,
            decimal amount,
            [NotNull] IBaseOrderGuest guest,
            int orderRank,
            [NotNull] Func<Guid, Guid, KitchenItemProcessingData> getNewItemProcessingData,
            bool changeStatus,
            DateTime now,
            [CanBeNull] IOrderCombo combo,
            [CanBeNull] IDictionary<ProductProcessingStatus, decimal> earlyProcessingAmountsForCurrentItem = null)
        {
            // All three references are used below without further checks.
            if (cooking == null) throw new ArgumentNullException(nameof(cooking));
            if (cookingOrderItem == null) throw new ArgumentNullException(nameof(cookingOrderItem));
            if (guest == null) throw new ArgumentNullException(nameof(guest));

            // Must run before Course is overwritten below, because CourseWasChanged compares the
            // item's old course with the new one.
            cooking.Update(amount, cookingOrderItem.Course, cookingOrderItem.CookingRequiredTime, now, cookingOrderItem.IsDeleted());

            // Copied after the revision check, so a course change has already been counted.
            cooking.Course = cookingOrderItem.Course;
            // Copied from the base item on every Update.
            cooking.FastCode = cookingOrderItem.FastCode;
            // Only printed items reach the kitchen.
            cooking.PrintTime = cookingOrderItem.PrintTime ?? cooking.PrintTime;
            // The serve group and guest name follow the base item and guest each time.
            cooking.ServeGroupNumber = cookingOrderItem.ServeGroupNumber;
            // The rank may change as other items are added or removed.
            cooking.OrderRank = orderRank;
            // Follows renames of the guest.
            cooking.GuestName = guest.Name;
            // Copied as-is from the base item.
            cooking.ProductSize = cookingOrderItem.ProductSize;
            // The list is replaced only when the contents differ, so an unchanged list keeps its
            // entries.
            if (!cooking.ServiceCheques.SequenceEqual(cookingOrderItem.ServiceCheques))
            {
                // Emptied and refilled in place.
                cooking.ServiceCheques.Clear();
                // Refilled in place, so the list instance is kept.
                cooking.ServiceCheques.AddRange(cookingOrderItem.ServiceCheques);
            }

            // A comment instance is rebuilt only when its text or deleted flag changed.
            var comment = cookingOrderItem.Comment;
            // A removed comment clears the kitchen comment.
            if (comment == null)
                cooking.Comment = null;
            else if (cooking.Comment == null || cooking.Comment.Comment != comment.Comment || cooking.Comment.Deleted != comment.Deleted)
                cooking.Comment = new KitchenOrderProductItemComment(comment.Comment, comment.Deleted);

            // Compared by reference, so ComboInfo is rebuilt whenever a different combo instance
            // arrives, even one with the same content.
            if (!ReferenceEquals(cooking.ComboInfo?.Combo, combo))
                cooking.ComboInfo = combo == null ? null : new KitchenOrderCombo(combo.Id, combo, combo.OrderRootItemsByGroups.Values);

            // Modifiers of a product or compound resolve default amounts through this parent.
            var parent = Either<IRootOrderItem, ICompoundItemComponent>.CreateLeft(cookingOrderItem);
            // A product builder is expected to pair with a product order item; the cast below
            // throws otherwise.
            if (cooking is KitchenOrderProductItemBuilder product)
            {
                // Throws if a product builder is paired with a non-product order item.
                var productItem = (IProductOrderItem)cookingOrderItem;
                // The amount is the one passed in by the caller.
                product.Amount = amount;
                product.ItemSaleEventId = itemSaleEventId;
                product.ItemCookingEventId = itemCookingEventId;
                // Modifiers are reconciled against the entries that reach the kitchen.
                product.Modifiers.UpdateModifiers(kitchenService, parent, amount, cookingOrderItem.Course,
                    productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, getNewItemProcessingData, now);
                // Zero-amount modifiers are recomputed against the same entries.
                product.UpdateDishesOfZeroAmountModifiers(kitchenService, configService, cookingOrderItem,
                    productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers);
            }
            else
            {
                // A compound item's sale and cooking events are its components' own.
                var compound = (KitchenOrderCompoundItemBuilder)cooking;
                // Throws unless the order item is a compound order item.
                var compoundItem = (ICompoundOrderItem)cookingOrderItem;
                // Common modifiers belong to the whole compound item.
                compound.CommonModifiers.UpdateModifiers(kitchenService, parent, amount, cookingOrderItem.Course,
                    compoundItem.CommonModifiers, compoundItem.FixedCommonGroupModifiers, getNewItemProcessingData, now);
                // Zero-amount modifiers for the common part.
                compound.UpdateDishesOfZeroAmountModifiers(kitchenService, configService, cookingOrderItem,
                    compoundItem.CommonModifiers, compoundItem.FixedCommonGroupModifiers);
                // A component with a different base id gets a new builder, which replaces the old
                // one.
                compound.PrimaryComponent = UpdateComponent(compound.PrimaryComponent, kitchenService, configService,
                    compoundItem.PrimaryComponent, compoundItem.FixedSplittableGroupModifiers, getNewItemProcessingData, now, cookingOrderItem.Course);
                // A missing secondary component on the base item drops the kitchen one.
                compound.SecondaryComponent = compoundItem.SecondaryComponent == null
                    ? null
                    : UpdateComponent(compound.SecondaryComponent, kitchenService, configService,
                        compoundItem.SecondaryComponent, compoundItem.FixedSplittableGroupModifiers, getNewItemProcessingData, now, cookingOrderItem.Course);
            }

            // Only a non-empty set is applied, because UpdateEarlyProcessingAmount takes the
            // minimum key and fails on an empty set.
            if (earlyProcessingAmountsForCurrentItem != null && !earlyProcessingAmountsForCurrentItem.IsEmpty())
                cooking.UpdateEarlyProcessingAmount(earlyProcessingAmountsForCurrentItem);

            // Started once; a later Update with the same flag finds IsCookingStarted set and does
            // nothing.
            if (cookingOrderItem.CookingStartedByWaiter && !cooking.IsCookingStarted)
            {
                // Marks the item as started before the animation runs.
                cooking.SetCookingStarted();
                // Not awaited, so Update returns while the flag is still on and the flag drops
                // about 5 seconds later.
                SetCookingStartAnimation(cooking);
            }

            // Without a serve or unserve by the user, or with status changes turned off for this
            // item, the status is left alone.
            if (!changeStatus || !cookingOrderItem.ServedOrUnservedByUser)
                return;
            // A serve time on the base item moves the whole amount to Served, stamped with that
            // time.
            if (cookingOrderItem.ServeTime.HasValue && cooking.ProcessingStatus != ProductProcessingStatus.Served)
                cooking.SetProcessingStatus(cooking.GetAmount(), cooking.ProcessingStatus, ProductProcessingStatus.Served, cookingOrderItem.ServeTime);
            else if (!cookingOrderItem.ServeTime.HasValue && cooking.ProcessingStatus == ProductProcessingStatus.Served)
                cooking.SetProcessingStatus(cooking.GetAmount(), ProductProcessingStatus.Served, kitchenService.ProcessingStatusForCooked, now);
        }

        /// <summary>
        /// A component builder keeps the id of its base component; another base component gets a
        /// new builder.
        /// </summary>
        private static KitchenCompoundItemComponentBuilder UpdateComponent([CanBeNull] KitchenCompoundItemComponentBuilder componentItem,
            KitchenService kitchenService, IConfigService configService, [NotNull] ICompoundItemComponent baseComponent,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers,
            Func<Guid, Guid, KitchenItemProcessingData> getNewItemProcessingData, DateTime now, int parentCourse)
        {
            // A missing builder or one for another base component is replaced.
            if (componentItem == null || componentItem.Id != baseComponent.Id)
                componentItem = new KitchenCompoundItemComponentBuilder(baseComponent.Id);
            // Amount, dish, modifiers and events follow the base component.
            componentItem.Update(kitchenService, baseComponent, fixedGroupModifiers, getNewItemProcessingData, now, parentCourse);
            // Zero-amount modifiers for this component.
            componentItem.UpdateDishesOfZeroAmountModifiers(kitchenService, configService, baseComponent, baseComponent.Modifiers, fixedGroupModifiers);
            // The caller stores the returned builder, which may be a new one.
            return componentItem;
        }

        /// <summary>
        /// A modifier follows its order entry: amount, deletion and its parent's course (through
        /// the revision-keeping Update), events, and whether it is hidden at its default amount.
        /// </summary>
        public static void Update([NotNull] this KitchenOrderModifierItemBuilder modifier,
            [NotNull] IChoiceBindingEntry choiceBindingEntry,
            decimal parentAmount,
            int parentCourse,
            [NotNull] Either<IRootOrderItem, ICompoundItemComponent> parent,
            DateTime now)
        {
            // All three references are used below without further checks.
            if (modifier == null) throw new ArgumentNullException(nameof(modifier));
            if (choiceBindingEntry == null) throw new ArgumentNullException(nameof(choiceBindingEntry));
            if (parent == null) throw new ArgumentNullException(nameof(parent));

            // The course check uses the parent's course, as CourseWasChanged does for modifiers.
            modifier.Update(choiceBindingEntry.Amount, parentCourse, choiceBindingEntry.CookingRequiredTime, now, choiceBindingEntry.IsDeleted());

            // The amount follows the entry.
            modifier.Amount = choiceBindingEntry.Amount;
            // Read from the entry on each Update.
            modifier.AmountIndependentOfParentAmount = choiceBindingEntry.IsAmountIndependentOfParentAmount();
            modifier.ItemSaleEventId = choiceBindingEntry.ItemSaleEventId;
            // Sale and cooking events follow the entry.
            modifier.ItemCookingEventId = choiceBindingEntry.ItemCookingEventId;
            modifier.ItemSaleEventIdSecondary = choiceBindingEntry.ItemSaleEventIdSecondary;
            // A new modifier gets its own secondary cooking event id, kept until the entry has one.
            modifier.ItemCookingEventIdSecondary = choiceBindingEntry.ItemCookingEventIdSecondary ?? modifier.ItemCookingEventIdSecondary;
            // The default amount is resolved against the root item or the component, whichever the
            // parent is.
            modifier.DefaultAmount = parent.Case(root => choiceBindingEntry.GetDefaultAmount(root),
                component => choiceBindingEntry.GetDefaultAmount(component));
            // Without a child binding, the modifier is never hidden at its default amount.
            modifier.HideIfDefaultAmount = choiceBindingEntry.ChildChoiceBinding?.HideIfDefaultAmount ?? false;
            // Uses the default amount just set, so it has to come after it.
            modifier.IsHidden = choiceBindingEntry.IsModifierThatMustBeHidden(parentAmount, modifier.DefaultAmount);
        }

        /// <summary>
        /// Keeps the animation flag on for 5 seconds.
        /// </summary>
        private static async Task SetCookingStartAnimation(KitchenOrderCookingItemBuilder cookingItem)
        {
            // Raised at the start and cleared when the delay ends.
            cookingItem.CookingStartedByWaiterStartAnimation = true;
            // The flag stays raised for the whole delay.
            await Task.Delay(5000);
            // Cleared after the delay, whatever happened to the item meanwhile.
            cookingItem.CookingStartedByWaiterStartAnimation = false;
        }

        /// <summary>
        /// The lowest status becomes the item's own status. The other statuses stay as early
        /// amounts.
        /// </summary>
        private static void UpdateEarlyProcessingAmount(this KitchenOrderCookingItemBuilder cookingItem, IDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts)
        {
            // Example: {Processing1:1, Processing3:2} gives status Processing1 and early
            // {Processing3:2}; the item's other units count as Processing1.
            cookingItem.ProcessingStatus = earlyProcessingAmounts.Min(x => x.Key);
            // Removes the key from the caller's dictionary, which is changed in place.
            earlyProcessingAmounts.Remove(cookingItem.ProcessingStatus);
            // With a single status, the item's existing split is left untouched.
            if (!earlyProcessingAmounts.IsEmpty())
            {
                // The same dictionary instance becomes the item's split.
                cookingItem.EarlyProcessingAmounts = (IReadOnlyDictionary<ProductProcessingStatus, decimal>)earlyProcessingAmounts;
            }

        }

        private static void Update(this KitchenCompoundItemComponentBuilder componentItem, KitchenService kitchenService,
            ICompoundItemComponent baseCompoundItemComponent,
            IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers,
            Func<Guid, Guid, KitchenItemProcessingData> getNewItemProcessingData, DateTime now, int parentCourse)
        {
            // The base component supplies every value below.
            if (baseCompoundItemComponent == null) throw new ArgumentNullException(nameof(baseCompoundItemComponent));
            // Set before the modifiers, which receive it as their parent amount.
            componentItem.Amount = baseCompoundItemComponent.Amount;
            // The dish follows the base component.
            componentItem.Dish = baseCompoundItemComponent.Dish;
            // The component itself is the parent for default amounts.
            componentItem.Modifiers.UpdateModifiers(kitchenService, Either<IRootOrderItem, ICompoundItemComponent>.CreateRight(baseCompoundItemComponent),
                componentItem.Amount, parentCourse,
                baseCompoundItemComponent.Modifiers,
                fixedGroupModifiers, getNewItemProcessingData,
                now);
            // Events follow the base component.
            componentItem.ItemSaleEventId = baseCompoundItemComponent.ItemSaleEventId;
            componentItem.ItemCookingEventId = baseCompoundItemComponent.ItemCookingEventId;
        }

        /// <summary>
        /// Revision changes only on a real change of amount, deletion or course. The first delete
        /// time is kept.
        /// </summary>
        internal static void Update(this KitchenOrderItemBuilder item, decimal amount, int? course, TimeSpan? itemCookingTime, DateTime now,
            bool deleted)
        {
            // Example: an amount moving from 2 to 3, or a delete, or a new non-null course raises
            // Revision; an equal call does not.
            if (item.GetAmount() != amount || item.Deleted != deleted || item.CourseWasChanged(course))
                item.Revision++;

            // The first delete time is kept while the item stays deleted.
            if (deleted)
            {
                // Only a missing delete time is set.
                item.DeleteTime = item.DeleteTime ?? now;
            }
            else
            {
                // Undeleting clears the delete time, so a later delete gets a fresh one.
                item.DeleteTime = null;
            }

            // A cooking time already known is kept.
            item.CookingTime = item.CookingTime ?? itemCookingTime;
        }

        /// <summary>
        /// Keeps modifiers in step with the entries that go to the kitchen. Missing ones are
        /// removed, existing ones updated and new ones appended.
        /// </summary>
        private static void UpdateModifiers(this ICollection<KitchenOrderModifierItemBuilder> modifiers,
            KitchenService kitchenService,
            [NotNull] Either<IRootOrderItem, ICompoundItemComponent> args,
            decimal parentAmount,
            int parentCourse,
            IEnumerable<IChoiceBindingEntry> choiceBindingEntries,
            IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers,
            Func<Guid, Guid, KitchenItemProcessingData> getNewModifierProcessingStatus, DateTime now)
        {
            // Every argument is checked before the list is touched.
            if (args == null) throw new ArgumentNullException(nameof(args));
            if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
            if (choiceBindingEntries == null) throw new ArgumentNullException(nameof(choiceBindingEntries));
            if (fixedGroupModifiers == null) throw new ArgumentNullException(nameof(fixedGroupModifiers));
            if (getNewModifierProcessingStatus == null) throw new ArgumentNullException(nameof(getNewModifierProcessingStatus));

            // Only entries that go to the kitchen are kept, and a duplicate id throws.
            var choiceBindingEntriesById = choiceBindingEntries
                .Where(cbe => kitchenService.IsKitchenOrderEntry(cbe.Dish, cbe.GetCookingPlace()))
                .ToDictionary(cbe => cbe.Id, cbe => cbe);

            // Modifiers whose entry is gone or no longer goes to the kitchen are removed.
            modifiers.Remove(
                modifiers.Where(modifier => !choiceBindingEntriesById.ContainsKey(modifier.BaseOrderItemId)).ToList());

            // Product groups must be unique. A group entry whose group is absent throws on lookup.
            var groupChoiceBindingToOrderRank = fixedGroupModifiers.ToDictionary(cb => cb.ProductGroup, cb => cb.Rank);

            // A simple modifier ranks by its binding with 0 second, and a group modifier by its
            // group's rank then its own.
            Func<IChoiceBindingEntry, CompoundOrderRank> getOrderRank = cbe => cbe.ParentGroupModifer == null
                ? new CompoundOrderRank(cbe.SimpleChoiceBinding.Rank, 0)
                : new CompoundOrderRank(groupChoiceBindingToOrderRank[cbe.ParentGroupModifer], cbe.ChildChoiceBinding.Rank);

            // New modifiers are built before the update loop and added after it, so the ones
            // Create already updated are not updated twice.
            var newModifiers = choiceBindingEntriesById
                .Where(kvp => modifiers.All(x => x.BaseOrderItemId != kvp.Key))
                .Select(kvp => CreateModifier(kvp.Value, parentAmount, parentCourse, args,
                    getOrderRank(kvp.Value), now, getNewModifierProcessingStatus))
                .ToList();

            // Only modifiers that existed before are updated here.
            foreach (var modifier in modifiers)
            {
                // Cannot miss, because modifiers without an entry were removed above.
                var choiceBindingEntry = choiceBindingEntriesById[modifier.BaseOrderItemId];
                modifier.Update(choiceBindingEntry, parentAmount, parentCourse, args, now);
            }

            // New modifiers go at the end of the list.
            modifiers.AddRange(newModifiers);
        }

        private static void UpdateDishesOfZeroAmountModifiers(this KitchenOrderCookingItemBuilder cooking,
            KitchenService kitchenService, IConfigService configService, ICookingOrderItem cookingOrderItem, IEnumerable<IChoiceBindingEntry> modifiers,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers)
        {
            // Null means nothing changed, so the stored data is kept.
            var newZeroAmountModifiersData = TryGetNewZeroAmountModifiersData(kitchenService, configService,
                Either<IRootOrderItem, ICompoundItemComponent>.CreateLeft(cookingOrderItem),
                cooking.ZeroAmountModifiersData, modifiers, fixedGroupModifiers);
            // An unchanged set leaves the stored data as it is.
            if (newZeroAmountModifiersData == null)
                return;

            // Replaced in place.
            cooking.ZeroAmountModifiersData.Clear();
            cooking.ZeroAmountModifiersData.AddRange(newZeroAmountModifiersData);
        }

        private static void UpdateDishesOfZeroAmountModifiers(this KitchenCompoundItemComponentBuilder component,
            KitchenService kitchenService, IConfigService configService, ICompoundItemComponent componentOrderItem, IEnumerable<IChoiceBindingEntry> modifiers,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers)
        {
            // The same check for a component, with the component as the parent.
            var newZeroAmountModifiersData = TryGetNewZeroAmountModifiersData(kitchenService, configService, Either<IRootOrderItem, ICompoundItemComponent>.CreateRight(componentOrderItem),
                component.ZeroAmountModifiersData, modifiers, fixedGroupModifiers);
            // An unchanged set leaves the stored data as it is.
            if (newZeroAmountModifiersData == null)
                return;

            // Replaced in place.
            component.ZeroAmountModifiersData.Clear();
            component.ZeroAmountModifiersData.AddRange(newZeroAmountModifiersData);
        }

        /// <summary>
        /// Returns null when the zero-amount modifier set is unchanged, so callers skip replacing
        /// it.
        /// </summary>
        private static IEnumerable<IZeroAmountModifierData> TryGetNewZeroAmountModifiersData(KitchenService kitchenService, IConfigService configService, [NotNull] Either<IRootOrderItem, ICompoundItemComponent> parent,
            IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData, IEnumerable<IChoiceBindingEntry> modifiers, IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers)
        {
            // All four arguments are checked before use.
            if (parent == null) throw new ArgumentNullException(nameof(parent));
            if (zeroAmountModifiersData == null) throw new ArgumentNullException(nameof(zeroAmountModifiersData));
            if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
            if (fixedGroupModifiers == null) throw new ArgumentNullException(nameof(fixedGroupModifiers));

            // Products already chosen in some group are left out below.
            var existingGroupModifierProductIds = modifiers.Where(cbe => cbe.ParentGroupModifer != null)
                .Select(cbe => cbe.Dish.Id)
                .ToHashSetImplicit();

            // Each child of each fixed group is paired with its default amount, resolved against
            // the root item or the component.
            var newData = fixedGroupModifiers
                .SelectMany(groupChoiceBinding => groupChoiceBinding.ChildBindings,
                    (groupChoiceBinding, child) => new {groupChoiceBinding, child})
                .Select(a => new
                {
                    pair = a, defaultAmount = parent.Case(
                        cooking => a.child.GetDefaultAmount(cooking,
                            a.child.GetProductGroup(fixedGroupModifiers)),
                        component => a.child.GetDefaultAmount(component,
                            a.child.GetProductGroup(fixedGroupModifiers)))
                })
                .Where(a => !existingGroupModifierProductIds.Contains(a.pair.child.Product.Id)
                            && a.defaultAmount > 0
                            && (a.pair.child.HideIfDefaultAmount || configService.CafeSetup.Instance.DisplayRelativeNumberOfModifiers)
                            && !parent.Case(
                                cooking => a.pair.child.IsZeroMutexModifier(cooking, a.pair.groupChoiceBinding),
                                component => a.pair.child.IsZeroMutexModifier(component, a.pair.groupChoiceBinding))
                            && a.pair.child.Product.CookWithMainDish
                            && kitchenService.IsDishKitchenAcceptable(a.pair.child.Product))
                .Select(a => new ZeroAmountModifierData(a.pair.child.Product,
                    new CompoundOrderRank(a.pair.groupChoiceBinding.Rank, a.pair.child.Rank), a.defaultAmount,
                    a.pair.child.AmountIndependentOfParentAmount, a.pair.child.HideIfDefaultAmount));

            // The comparison ignores order, since it is done as sets.
            var newDataHashSet = newData.ToHashSetImplicit<IZeroAmountModifierData>();
            // Null tells the caller to keep the current data.
            return newDataHashSet.SetEquals(zeroAmountModifiersData) ? null : newDataHashSet;
        }

        /// <summary>
        /// Any other builder type must be a compound item, or the cast throws. A compound amount is
        /// the sum of its components.
        /// </summary>
        public static decimal GetAmount(this KitchenOrderItemBuilder item)
        {
            // The item is needed to read its amount.
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            var product = item as KitchenOrderProductItemBuilder;
            if (product != null)
                return product.Amount;
            var modifier = item as KitchenOrderModifierItemBuilder;
            if (modifier != null)
                return modifier.Amount;
            // Throws for any builder type not handled above.
            var compoundProduct = (KitchenOrderCompoundItemBuilder) item;
            if (compoundProduct.SecondaryComponent == null)
                return compoundProduct.PrimaryComponent.Amount;
            // Example: components of 0.5 and 0.5 give 1.
            return compoundProduct.PrimaryComponent.Amount + compoundProduct.SecondaryComponent.Amount;
        }

        /// <summary>
        /// A null course never counts as a change. A modifier compares the course of its parent
        /// dish.
        /// </summary>
        private static bool CourseWasChanged(this KitchenOrderItemBuilder item, int? course)
        {
            // The item is needed to find its course.
            if (item == null) throw new ArgumentNullException(nameof(item));
            // A null course never counts as a change.
            if (course == null)
                return false;
            var cooking = item as KitchenOrderCookingItemBuilder;
            if (cooking != null)
                return cooking.Course != course;
            var modifier = item as KitchenOrderModifierItemBuilder;
            if (modifier != null)
            {
                // A modifier directly under a dish compares that dish's course.
                var cookingItem = modifier.Parent as KitchenOrderCookingItemBuilder;
                if (cookingItem != null)
                    return cookingItem.Course != course;
                var component = modifier.Parent as KitchenCompoundItemComponentBuilder;
                if (component != null)
                {
                    // A modifier under a component compares the compound dish's course.
                    var compoundParent = component.Parent as KitchenOrderCompoundItemBuilder;
                    if (compoundParent != null)
                        return compoundParent.Course != course;
                }
            }
            // A modifier with any other parent reports no change.
            return false;
        }
    }
}
