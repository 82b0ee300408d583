/*
 * Creates order item builders, both new and copied from existing items: time-pay service items,
 * combos, product and compound dishes with their modifiers, choice-binding entries and rate
 * schedule entries. Each copy gets a new Guid id and new sale and cooking event ids, records the
 * source id in CopiedFromItemId and clears PredefinedPrice. The copy overloads call each other so
 * that modifiers and compound components are copied the same way, and the "selected" variants keep
 * only modifiers whose ids are in the given set. Two static helpers optionally clear
 * cooking-lifecycle fields on the result, and the wider one also clears comment, waiter and mix
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Сервис для операций с заказами.
    /// </summary>
    sealed partial class OrderService : ServiceBase, IOrderService {

        #region Time Pay

        public ITimePayServiceOrderItemBuilder GetNewTimePayServiceOrderItem(Guid guid, IProduct dish, RateSchedule rateSchedule, IRestaurantSection restaurantSection)
        {
            // The cooking place type comes from the dish itself and is then resolved against the
            // restaurant section. The returned pair gives the main cooking place as Item1 and the
            // additional places as Item2.
            var cookingPlaceType = dish.GetCookingPlaceType();
            var places = cookingPlaceType.GetCookingPlace(restaurantSection, dish);

            // The builder uses the caller's guid as its id but always gets a freshly generated
            // sale event id, and its amount starts at exactly one unit.
            return new TimePayServiceOrderItemBuilder(guid, rateSchedule, dish)
            {
                CookingPlaceType = cookingPlaceType,
                CookingPlace = places.Item1,
                AdditionalCookingPlaces = places.Item2,
                Category = dish.Category,
                ItemSaleEventId = Guid.NewGuid(),
                Amount = 1m,
            };
        }

        #endregion

        #region Order combos

        /// <inheritdoc/>
        public IOrderComboBuilder GetNewCombo(
            Guid sourceActionId, Guid programId, string name, int amount, decimal price,
            Guid guestId, Guid? id = null,
            IProductSize size = null, bool isRmsCombo = false)
        {
            // When the caller passes no id, a new Guid is generated, so omitting id always
            // produces a distinct combo.
            return new OrderComboBuilder(id ?? Guid.NewGuid())
            {
                SourceActionId = sourceActionId,
                ProgramId = programId,
                Name = name,
                Amount = amount,
                Price = price,
                GuestId = guestId,
                Size = size,
                IsRmsCombo = isRmsCombo
            };
        }

        /// <inheritdoc/>
        public IOrderCombo GetNewComboBasedOnExisting(IOrderCombo orderCombo)
        {
            if (orderCombo is null)
            {
                throw new ArgumentNullException(nameof(orderCombo));
            }

            // Passing null for id makes GetNewCombo generate a fresh id. The amount is forced to 1
            // whatever the source combo held, while name, price, guest, size and the RMS flag
            // carry over unchanged.
            return GetNewCombo(
                orderCombo.SourceActionId, orderCombo.ProgramId, orderCombo.Name, 1, orderCombo.Price,
                orderCombo.GuestId, null, orderCombo.Size, orderCombo.IsRmsCombo);
        }

        public void SyncRmsComboItemsPredefinedPrice(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder is null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            // With no combos there is nothing to update, so the price calculation below is skipped
            // entirely.
            if (orderBuilder.Combos.Count == 0)
            {
                return;
            }

            // Prices are computed as if no item had a predefined price, and the result is indexed
            // by item. For each group of each combo, the group's root item is looked up by id
            // among the order items. Every item yielded by WithIncludedChildren of that root then
            // receives its calculated price as its predefined price. Single throws if the id
            // matches no item or more than one item.
            var orderPrices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(orderBuilder.Items, orderBuilder);
            foreach (var combo in orderBuilder.Combos)
            {
               foreach (var groupItemId in combo.OrderRootItemsByGroups.Values)
               {
                    var firstItem = orderBuilder.Items.Single(i => i.Id == groupItemId);
                    foreach (var child in firstItem.WithIncludedChildren())
                    {
                        child.PredefinedPrice = orderPrices[child].Price;
                    }
               }
            }
        }

        #endregion

        #region Order item copies

        /// <inheritdoc/>
        public IProductOrderItemBuilder GetCopyOfOrderItem(IProductOrderItem orderItem, bool resetCookingStatus = false) {
            // Service items are rejected here even though they are reached through the product
            // item type, so callers must not route them to this copy.
            if (orderItem is IServiceOrderItem) {
                throw new NotSupportedException("Copying service items isn't supported.");
            }

            // The copy gets its own id and new sale and cooking event ids, so it is tracked as a
            // separate sale and cooking. CopiedFromItemId keeps the link to the source item. The
            // predefined price is cleared so it is not carried onto the copy.
            var result = new ProductOrderItemBuilder(Guid.NewGuid(), orderItem.Dish, orderItem.CanSetOpenPrice,
                orderItem.CanChangeCookedDishAmount, orderItem.FixedContainers, null, orderItem) {
                ItemSaleEventId = Guid.NewGuid(),
                ItemCookingEventId = Guid.NewGuid(),
                CopiedFromItemId = orderItem.Id,
                Category = orderItem.Category,
                PredefinedPrice = null
            };
            // Each modifier goes through the choice-binding overload, so the copied modifiers also
            // get new ids and event ids and point back to their sources.
            result.ChoiceBindingEntries.AddRange(orderItem.ChoiceBindingEntries.Select(entry => GetCopyOfOrderItem(entry)));

            // This clears only the cooking-lifecycle fields. The comment, waiter and mix flags
            // stay as they were copied.
            if (resetCookingStatus) {
                ResetLifetimePropertiesOnCopy(result);
            }

            return result;
        }

        /// <inheritdoc/>
        public IChoiceBindingEntryBuilder GetCopyOfOrderItem(IChoiceBindingEntry modifier) {
            if (modifier == null) {
                throw new ArgumentNullException(nameof(modifier));
            }

            // A secondary event id is regenerated only when the source had one. For example, a
            // modifier whose ItemSaleEventIdSecondary is null keeps null, and one that has a value
            // gets a new Guid, never the old one.
            var itemSaleEventIdSecondary = modifier.ItemSaleEventIdSecondary == null ? default(Guid?) : Guid.NewGuid();
            var itemCookingEventIdSecondary = modifier.ItemCookingEventIdSecondary == null ? default(Guid?) : Guid.NewGuid();

            // The dish, parent group, both bindings and the rank are carried over from the source.
            // The event ids are replaced, and the commodity mark is cleared along with the
            // predefined price.
            return new ChoiceBindingEntryBuilder(Guid.NewGuid(), modifier.Dish, modifier.ParentGroupModifer, modifier.ChildChoiceBinding, modifier.SimpleChoiceBinding, modifier.Rank, modifier) {
                ItemSaleEventId = Guid.NewGuid(),
                ItemSaleEventIdSecondary = itemSaleEventIdSecondary,
                ItemCookingEventId = Guid.NewGuid(),
                ItemCookingEventIdSecondary = itemCookingEventIdSecondary,
                CopiedFromItemId = modifier.Id,
                CommodityMark = null,
                PredefinedPrice = null // скопировали - значит, предопределённую цену укажет пользователь заново
            };
        }

        /// <inheritdoc/>
        public ICompoundOrderItemBuilder GetCopyOfOrderItem(ICompoundOrderItem orderItem, bool resetCookingStatus = false) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            // The modifier schema is taken from the source. Common modifiers are copied through
            // the choice-binding overload, so each gets a new id.
            var result = new CompoundOrderItemBuilder(Guid.NewGuid(), orderItem.ModifierSchema, orderItem);
            result.CommonModifiers.AddRange(orderItem.CommonModifiers.Select(entry => GetCopyOfOrderItem(entry)));
            result.CopiedFromItemId = orderItem.Id;
            // The primary component is always copied. The secondary component is copied only when
            // present, so the copy's secondary stays unset when the source had none.
            result.PrimaryComponent = GetCopyOfOrderItem(orderItem.PrimaryComponent);
            if (orderItem.SecondaryComponent != null) {
                result.SecondaryComponent = GetCopyOfOrderItem(orderItem.SecondaryComponent);
            }

            // The reset runs after the components are built, on the compound result only.
            if (resetCookingStatus) {
                ResetLifetimePropertiesOnCopy(result);
            }
            return result;
        }

        /// <summary>
        /// Возвращает копию составного компонента составного блюда.
        /// </summary>
        /// <param name="orderItem">Исходный составной компонент составного блюда.</param>
        /// <returns>Копия составного компонента составного блюда.</returns>
        /// <exception cref="System.ArgumentNullException">Если <paramref name="orderItem"/> - null.</exception>
        ICompoundItemComponentBuilder GetCopyOfOrderItem(ICompoundItemComponent orderItem) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            // A component copy gets its own id and event ids and drops its predefined price, just
            // as a product copy does.
            var result = new CompoundItemComponentBuilder(Guid.NewGuid(), orderItem) {
                ItemSaleEventId = Guid.NewGuid(),
                ItemCookingEventId = Guid.NewGuid(),
                CopiedFromItemId = orderItem.Id,
                PredefinedPrice = null
            };
            // Every modifier of the component is copied, with no filtering; the selected variant
            // below filters instead.
            result.Modifiers.AddRange(orderItem.Modifiers.Select(modifier => GetCopyOfOrderItem(modifier)));
            return result;
        }

        /// <inheritdoc/>
        public ICookingOrderItemBuilder GetCopyOfOrderItem(ICookingOrderItem cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException(nameof(cookingItem));
            }
            // Product items are sent to the product overload without a cooking reset. Any other
            // cooking item is cast to the compound type, and the cast throws InvalidCastException
            // if the item is neither.
            if (cookingItem is IProductOrderItem productOrderItem)
            {
                return GetCopyOfOrderItem(productOrderItem);
            }
            return GetCopyOfOrderItem((ICompoundOrderItem) cookingItem);
        }
        
        /// <inheritdoc/>
        public ICompoundOrderItemBuilder GetCopyOfSelectedOrderItem(ICompoundOrderItem orderItem, IEnumerable<Guid> selectedModifierIds, bool resetCookingParameters, bool resetComment) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            var result = new CompoundOrderItemBuilder(Guid.NewGuid(), orderItem.ModifierSchema, orderItem);
            // Only common modifiers whose id appears in selectedModifierIds are copied. For
            // example, with ids {A} and common modifiers A and B, only A is copied. Ids that match
            // no modifier are ignored. The same id set is applied again to both components below.
            result.CommonModifiers.AddRange(orderItem.CommonModifiers.Where(entry => selectedModifierIds.Contains(entry.Id)).Select(entry => GetCopyOfOrderItem(entry)));
            result.CopiedFromItemId = orderItem.Id;
            result.PrimaryComponent = GetCopyOfSelectedOrderItem(orderItem.PrimaryComponent, selectedModifierIds);
            if (orderItem.SecondaryComponent != null) {
                result.SecondaryComponent = GetCopyOfSelectedOrderItem(orderItem.SecondaryComponent, selectedModifierIds);
            }

            // Resetting cooking parameters and clearing the comment are independent, so a caller
            // can do either, both or neither.
            if (resetCookingParameters) {
                ResetLifetimePropertiesOnCopy(result);
            }
            if (resetComment) {
                // The comment is cleared after the lifecycle reset, on the compound result only.
                // Component comments are whatever the component builder took from its source.
                result.Comment = null;
            }

            return result;
        }

        /// <inheritdoc/>
        public IProductOrderItemBuilder GetCopyOfSelectedOrderItem(IProductOrderItem orderItem, IEnumerable<Guid> selectedModifierIds, bool resetCookingParameters, bool resetComment) {
            // As in the full copy, service items are refused before any builder is created.
            if (orderItem is IServiceOrderItem) {
                throw new NotSupportedException("Copying service items isn't supported.");
            }

            var result = new ProductOrderItemBuilder(Guid.NewGuid(), orderItem.Dish, orderItem.CanSetOpenPrice,
                orderItem.CanChangeCookedDishAmount, orderItem.FixedContainers, null, orderItem) {
                ItemSaleEventId = Guid.NewGuid(),
                ItemCookingEventId = Guid.NewGuid(),
                CopiedFromItemId = orderItem.Id,
                Category = orderItem.Category,
                PredefinedPrice = null
            };
            // Only modifiers whose id is in selectedModifierIds are copied. An empty set yields a
            // product copy with no modifiers at all.
            result.ChoiceBindingEntries.AddRange(orderItem.ChoiceBindingEntries.Where(entry => selectedModifierIds.Contains(entry.Id)).Select(entry => GetCopyOfOrderItem(entry)));

            // This clears cooking times and flags but leaves the waiter and mix flags. The comment
            // is handled separately below.
            if (resetCookingParameters) {
                ResetLifetimePropertiesOnCopy(result);
            }
            if (resetComment) {
                result.Comment = null;
            }

            return result;
        }

        /// <summary>
        /// Возвращает копию составного компонента составного блюда, содержащую указанные прицепы.
        /// </summary>
        /// <param name="orderItem">Исходный составной компонент составного блюда.</param>
        /// <param name="selectedModifierIds">Идентификаторы скопированных прицепов.</param>
        /// <returns>Копия составного компонента составного блюда с указанными прицепами.</returns>
        /// <exception cref="System.ArgumentNullException">Если <paramref name="orderItem"/> - null.</exception>
        ICompoundItemComponentBuilder GetCopyOfSelectedOrderItem(ICompoundItemComponent orderItem, IEnumerable<Guid> selectedModifierIds) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }

            var result = new CompoundItemComponentBuilder(Guid.NewGuid(), orderItem) {
                ItemSaleEventId = Guid.NewGuid(),
                ItemCookingEventId = Guid.NewGuid(),
                CopiedFromItemId = orderItem.Id,
                PredefinedPrice = null
            };
            // The component keeps only its selected modifiers. The caller passes the same id set
            // it used for the common modifiers.
            result.Modifiers.AddRange(orderItem.Modifiers.Where(modifier => selectedModifierIds.Contains(modifier.Id)).Select(modifier => GetCopyOfOrderItem(modifier)));
            return result;
        }

        /// <inheritdoc/>
        public IProductOrderItemComment GetNewProductOrderItemComment(string comment, bool deleted) {
            // A null comment is refused, but an empty string is passed through.
            if (comment == null) {
                throw new ArgumentNullException(nameof(comment));
            }

            return new ProductOrderItemComment(comment, deleted);
        }

        /// <inheritdoc/>
        public IChoiceBindingEntryBuilder GetNewChoiceBindingEntry(Guid guid, IFixedSimpleChoiceBinding binding, bool generateItemSaleEventIdSecondary = false) {
            if (binding == null) {
                throw new ArgumentNullException(nameof(binding));
            }

            // The same flag controls both secondary ids, so an entry has either both a secondary
            // sale id and a secondary cooking id, or neither.
            var itemSaleEventIdSecondary = generateItemSaleEventIdSecondary ? (Guid?)Guid.NewGuid() : null;
            var itemCookingEventIdSecondary = generateItemSaleEventIdSecondary ? (Guid?)Guid.NewGuid() : null;

            // A simple binding has no parent group and no child binding. Its rank pairs the
            // binding's own rank with 0, so binding rank 3 gives CompoundOrderRank(3, 0).
            return new ChoiceBindingEntryBuilder(guid, binding.Product, null, null, binding, new CompoundOrderRank(binding.Rank, 0)) {
                Category = binding.Product.Category,
                ItemSaleEventId = Guid.NewGuid(),
                ItemSaleEventIdSecondary = itemSaleEventIdSecondary,
                ItemCookingEventId = Guid.NewGuid(),
                ItemCookingEventIdSecondary = itemCookingEventIdSecondary,
            };
        }

        /// <inheritdoc/>
        public IChoiceBindingEntryBuilder GetNewChoiceBindingEntry(Guid guid, IFixedChildChoiceBinding binding, IProductGroup parentGroup, int groupRank, bool generateItemSaleEventIdSecondary = false) {
            // Both the binding and the parent group are required here, unlike the simple-binding
            // overload, which passes no group.
            if (binding == null) {
                throw new ArgumentNullException(nameof(binding));
            }
            if (parentGroup == null) {
                throw new ArgumentNullException(nameof(parentGroup));
            }

            var itemSaleEventIdSecondary = generateItemSaleEventIdSecondary ? (Guid?)Guid.NewGuid() : null;
            var itemCookingEventIdSecondary = generateItemSaleEventIdSecondary ? (Guid?)Guid.NewGuid() : null;

            // The rank pairs the group's rank with the binding's rank within the group. For
            // example, groupRank 2 and binding rank 5 give CompoundOrderRank(2, 5).
            return new ChoiceBindingEntryBuilder(guid, binding.Product, parentGroup, binding, null, new CompoundOrderRank(groupRank, binding.Rank)) {
                Category = binding.Product.Category,
                ItemSaleEventId = Guid.NewGuid(),
                ItemSaleEventIdSecondary = itemSaleEventIdSecondary,
                ItemCookingEventId = Guid.NewGuid(),
                ItemCookingEventIdSecondary = itemCookingEventIdSecondary,
            };
        }

        #endregion

        #region Rate Schedule

        /// <inheritdoc/>
        public IRateScheduleEntryBuilder GetNewRateScheduleEntry(Guid id, Rate rate) {
            if (rate == null) {
                throw new ArgumentNullException(nameof(rate));
            }
            // The rate's own service supplies both the product and the category, and the rate
            // itself is kept on the entry.
            return new RateScheduleEntryBuilder(id, rate.RateService, rate) {
                Category = rate.RateService.Category,
                ItemSaleEventId = Guid.NewGuid()
            };
        }

        /// <inheritdoc/>
        public IRateScheduleEntryBuilder GetNewRateScheduleEntry(Guid id, IProduct rateService) {
            if (rateService == null) {
                throw new ArgumentNullException(nameof(rateService));
            }
            // With only a service product and no rate, the entry is built with a null rate.
            return new RateScheduleEntryBuilder(id, rateService, null) {
                Category = rateService.Category,
                ItemSaleEventId = Guid.NewGuid()
            };
        }

        #endregion

        #region New cooking order items

        /// <inheritdoc/>
        public ICompoundOrderItemBuilder GetNewCompoundOrderItem(ICompoundOrderItem compoundOrderItem)
        {
            // A null argument is rejected by the copy overload with ArgumentNullException. The
            // result is then fully reset, clearing comment, waiter and mix flags as well as the
            // lifecycle fields.
            var result = GetCopyOfOrderItem(compoundOrderItem);
            ResetCookingOrderItemPropertiesOnCopy(result);
            return result;
        }

        /// <inheritdoc/>
        public ICookingOrderItemBuilder GetNewCookingOrderItem(ICookingOrderItem cookingItem, bool copyCommentAndWaiter) {
            if (cookingItem == null) {
                throw new ArgumentNullException(nameof(cookingItem));
            }

            // Copying goes through the dispatching overload, so product and compound items are
            // both handled.
            var result = GetCopyOfOrderItem(cookingItem);
            // When the comment and waiter are to be kept, only lifecycle fields are reset.
            // Otherwise the full reset also clears the comment, waiter and mix flags.
            if (copyCommentAndWaiter) {
                ResetLifetimePropertiesOnCopy(result);
            } else {
                ResetCookingOrderItemPropertiesOnCopy(result);
            }

            return result;
        }

        /// <summary>
        /// Для создаваемых блюд ресетает те параметры, которые не следует копировать из оригинального блюда
        /// </summary>
        /// <param name="cookingItem"></param>
        static void ResetCookingOrderItemPropertiesOnCopy(ICookingOrderItemBuilder cookingItem)
        {
            // The lifecycle reset runs first, and then the fields that belong to the source dish's
            // context are cleared.
            ResetLifetimePropertiesOnCopy(cookingItem);
            cookingItem.Comment = null;
            cookingItem.Waiter = null;
            cookingItem.HasMix = false;
            cookingItem.MixDeleted = false;
        }

        /// <summary>
        /// Совпадающие по смыслу параметры в ICookingOrderItemBuilder и IDishOrderEntryEventBuilder называются по одному!
        /// </summary>
        /// <param name="cookingItem"></param>
        static void ResetLifetimePropertiesOnCopy(ICookingOrderItemBuilder cookingItem) {
            // Every time is set to null and every flag to false, so the copy holds no cooking,
            // packing, serving, printing or deletion state from its source.
            cookingItem.CookingFinishTime = null;
            cookingItem.CookingRequiredTime = null;
            cookingItem.CookingStartTime = null;
            cookingItem.PackedTime = null;
            cookingItem.CookingStartedByWaiter = false;
            cookingItem.DeletionMethod = null;
            cookingItem.ServeTime = null;
            cookingItem.ServedOrUnservedByUser = false;
            cookingItem.PrintTime = null;
        }

        #endregion
    }

}
