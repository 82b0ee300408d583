/*
 * Repairs stored orders whose saved data no longer matches what the current code expects, and
 * rolls back orders or payments left half-finished. Each repair queries front entities with a
 * filter, takes a silent lock, checks the condition again under the lock, edits a builder made
 * from the entity and saves it with the locked objects. An order that cannot be locked is logged
 * and skipped, so a later run can pick it up. SetCookingPlaces stops at the first item whose
 * cooking place cannot be resolved and returns false, so orders later in its list stay unprocessed
 * while orders already saved keep their changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для работы с заказами.
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        #region Rollback

        /// <summary>
        /// Saves through the caller's token, so the caller must already hold the lock on this
        /// order.
        /// </summary>
        private void RollbackUnclosedOrder(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            // Logging comes before RollbackUnclosedStatus, so the status written to the log is the
            // wrong one being discarded, not the restored one.
            Log.Warn(string.Format("Rolled back wrong order status for order {0}, OrderStatus = {1}.",
                orderBuilder.ToLogString(), orderBuilder.Status));
            RollbackUnclosedStatus(orderBuilder);
            // The flag is set on the builder before ToBaseOrder, so it goes into the order that is
            // saved together with the rolled-back status.
            orderBuilder.IsShutdownOnClosing = true;
            orderBuilder.ToBaseOrder().Save(token);
        }

        private void RollbackProblemPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            // Only payment items in the Problem, Proceed or Prepared states are rolled back, and
            // items in any other state are left untouched. The warning below is written even when
            // no item matched.
            orderBuilder.GetPaymentItems().Where(pi => pi.Status.In(PaymentItemStatus.Problem, PaymentItemStatus.Proceed, PaymentItemStatus.Prepared)).ForEach(pi => pi.RollbackProblemPayments(orderBuilder, token));
            Log.Warn("Rolled back wrong payment items statuses for order " + orderBuilder.ToLogString() + ".");
        }

        /// <summary>
        /// Исправляем примененные скидки для заказов, которые были аптейднуты.
        /// </summary>
        private void FixAppliedDiscountsForUpgradedOrders()
        {
            foreach (IBaseOrderEntity entity in Services.FrontEntities.GetAll<IBaseOrderEntity>(order => ((Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer)order.Discounts).UpgradeRequired))
            {
                Log.Warn(string.Format("Order {0} requires fixing applied discounts.", entity.ToLogString()));
                // The lock is disposed at the end of each iteration, including when continue is
                // taken, so a skipped order is not left locked.
                using (var orderLock = entity.GetNewLockSilent())
                {
                    if (!orderLock.IsSuccessLock)
                    {
                        Log.Warn(string.Format("Failed to fix applied discounts in order {0}. Couldn't get lock.", entity.ToLogString()));
                        continue;
                    }

                    // The flag is read again under the lock because another operation may have
                    // changed the order between the query and taking the lock.
                    if (!((Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer)entity.Discounts).UpgradeRequired)
                        continue;
                    // необходимо применить скидки заново.

                    var orderBuilder = entity.CreateBuilder();
                    // на время применения скидок статус заказа меняется на New
                    var discountsContainer = (Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer)orderBuilder.Discounts;
                    // The current status is kept so it can be put back after discounts are
                    // applied. Only the builder is set to NEW, and Save runs after the status is
                    // restored.
                    var currentStatus = orderBuilder.Status;
                    orderBuilder.Status = OrderStatus.NEW; // не сохранится

                    // Runs before ApplyDiscounts so that discount application works on the items
                    // after they have been moved.
                    discountsContainer.MoveOldItemsToItems();
                    
                    // Discounts are applied to the whole builder, and their result is handed to
                    // the container as the new applied discounts.
                    discountsContainer.FixAppliedDiscounts(
                        Services.Discounts.ApplyDiscounts(orderBuilder, null));

                    // Without restoring the status here, the temporary NEW status would be saved
                    // below.
                    orderBuilder.Status = currentStatus; // return prev status

                    Log.Warn(string.Format("Applied discounts in order {0} were successfully fixed.", orderBuilder.ToLogString()));
                    orderBuilder.ToBaseOrder().Save(false, orderLock.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Исправляем измененные ндс для заказов, которые были аптейднуты.
        /// </summary>
        private void FixVatForUpgradedOrders()
        {
            // Selects non-NEW orders with any entry lacking FixedVat. WithAllChildren also checks
            // nested child entries, not only root items.
            foreach (IBaseOrderEntity entity in Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status != OrderStatus.NEW && order.Items.WithAllChildren().Any(entry => entry.FixedVat == null)))
            {
                Log.Warn(string.Format("Items of order {0} require fixing vat.", entity.ToLogString()));
                using (var orderLock = entity.GetNewLockSilent())
                {
                    if (!orderLock.IsSuccessLock)
                    {
                        Log.Warn(string.Format("Failed to fix vat in order {0}. Couldn't get lock.", entity.ToLogString()));
                        continue;
                    }

                    // Checked again under the lock: an order that became NEW in the meantime is
                    // skipped and not saved.
                    if (entity.Status == OrderStatus.NEW)
                        continue;
                    // необходимо зафиксировать ндс и локальные налоги заново.

                    var orderBuilder = entity.CreateBuilder();

                    // ToList takes a snapshot before the loop fills FixedVat. A lazy query would
                    // count zero entries by the time the log line below reads Count.
                    var dishesWithUpgradedVat =
                        orderBuilder.Items.WithAllChildren().Where(entry => entry.FixedVat == null).ToList();
                    // Skipped without saving when another operation has already fixed every entry.
                    if (dishesWithUpgradedVat.Count == 0)
                        continue;

                    // Every entry of every root item is recomputed, not only the entries counted
                    // above. FixedVat and FixedLocalTaxes are overwritten even where they were
                    // already set.
                    foreach (var rootItemBuilder in orderBuilder.Items)
                    {
                        // The size is read once from the root item and used for the tax category
                        // of each of its children too.
                        IProductSize size = rootItemBuilder.TryGetOrderItemSize();
                        foreach (var dishEntry in rootItemBuilder.WithAllChildren())
                        {
                            // Prices, discounts and taxes are read from the stored entity, not the
                            // builder being edited, and are fetched again for each entry.
                            IOrderPrices prices = Services.PriceList.GetFixedOrderPrices(entity);
                            IReadOnlyCollection<IAppliedDiscountItem> discounts = entity.Discounts.FixedAppliedDiscounts;
                            IOrderTaxes taxes = Services.PriceList.GetFixedOrderTaxes(entity, prices, discounts);
                            ITaxCategory taxCategory = Services.PriceList.GetTaxCategory(dishEntry.Dish, size, orderBuilder.OrderType, null);
                            dishEntry.FixedVat = GetVatData(dishEntry, taxCategory, null);
                            // An existing value is kept. Only a missing one is taken from the
                            // current configuration.
                            dishEntry.FixedIncludeNdsInDishPrice = dishEntry.FixedIncludeNdsInDishPrice ?? Services.Config.IncludeNdsInDishPrice;
                            // Local taxes use the tax category from the fixed order taxes. The
                            // category fetched above only feeds the VAT data.
                            dishEntry.FixedLocalTaxes = GetLocalTaxesData(dishEntry, orderBuilder, taxes[dishEntry].TaxCategory, prices[dishEntry], orderBuilder.Discounts.FixedAppliedDiscounts, false);
                        }
                    }
                    // The count comes from the snapshot. For example, 3 of 5 entries lacking VAT
                    // logs 3, although all 5 entries were recomputed.
                    Log.Warn(string.Format("Vat for {0} items of order {1}, OrderStatus = {2} was successfully fixed.", dishesWithUpgradedVat.Count, orderBuilder.ToLogString(), orderBuilder.Status));
                    orderBuilder.ToBaseOrder().Save(false, orderLock.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Сбрасываем параметры АСБКО для незакрытых заказов, так как close операции нет и заказ не будет отправлен.
        /// CAFR-9279
        /// </summary>
        private void ResetVatInvoiceParametersForUnclosedOrders()
        {
            // Selects every order that is not closed and still carries vat invoice parameters,
            // whatever its other status.
            foreach (IBaseOrderEntity entity in Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status != OrderStatus.CLOSED && order.VatInvoiceParameters != null))
            {
                Log.Warn(string.Format("Order {0} requires reseting vatInvoice parameters.", entity.ToLogString()));
                using (var orderLock = entity.GetNewLockSilent())
                {
                    if (!orderLock.IsSuccessLock)
                    {
                        Log.Warn(string.Format("Failed to reset vatInvoice parameters in order {0}. Couldn't get lock.", entity.ToLogString()));
                        continue;
                    }

                    // An order that became closed between the query and the lock keeps its
                    // parameters.
                    if (entity.Status == OrderStatus.CLOSED)
                        continue;

                    var orderBuilder = entity.CreateBuilder();
                    orderBuilder.VatInvoiceParameters = null;

                    // Logs only the Id, unlike the other messages, which use ToLogString.
                    Log.Warn(string.Format("VatInvoice parameters in order {0} were successfully reset.", orderBuilder.Id));
                    orderBuilder.ToBaseOrder().Save(false, orderLock.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Сбрасываем гостевые, если они неактуальны
        /// </summary>
        /// <remarks>
        /// Реализацию и правила реализации скидки во время апгрейда проверить нельзя, поэтому удаляем для всех.
        /// </remarks>
        private void ClearGuestDiscounts()
        {
            // Only NEW orders are considered, and NeedClearGuestDiscounts filters them further.
            // The list is materialised so that the same entities are locked and then built.
            var ordersToUpgrade = Services.FrontEntities.GetAll<IBaseOrderEntity>(
                    order => order.Status == OrderStatus.NEW)
                .Where(o => o.NeedClearGuestDiscounts())
                .ToList();

            // Returns before taking a lock when there is nothing to clear.
            if (ordersToUpgrade.Count == 0)
                return;

            // One lock covers all selected orders. If it fails, none of them are changed and the
            // run returns.
            using (var @lock = Services.Locks.GetNewLockSilent(ordersToUpgrade))
            {
                if (!@lock.IsSuccessLock)
                {
                    Log.Warn("Failed to clear guest discounts in orders " + string.Join(", ", ordersToUpgrade.Select(o => o.ToLogString())) + ". Couldn't get lock.");
                    return;
                }

                // будем обновлять теже объекты, поэтому билдим сразу

                var ordersBuilders = ordersToUpgrade
                    .Select(o => o.CreateBuilder())
                    .Where(o => o.ClearGuestDiscountsIfNeed())
                    .ToList();

                // Only builders whose ClearGuestDiscountsIfNeed returned true are saved, all in
                // one call. ToList above makes that call run exactly once per order. The log line
                // below is written even when the list is empty.
                Services.FrontEntities.Save(ordersBuilders.Select(o => o.ToBaseOrder()).ToList(), @lock.LockedObjects);
                Log.Warn("Order " + string.Join(", ", ordersBuilders.Select(o => o.ToLogString())) + " guest discounts successful removed.");
            }
        }

        /// <summary>
        /// Исправляем тип кухонь для заказов, в которых (тип кухни) изменился
        /// </summary>
        private bool SetCookingPlaces()
        {
            // Получаем заказы, в которых были некорректные типы кухонь
            var ordersToUpgrade = Services.FrontEntities.GetAll<IBaseOrderEntity>()
                .Where(order => order.Items.Any(CookingPlaceFixRequired))
                .ToList();

            // The query is not rechecked under the lock. Instead the items are filtered again on
            // the builder below.
            foreach (var entity in ordersToUpgrade)
            {
                Log.Warn(String.Format("Order {0} requires fixing cooking place type.", entity.ToLogString()));

                using (var orderLock = entity.GetNewLockSilent())
                {
                    if (!orderLock.IsSuccessLock)
                    {
                        Log.Warn(String.Format("Failed to fix cooking place type in order {0}. Couldn't get lock.",
                                               entity.ToLogString()));
                        continue;
                    }
                
                    var orderBuilder = entity.CreateBuilder();
                    
                    // Only root items are checked, not their children, and only dish entries are
                    // kept. They are then split into product items and time-pay service items.
                    var dishesWithUpgradedCookingPlace =
                        orderBuilder.Items.Where(CookingPlaceFixRequired).OfType<IDishOrderEntryBuilder>().ToList();

                    // Skipped without saving when nothing needs fixing once the order is locked.
                    if (dishesWithUpgradedCookingPlace.Count == 0)
                        continue;
                    
                    // The product item and all of its simple modifiers, group modifiers and choice
                    // binding entries get the same type and cooking place, taken from the parent
                    // dish.
                    foreach (var item in dishesWithUpgradedCookingPlace.OfType<IProductOrderItemBuilder>())
                    {
                        var type = item.Dish.CookingPlaceType;
                        // Returning false abandons the whole run. The lock is released by the
                        // using block, and this order's changes so far are not saved.
                        if (CookingPlaceTypeIsNull(type, orderBuilder.Number, orderBuilder.Id, item.GetName()))
                            return false;

                        // The cooking place is resolved in the order's own restaurant section, for
                        // the given type and dish.
                        var cookingPlace = orderBuilder.RestaurantSection.GetCookingPlaceByTypeAndProduct(type, item.Dish);
                        if (CookingPlaceTypeIsNull(cookingPlace, orderBuilder.Number, orderBuilder.Id, item.GetName(), type.Name))
                            return false;

                        UpgradeCookingPlace(item, type, cookingPlace);

                        // UpgradeCookingPlace returns a replacement modifier, so it is written
                        // back by index. A null replacement aborts the run.
                        for (int i = 0; i < item.FixedSimpleModifiers.Count; ++i)
                        {
                            var modifier = UpgradeCookingPlace(item.FixedSimpleModifiers[i], type, cookingPlace, orderBuilder);
                            if (modifier == null) return false;
                            item.FixedSimpleModifiers[i] = modifier;
                        }
                        for (int i = 0; i < item.FixedGroupModifiers.Count; ++i)
                        {
                            var groupModifier = item.FixedGroupModifiers[i];
                            // The bindings are rebuilt into a new list, and the group binding is
                            // recreated from the old group and that list.
                            var bindings = new List<IFixedChildChoiceBinding>();
                            foreach (var binding in groupModifier.ChildBindings)
                            {
                                var modifier = UpgradeCookingPlace(binding, type, cookingPlace, orderBuilder);
                                if (modifier == null) return false;
                                bindings.Add(modifier);
                            }
                            item.FixedGroupModifiers[i] = new Brarovo.CashServer.Data.Orders.
                                FixedGroupChoiceBinding(groupModifier, bindings);
                        }
                        // An entry without a parent group modifier uses its simple binding,
                        // otherwise its child binding. Only one is upgraded, and the other stays
                        // null in the new entry.
                        for (int i = 0; i < item.ChoiceBindingEntries.Count; ++i)
                        {
                            var entryBuilder = item.ChoiceBindingEntries[i];
                            IFixedChildChoiceBinding childBinding = null;
                            IFixedSimpleChoiceBinding simpleBinding = null;
                            if (entryBuilder.ParentGroupModifer == null)
                                simpleBinding = UpgradeCookingPlace(entryBuilder.SimpleChoiceBinding, type, cookingPlace, orderBuilder);
                            else
                                childBinding = UpgradeCookingPlace(entryBuilder.ChildChoiceBinding, type, cookingPlace, orderBuilder);
                            // Both are null only when the one upgrade that ran failed, which
                            // aborts the run.
                            if (childBinding == null && simpleBinding == null) return false;
                            // The new entry keeps the Id, dish, parent group modifier and rank of
                            // the old one and also receives the old builder.
                            item.ChoiceBindingEntries[i] = new Brarovo.CashServer.EntityBuilders.Orders.ChoiceBindingEntryBuilder(
                                entryBuilder.Id,
                                entryBuilder.Dish,
                                entryBuilder.ParentGroupModifer,
                                childBinding,
                                simpleBinding,
                                entryBuilder.Rank,
                                entryBuilder
                                );
                        }
                    }
                    // Time-pay service items have only the item itself upgraded, with no modifier
                    // handling.
                    foreach (var item in dishesWithUpgradedCookingPlace.OfType<ITimePayServiceOrderItemBuilder>())
                    {
                        var type = item.Dish.CookingPlaceType;
                        if (CookingPlaceTypeIsNull(type, orderBuilder.Number, orderBuilder.Id, item.GetName()))
                            return false;

                        var cookingPlace = orderBuilder.RestaurantSection.GetCookingPlaceByTypeAndProduct(type, item.Dish);
                        if (CookingPlaceTypeIsNull(cookingPlace, orderBuilder.Number, orderBuilder.Id, item.GetName(), type.Name))
                            return false;

                        UpgradeCookingPlace(item, type, cookingPlace);
                    }

                    Log.Warn(String.Format("Applied cooking place type in order {0} was successfully fixed.", orderBuilder.ToLogString()));

                    // Saved only after every item of the order succeeded, so an abort above leaves
                    // this order unchanged.
                    orderBuilder.ToBaseOrder().Save(false, orderLock.LockedObjects);
                }
            }
            // Reached when each order was fixed, skipped for a failed lock, or had nothing to fix.
            return true;
        }

        #endregion
    }
}
