/*
 * Applies changes to orders that are being edited through builders. Deletion validates the order,
 * costs and removes its included items, then either closes it with a zero payment or returns a
 * fiscal cheque, saves events, marks it deleted and saves it under the lock token. Other
 * operations change the waiter, tables, section and order type (fast food, table service, tab) on
 * the builder. They also mark items as printed in a service cheque and set or clear cooking,
 * packing and serving times. Builders are changed in place, and of the methods here only
 * DeleteOrder saves the order itself.
 */
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System.Linq;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.CashServer.Services.Exceptions;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using static System.FormattableString;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Returns the result of FastOrderClose when the zero-payment regional feature is allowed,
        /// and true otherwise; refusals are reported by throwing. Prices, discounts and taxes are
        /// computed while the items are still included, and entries are costed before RemoveItems
        /// runs, so the accumulated deleted amount and sum reflect the items present at deletion
        /// time.
        /// </summary>
        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public bool DeleteOrder(IBaseOrderBuilder orderBuilder, DeliveryCancellationParams deliveryCancellation, ILockedObjectsToken token, IUser cashier, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, Action<string> changeProgressBarMessage, CallerDeterminator determinator, bool suggestRepeatOnError, bool deletingAfterServiceOrderItemProcessingFailed = false, ICafeSession session = null, bool doActionBeforeDelete = true, ICashRegister receiptCashRegister = null)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (token == null)
                throw new ArgumentNullException("token");
            if (cashier == null)
                throw new ArgumentNullException("cashier");

            // This runs before the printed-item and prepay checks, so it has already happened when
            // one of those checks then throws.
            if (doActionBeforeDelete)
                ActionOnBeforeDelete(orderBuilder, cashier, changeProgressBarMessage);

            Log.Debug(Invariant($"Deleting order {orderBuilder.ToLogString()} in status {orderBuilder.Status}."));

            var orderItems = orderBuilder.Items;
            // Only printed items that are not deleted block the deletion; a printed item that was
            // already deleted does not count.
            if (orderItems.Any(item => item.PrintTime.HasValue && !item.IsDeleted()))
                throw new BrarovoException("Can't delete order with printed items.");

            // Any nonzero prepay sum blocks deletion, whether it is positive or negative.
            if (orderBuilder.GetPrepaySum() != 0)
                throw new BrarovoException($"Can't delete order with prepay, prepay sum = {orderBuilder.GetPrepaySum()}.");

            // The deleted event is fired before pricing, removal and saving, so it has already
            // gone out if a later step throws.
            OrderEventHelper.FireOrderDeleted(orderBuilder);

            // Discounts are applied on top of the computed prices, and taxes need both; ToList
            // enumerates the discounts once for the tax calculation.
            IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            List<IAppliedDiscountItem> appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
            IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscountItems);

            // Every included entry is passed to NewEntryDeleted, which is each non-deleted item
            // with its included children. NewEntryDeleted adds the entry's amount and its cost
            // from orderPrices to the builder's deleted-new-item totals.
            GetIncludedEntries(orderBuilder).ForEach(entry => NewEntryDeleted(orderBuilder, entry, orderPrices));

            // The list is materialized, so the same items go to the API extensions and to
            // RemoveItems.
            var removedItems = GetIncludedItems(orderBuilder).ToList();
            Services.ApiExtensions.ActionOnBeforeDeleteNonPrintedItem(orderBuilder, removedItems.Select(i => i.Id).ToArray(), cashier);

            RemoveItems(orderBuilder, removedItems, true);

            // When this feature is allowed, the order is closed through FastOrderClose instead.
            // The return cheque, event saving, status change and save further down are then not
            // run by this method.
            if (Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.DELETE_ORDERS_USING_ZERO_PAYMENT))
            {
                Log.Debug("Closing order " + orderBuilder.ToLogString() + " with zero payment.");

                // No cash register is passed when the config splits orders between cash registers;
                // otherwise the default local cash register is used.
                return FastOrderClose(orderBuilder,
                    cashier,
                    permissionChecker,
                    backgroundRunner,
                    deliveryCancellation,
                    token,
                    null,
                    Services.Config.NeedSplitOrderBetweenCashRegisters ? null : Services.LocalDevices.DefaultCashRegister,
                    determinator,
                    suggestRepeatOnError,
                    changeProgressBarMessage,
                    orderBuilder.ChequeAdditionalInfo);
            }

            // Only BrarovoException from the return cheque is caught and rethrown as
            // DeleteOperationException with the localized cash register error prefix; other
            // exception types propagate unchanged.
            try
            {
                ReturnChequeForFiscalizedBeforePaymentOrderIfRequired(orderBuilder, token, cashier, orderPrices, orderTaxes,
                    determinator, receiptCashRegister, changeProgressBarMessage);
            }
            catch (BrarovoException exception)
            {
                Log.Warn("Block delete operation for order " + orderBuilder.ToLogString() + ": “" + CashServerLocalResources.CashRegisterError +
                         ": " + exception.Message + "”.");
                throw new DeleteOperationException(CashServerLocalResources.CashRegisterError + ": " + exception.Message);
            }

            // Events are saved only outside the after-failure path and only if the order had
            // current items, removed items or a prepayment; an order that never held anything
            // skips them.
            if (!deletingAfterServiceOrderItemProcessingFailed && (orderItems.Count > 0 || orderBuilder.RemovedOrderItems.Count > 0 || orderBuilder.WasPrepaid))
            {
                SaveEventsForDeletedOrderOrMarkAsDelayedDeletion(orderBuilder, cashier, orderPrices, orderTaxes, session);
            }

            ChangeOrderStatusToDeleted(orderBuilder, deliveryCancellation, cashier, _serviceProvider);

            // The order is saved only after the status change, using the caller's lock token.
            orderBuilder.ToBaseOrder().Save(token);

            return true;
        }

        /// <summary>
        /// Deletes the order as DeleteOrder does but saves no session events for it (the plug-ins'
        /// deletion that hides the items from OLAP): the deletion that follows a failed service
        /// order item processing is the one that skips them. No one is asked for permissions.
        /// </summary>
        public void DeleteOrderWithoutEvents(IBaseOrderEntity order, ILockedObjectsToken lockedObjects, IUser user,
            CallerDeterminator determinator, DeliveryCancellationParams deliveryCancellation = null)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // A silent permission checker for the same user, a silent runner and a silent progress
            // action are used, and no repeat is suggested on error. Passing
            // deletingAfterServiceOrderItemProcessingFailed as true is what skips the event-saving
            // branch of DeleteOrder.
            DeleteOrder(order.CreateBuilder(), deliveryCancellation, lockedObjects, user, new SilentPermissionChecker(user),
                ServiceBackgroundRunner.Silent, ServiceBackgroundRunner.SilentAction, determinator, suggestRepeatOnError: false,
                deletingAfterServiceOrderItemProcessingFailed: true);
        }

        /// <summary>
        /// Returns order.Items filtered by WhereNotDeleted, without copying them first.
        /// </summary>
        public IEnumerable<IRootOrderItem> GetIncludedItems([NotNull] IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return order.Items.WhereNotDeleted();
        }

        /// <summary>
        /// Unlike the IBaseOrder overload, this one copies the non-deleted items into a new list,
        /// so later changes to the builder's items do not alter the returned sequence.
        /// </summary>
        public IEnumerable<IRootOrderItemBuilder> GetIncludedItems(IBaseOrderBuilder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return order.Items.WhereNotDeleted().ToList();
        }

        /// <summary>
        /// Flattens each included item with WithIncludedChildren. The item list is taken when this
        /// is called, while the SelectMany itself runs lazily.
        /// </summary>
        public IEnumerable<IDishOrderEntryBuilder> GetIncludedEntries(IBaseOrderBuilder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren());
        }

        /// <summary>
        /// An item counts as not printed when it has no PrintTime; deleted items are already
        /// excluded by GetIncludedItems.
        /// </summary>
        public IEnumerable<IRootOrderItemBuilder> GetNotPrintedItems(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            return GetIncludedItems(orderBuilder).Where(orderItem => !orderItem.PrintTime.HasValue);
        }

        /// <summary>
        /// Assigns newWaiter only when the order has no waiter and returns true in that case; an
        /// existing waiter is never replaced, and false is returned.
        /// </summary>
        public bool EnsureWaiter(IBaseOrderBuilder orderBuilder, IUser newWaiter)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (newWaiter == null)
                throw new ArgumentNullException("newWaiter");

            if (orderBuilder.Waiter == null)
            {
                Log.Info(string.Format("Changing waiter from 'null' to {0}.", newWaiter));
                orderBuilder.Waiter = newWaiter;

                return true;
            }

            return false;
        }


        /// <summary>
        /// orderPrices is not null-checked and is expected to hold a price for orderEntry. For
        /// example, totals of 1 and 100 followed by an entry of amount 2 and cost 300 become 3 and
        /// 400.
        /// </summary>
        public void NewEntryDeleted(IBaseOrderBuilder orderBuilder, IDishOrderEntry orderEntry, IOrderPrices orderPrices)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (orderEntry == null)
                throw new ArgumentNullException("orderEntry");

            orderBuilder.DeletedNewItemsAmount += orderEntry.Amount;
            orderBuilder.DeletedNewItemsSum += orderPrices[orderEntry].Cost;
        }

        /// <summary>
        /// The component takes its category from the new product, and its modifier binding
        /// additions are reset from the product's modifier schema additions.
        /// </summary>
        public void ReplaceCompoundItemComponentProduct(ICompoundItemComponentBuilder component, IProduct product)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (product == null)
                throw new ArgumentNullException("product");

            component.Dish = product;
            component.Category = product.Category;
            component.ModifierBindingAdditions.Set(product.ModifierSchemaAdditions);
        }

        /// <summary>
        /// newWaiter may be null, which clears the waiter and leaves PositionInWaiterOrders
        /// unchanged. The move event is fired before the assignment, so the builder still holds the
        /// old waiter at that point.
        /// </summary>
        public void ChangeWaiter(IBaseOrderBuilder orderBuilder, IUser newWaiter, bool resetItemWaiters = false)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            Services.FrontEvents.FireOrderMoveToNewWaiter(orderBuilder, newWaiter);

            orderBuilder.Waiter = newWaiter;

            if (newWaiter != null)
                orderBuilder.PositionInWaiterOrders = GetFreeWaiterPosition(newWaiter);
            // When requested, every item, including deleted ones, gets the new waiter, even if it
            // is null.
            if (resetItemWaiters)
                orderBuilder.Items.ForEach(item => item.Waiter = newWaiter);
        }


        public void ResetLastChangeTimeByWaiterToNow(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            // Uses local time from DateTime.Now, not UTC.
            orderBuilder.LastChangeTimeByWaiter = DateTime.Now;
        }

        public void ChangeOrderPosition(IBaseOrderBuilder orderBuilder, int newPositionsAtWaiterOrders)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            // The position is stored as given, with no range or uniqueness check.
            orderBuilder.PositionInWaiterOrders = newPositionsAtWaiterOrders;
        }

        public void SetOpenPrice(decimal price, IProductOrderItemBuilder orderItemBuilder)
        {
            if (orderItemBuilder == null)
                throw new ArgumentNullException("orderItemBuilder");

            // OpenPrice and PredefinedPrice are both set to the same value.
            orderItemBuilder.OpenPrice = price;
            orderItemBuilder.PredefinedPrice = price;
        }

        public void ChangeOrderTables(IBaseOrderBuilder orderBuilder, TablesList tablesList, IReadOnlyDictionary<IProduct, (IRestaurantSection CurrentSection, IReadOnlyList<IRestaurantSection> AvailibleSections)> cookingPlaceDictionary)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (tablesList == null)
                throw new ArgumentNullException("tablesList");

            Services.FrontEvents.FireOrderMoveToNewTable(orderBuilder, tablesList.First);

            // The target section is the first non-deleted section that contains the first table of
            // the new list.
            var targetSection = Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>().FirstOrDefault(s => s.HasTable(tablesList.First));
            // If no section holds that table, or the order is already in it, the section, the
            // default price category and the cooking places stay unchanged.
            if (targetSection != null && !orderBuilder.RestaurantSection.Equals(targetSection))
            {
                orderBuilder.RestaurantSection = targetSection;
                orderBuilder.DefaultPriceCategory = targetSection.DefaultPriceCategory;

                UpgradeCookingPlaces(orderBuilder.Items, cookingPlaceDictionary);
            }

            // The previous first table is read before the tables are replaced, so the table change
            // cheque can refer to it.
            var oldTable = orderBuilder.Tables.First();
            orderBuilder.Tables = tablesList;

            PrintTableChangeCheque(orderBuilder, oldTable);
        }

        public bool ConvertToTableServiceOrderIfNeed(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            // Returns false without changes for any order that is not fast food.
            if (!orderBuilder.IsFastFoodOrder())
                return false;

            var tabNameLogString = orderBuilder.TabName == null ? string.Empty : "marked as a tab \"" + orderBuilder.TabName + "\" ";

            Log.Debug(Invariant($"Converting FastFood order #{orderBuilder.Number} ({orderBuilder.Id}) {tabNameLogString}to TableService order."));

            ((ICommonOrderBuilder)orderBuilder).OwnerTerminalId = null;
            orderBuilder.TabName = null;

            // Guests[0] requires at least one guest. Only that guest is renamed, and only if its
            // name is blank.
            var guestBuilder = orderBuilder.Guests[0];
            if (guestBuilder.Name.IsNullOrWhiteSpace())
                RenameGuest(orderBuilder, guestBuilder.Id, orderBuilder.GenerateNewGuestName());

            return true;
        }

        private void ConvertToFastFoodOrderIfNeed(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            // Only table service orders are converted; other orders are left untouched.
            if (!orderBuilder.IsTableServiceOrder())
                return;

            Log.Debug(Invariant($"Converting TableService order #{orderBuilder.Number} ({orderBuilder.Id}) to FastFood order."));

            // The client is unbound before the order is tied to the local terminal as its owner.
            UnbindFromClient(orderBuilder);
            ((ICommonOrderBuilder)orderBuilder).OwnerTerminalId = ServiceFactory.Instance.LocalDevices.LocalTerminal.Id;
        }

        public void SetOrderAsTab(IBaseOrderBuilder orderBuilder, string tabName)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            // A whitespace-only name is also rejected, with ArgumentNullException.
            if (tabName.IsNullOrWhiteSpace())
                throw new ArgumentNullException("tabName");

            // A table service order is converted first; an order that is neither table service nor
            // fast food keeps its type and just gets the tab name.
            ConvertToFastFoodOrderIfNeed(orderBuilder);

            orderBuilder.TabName = tabName;

            Log.Debug(Invariant($"Order #{orderBuilder.Number} ({orderBuilder.Id}) marked as a tab \"{tabName}\"."));
        }

        private void FireServiceChequePrintEventFor(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> itemsToPrint, IUser user = null)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (itemsToPrint == null)
                throw new ArgumentNullException("itemsToPrint");

            // Nothing is logged or priced for an empty list.
            if (itemsToPrint.IsEmpty())
                return;

            Log.Debug("Printing order items");

            // Prices are computed for the whole order, then each item is flattened into linear
            // event entries with them.
            IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
            var linearItems = itemsToPrint.SelectMany(item => item.GetLinearEventEntries(orderPrices)).ToList();

            OrderEventHelper.FireServiceChequeForDishesPrinted(order, linearItems, false, user);
        }

        public void SetItemsPrintedInServiceCheque(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems, IUser user = null)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (orderItems == null)
                throw new ArgumentNullException("orderItems");

            var commonOrderItems = new List<IRootOrderItemBuilder>();
            var cookingOrderItems = new List<ICookingOrderItemBuilder>();

            foreach (var orderItem in orderItems)
            {
                // All items are checked before anything is marked, so one already printed item
                // leaves every item in the call unmarked.
                if (orderItem.PrintTime.HasValue)
                    throw new ArgumentException(
                        Invariant($"Item {orderItem.Id} from order {orderBuilder.Number} ({orderBuilder.Id}) is already printed"));

                commonOrderItems.Add(orderItem);

                var cookingItem = orderItem as ICookingOrderItemBuilder;
                // A cooking item is started only if its cooking has not started yet and
                // GetMixGroupCourse over the order's cooking items returns less than 2 for it.
                if (cookingItem != null)
                    if (!cookingItem.CookingStartTime.HasValue)
                        if (GetMixGroupCourse(orderBuilder.Items.OfType<ICookingOrderItemBuilder>(), cookingItem) < 2)
                            cookingOrderItems.Add(cookingItem);
            }

            // The empty check comes after the loop, so an empty input only fails here.
            if (commonOrderItems.Count == 0)
                throw new ArgumentException("Items sequence is empty.", "orderItems");

            Log.Debug("Service cheque print");
            MarkPrintedAndSetCookingStarted(orderBuilder, commonOrderItems, cookingOrderItems, false, user);
        }

        public void SetCookingStarted(ICookingOrderItemBuilder orderItem, DateTime time, bool isTimePeak, bool cookingStartedByWaiter)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // The first start time wins. Later calls change neither the time, the waiter flag nor
            // the required time.
            if (orderItem.CookingStartTime.HasValue)
                return;

            orderItem.CookingStartTime = time;
            orderItem.CookingStartedByWaiter = cookingStartedByWaiter;

            SetCookingRequiredTime(orderItem, isTimePeak);
        }

        public void SetCookingFinishTime(ICookingOrderItemBuilder orderItem,
            DateTime? cookingFinishTime,
            bool byUser)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // A non-null finish time needs a start time. Passing null clears the finish time along
            // with any serve and packed times.
            if (cookingFinishTime != null)
            {
                if (orderItem.CookingStartTime == null)
                    throw new InvalidOperationException("Cooking of item is not started");

                orderItem.CookingFinishTime = cookingFinishTime;
            }
            else
            {
                orderItem.CookingFinishTime = null;

                if (orderItem.ServeTime != null)
                {
                    orderItem.ServeTime = null;
                    // The by-user flag is updated only when a serve time was actually cleared.
                    orderItem.ServedOrUnservedByUser = byUser;
                }

                if (orderItem.PackedTime != null)
                    orderItem.PackedTime = null;
            }
        }

        public void SetPackedTime(ICookingOrderItemBuilder orderItem, DateTime? packedTime)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            // A packed time also needs a start time. Clearing it leaves CookingFinishTime as it is
            // but clears any serve time.
            if (packedTime != null)
            {
                if (orderItem.CookingStartTime == null)
                    throw new InvalidOperationException("Cooking of item is not started");

                orderItem.PackedTime = packedTime;
            }
            else
            {
                orderItem.PackedTime = null;

                if (orderItem.ServeTime != null)
                {
                    orderItem.ServeTime = null;
                    // Unlike SetCookingFinishTime, this always records the unserving as done by a
                    // user.
                    orderItem.ServedOrUnservedByUser = true;
                }
            }
        }
    }
}
