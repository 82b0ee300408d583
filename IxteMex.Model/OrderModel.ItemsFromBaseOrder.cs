/*
 * Builds and changes an order model's guests, combos, products and compounds from the order's
 * builder data. At load time, guests are taken in rank order, and each guest's combos are added
 * before its plain and compound items, so that items can see their parent combo. Adding and
 * removing a whole guest work in three passes over the model collections: combos, then products,
 * then compounds. Each pass runs inside InTransaction scopes on the collections it touches.
 * Combo-to-item links are checked only for logging and are never corrected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashSessions;
using Brarovo.CashServer.Services.Data.Charts;
using Brarovo.CashServer.Services.Data.Events.Orders.OrderChange;
using Brarovo.CashServer.Services.Data.ItemSales;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.NonCashBalance;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Stores;
using Brarovo.CashServer.Services.Data.TableLayout;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Mvc.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Linq;
using IxteMex.Api;
using IxteMex.Api.Data.Cashiers;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Licensing;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Products.Charts;
using IxteMex.Api.Data.Security;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.Core.ExceptionHandling;
using IxteMex.Common.Ui.Core.Notifications;
using IxteMex.Common.Ui.Core.Scheduling;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.Validation;
using IxteMex.Model.Data;
using IxteMex.Model.Data.Orders;
using IxteMex.Model.Data.Orders.JsonConverters;
using IxteMex.Model.DeliveriesService;
using IxteMex.Model.InternalOperations;
using IxteMex.Model.Operations;
using IxteMex.Model.Protocol;

namespace IxteMex.Model {
    #region OrderModel

    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, IOrderModel {
        #region Private members

        #region commands for items

        /// <summary>
        /// Within each guest, an item's rank is read as its place in that guest's list. For this
        /// reason, guests and then their entries are walked in ascending OrderRank.
        /// </summary>
        private void AddItemsToOrderByRank(IOrderPrices orderPrices) {
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));
            // помещаем блюда по гостям по рангу гостей -
            // чтобы ранги блюд обозначали ранг в списке блюд гостя
            foreach (var guest in Builder.Guests.OrderBy(g => g.OrderRank)) {
                // Сначала комбо, чтобы в блюдах был корректно известен родительский код состава
                // Выбираем все комбо этого гостя, ещё не добавленные в combos
                foreach (var orderCombo in Builder.Combos
                    .Where(c => c.GuestId == guest.Id && !combos.ContainsId(c.Id))
                    .OrderBy(c => c.OrderRank)) {
                    // The filter above skips combos whose ids are already in combos, so running
                    // this again does not add them twice.
                    AddComboFromBaseOrder(orderCombo);
                }
                foreach (var i in Builder.Items.Where(i => i.GuestId == guest.Id).OrderBy(i => i.OrderRank)) {
                    // Duplicates are filtered inside AddItemFromBaseOrder, so calling this again
                    // is harmless.
                    AddItemFromBaseOrder(i, orderPrices);
                }
            }

        }


        /// <summary>
        /// Only reports problems and changes nothing. It checks that a combo and each item it
        /// points to share one guest, and that the combo ranks strictly before the item, which is
        /// what the combos-first loading order expects.
        /// </summary>
        private void LogComboInconsistenciesIfAny() {
            if (Builder.Combos.IsEmpty())
                return;
            // log inconsistencies
            var rootOrderItemById = Builder.Items.ToDictionary(i => i.Id);
            foreach (var combo in Builder.Combos) {
                foreach (var itemId in combo.OrderRootItemsByGroups.Values) {
                    IRootOrderItemBuilder item;
                    // Combo references to items missing from Builder.Items are skipped silently.
                    if (!rootOrderItemById.TryGetValue(itemId, out item))
                        continue;
                    if (combo.GuestId != item.GuestId) {
                        Log.Warn($"Combo '{combo.Name}' ({combo.Id}) " +
                            $"GuestId={combo.GuestId} != item {item.Id} GuestId={item.GuestId} " +
                            $"in order {Id}");
                    }
                    // Equal ranks are also reported. For example, combo rank 3 with item rank 3 is
                    // warned about, while combo rank 2 with item rank 3 passes.
                    if (combo.OrderRank >= item.OrderRank) {
                        Log.Warn($"Combo '{combo.Name}' ({combo.Id}) " +
                            $"OrderRank={combo.OrderRank} >= item {item.Id} OrderRank={item.OrderRank} " +
                            $"in order {Id}");
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the target collection by type. Compound builders are deduplicated against
        /// productsWithCompounds, and all other items against products, so an id already loaded is
        /// ignored.
        /// </summary>
        private void AddItemFromBaseOrder(IRootOrderItemBuilder i, IOrderPrices orderPrices) {
            var compound = i as ICompoundOrderItemBuilder;
            if (compound == null) {
                if (products.ContainsId(i.Id))
                    return;
                AddProductFromBaseOrder(i, orderPrices);
            } else {
                if (productsWithCompounds.ContainsId(i.Id))
                    return;
                AddCompoundFromBaseOrder(compound, orderPrices);
            }
        }

        /// <summary>
        /// Does not check for duplicates. Callers must filter out ids that are already in combos.
        /// </summary>
        private void AddComboFromBaseOrder(IOrderComboBuilder orderCombo) {
            if (orderCombo == null)
                throw new ArgumentNullException(nameof(orderCombo));
            var comboModel = new OrderItemComboModel(orderCombo.Id, this);
            comboModel.Update(orderCombo);
            // The combo goes into both combos and the mixed productsWithCompoundsAndCombos list,
            // so removal has to take it out of both.
            combos.Add(comboModel);
            productsWithCompoundsAndCombos.Add(comboModel);
        }

        private void AddGuestFromBaseOrder(IBaseOrderGuest orderGuest) {
            var guestModel = new OrderItemGuestModel(orderGuest.Id, this);
            guestModel.Update(orderGuest);
            // Order is set after the guest joins guests. Its name is filled only when the builder
            // supplied none.
            guests.Add(guestModel);
            guestModel.Order = this;
            if (string.IsNullOrEmpty(guestModel.Name)) {
                guestModel.SetName(Builder.GenerateNewGuestName());
            }
        }

        #endregion commands for items

        /// <summary>
        /// Merges a guest model into this order, registering its combos, products and compounds
        /// both in the builder and in the model collections. When a guest with the same Id already
        /// exists, that existing guest receives the items, and the passed guest is neither added
        /// nor re-parented.
        /// </summary>
        private void AddGuest(IOrderItemGuestModel guest, ILockedObjectsToken token,
            IReadOnlyDictionary<IProduct, (IRestaurantSection section, IReadOnlyList<IRestaurantSection> neighbours)> cookingPlaceDictionary) {
            //если курица яйцо породило, то дубликаты не добавляются
            var orderGuest = guests.FirstOrDefault(g => guest.Id == g.Id);
            if (orderGuest == null) {
                guests.Add(guest);
            }

            using (productsWithCompoundsAndCombos.InTransaction()) {
                // This pool holds only product items that are cooking builders, plus compound
                // items. A combo whose item is outside it cannot be resolved below.
                var guestItems = guest.Products.Select(i => i.BaseOrderItem)
                    .OfType<ICookingOrderItemBuilder>()
                    .Concat(
                        guest.ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Select(i => i.CompoundOrderItem)
                    ).ToList();

                // сначала комбо вместе с блюдами комбо, до обычных блюд
                foreach (var comboModel in guest.ProductsWithCompoundsAndCombos.OfType<IOrderItemComboModel>()) {
                    //если курица яйцо породило, то дубликаты не добавляются
                    if (orderGuest != null)
                        comboModel.Guest = orderGuest;

                    var combo = comboModel.BaseOrderCombo;
                    // Resolving each group's item has a side effect: it adds that item to Builder.
                    // Single throws if the guest has no item with the id, or has more than one.
                    var itemIdsByGroups = combo.OrderRootItemsByGroups.ToDictionary(p => p.Key, p => {
                        var cookingItem = guestItems.Single(i => i.Id == p.Value);
                        Services.Orders.AddItem(Builder, cookingItem);
                        return cookingItem.Id;
                    });
                    // The combo's group map is overwritten with the resolved ids. Only then is the
                    // combo added to Builder, so its items are already in place.
                    DictionaryHelper.Set(combo.OrderRootItemsByGroups, itemIdsByGroups);
                    Services.Combo.AddCombo(Builder, combo);
                    AddCombo(comboModel, token);
                }
            }

            using (products.InTransaction())
            using (productsWithCompounds.InTransaction())
            using (productsWithCompoundsAndCombos.InTransaction()) {
                // Cooking places are upgraded for all of this guest's products before any of them
                // are added.
                Services.Orders.UpgradeCookingPlaces(guest.Products.Select(p => p.BaseOrderItem), cookingPlaceDictionary);
                foreach (var product in guest.Products) {
                    //если курица яйцо породило, то дубликаты не добавляются
                    if (orderGuest != null)
                        product.Guest = orderGuest;

                    var cookingPlaceItem = product.BaseOrderItem as ICookingOrderItemBuilder;
                    // Combo items were already added to Builder in the combo pass. This check
                    // keeps them from being added a second time, while non-cooking items are
                    // always added.
                    if (cookingPlaceItem == null || !cookingPlaceItem.IsComboItem(Builder)) {
                        Services.Orders.AddItem(Builder, product.BaseOrderItem);
                    }
                    AddProduct(product, token);
                }
            }
            using (productsWithCompounds.InTransaction())
            using (productsWithCompoundsAndCombos.InTransaction()) {
                var compounds = guest.ProductsWithCompounds.OfType<IOrderItemCompoundModel>().ToList();
                // Compounds get the same treatment as products: their cooking places are upgraded
                // first, then items that are not combo items are added to Builder.
                Services.Orders.UpgradeCookingPlaces(compounds.Select(p => p.CompoundOrderItem), cookingPlaceDictionary);
                foreach (var compound in compounds) {
                    //если курица яйцо породило, то дубликаты не добавляются
                    if (orderGuest != null)
                        compound.Guest = orderGuest;

                    if (!compound.CompoundOrderItem.IsComboItem(Builder)) {
                        Services.Orders.AddItem(Builder, compound.CompoundOrderItem);
                    }
                    AddCompound(compound, token);
                }
            }
            if (orderGuest == null) {
                guest.Order = this;
            }
            // The initial guest count only grows. For example, with 2 initial guests and 3 now in
            // guests, it becomes 3, and it never drops when guests are merged.
            if (InitialGuestCount < guests.Count) {
                SetInitialGuestCount(guests.Count, token);
            }
        }

        /// <summary>
        /// Undoes AddGuest in the same combos, products, compounds order, with each pass in its own
        /// transaction scopes. The flag is handed to every Remove call unchanged.
        /// </summary>
        private void RemoveGuest(IOrderItemGuestModel guest, bool sendItemSaleEventForRemovedItemsOnOrderClosed) {
            using (products.InTransaction())
            using (productsWithCompounds.InTransaction())
            using (productsWithCompoundsAndCombos.InTransaction()) {
                using (combos.InTransaction()) {
                    foreach (var comboModel in guest.ProductsWithCompoundsAndCombos.OfType<IOrderItemComboModel>()) {
                        RemoveCombo(comboModel, sendItemSaleEventForRemovedItemsOnOrderClosed);
                    }
                }
            }

            using (products.InTransaction())
            using (productsWithCompounds.InTransaction())
            using (productsWithCompoundsAndCombos.InTransaction()) {
                foreach (var product in guest.Products) {
                    RemoveProduct(product, sendItemSaleEventForRemovedItemsOnOrderClosed);
                }
            }
            using (productsWithCompounds.InTransaction())
            using (productsWithCompoundsAndCombos.InTransaction()) {
                foreach (var compound in guest.ProductsWithCompounds.OfType<IOrderItemCompoundModel>()) {
                    RemoveCompound(compound, sendItemSaleEventForRemovedItemsOnOrderClosed);
                }
            }
            // The guest leaves guests only after all of its entries have been removed.
            guests.Remove(guest);
        }

        #endregion Private members
    }

    #endregion OrderModel
}
