/*
 * Creates and opens orders from the UI. It finds the group order and guest count for tables,
 * creates a fast-food order and navigates to it, validates tables and chooses a waiter. It also
 * swaps a placeholder waiter on a locked order for a real one. The public OpenOrder overloads all
 * lead into the private one, which gathers the permissions the candidate orders need and prompts
 * for them. It then either pays bills, opens the orders, or falls back to creating a new order.
 * Lock holders are disposed by using blocks once the work done under the lock ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.PrintingDocuments;
using Brarovo.CashServer.Services.Security;
using Brarovo.Data;
using Brarovo.Deployment;
using IxteMex.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using ResourceTableViews = IxteMex.Localization.Resources.TableViewsLocalResources;
using Brarovo.CashServer.Services.Data.PrintingDocuments;
using IxteMex.Common.BusinessObjectsExport;
using IxteMex.Common.Printing.Processing;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Units;
using Brarovo.HotkeySettings;
using Brarovo.Licensing;
using Brarovo.PermissionSettings;
using Brarovo.TempStorages;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Returns null when the section does not keep additional orders. Otherwise it returns the
        /// group of the newest opened order on any selected table, or failing that the newest
        /// closed one, or null when neither exists.
        /// </summary>
        private static Pair<OrderIdAndNum, int>? GetGroupOrderInfoAndGuestsCount(TableModelsList selectedTables)
        {
            if(!selectedTables.Section.RestaurantSection.KeepAdditionalOrder) return null;
            // A hash set keeps each per-order table check a constant-time lookup.
            var tablesSet = selectedTables.Select(t => t.Table).ToHashSet();

            // Opened orders are searched first, so an opened order wins even if a closed order on
            // the same tables is newer; OrderBy plus LastOrDefault picks the latest OpenTime.
            var openedOrder = ModelFactory.AllOrders.OpenedOrders
                .Where(x => x.Tables.Any(t => tablesSet.Contains(t.Table)))
                .OrderBy(x => x.OpenTime)
                .LastOrDefault();
            // An order outside any group becomes its own group head through its id and number,
            // paired with its initial guest count.
            if (openedOrder != null)
                return Tuples.Pair(openedOrder.BaseOrder.GroupOrderInfo ?? new OrderIdAndNum(openedOrder.Id, openedOrder.Number),
                                   openedOrder.InitialGuestCount);

            var closedOrder = ModelFactory.AllOrders.ClosedOrders
                .Where(x => x.Tables.Any(t => tablesSet.Contains(t.Table)))
                .OrderBy(o => o.CloseTime)
                .LastOrDefault();
            // For a closed order the guest count is the group's maximum, not that order's initial
            // count.
            if (closedOrder != null)
                return Tuples.Pair(closedOrder.BaseOrder.GroupOrderInfo ?? new OrderIdAndNum(closedOrder.Id, closedOrder.Number),
                                   closedOrder.BaseOrder.GetMaxGuestsCountInGroup());

            return null;
        }

        #region Создание заказа

        /// <summary>
        /// Forwards to the longer overload with its extra boolean set to true.
        /// </summary>
        public virtual ILockHolder<IBaseOrderEntity> TryAddOrder(TableModelsList selectedTables, IWaiterModel selectedWaiter, int selectedPosition, int? guestCount,
                                                      bool isBanquet, IProfiler profiler)
        {
            return TryAddOrder(selectedTables, selectedWaiter, selectedPosition, guestCount, isBanquet, true, profiler);
        }

        /// <summary>
        /// Builds the order on the default table's section. It checks the right to open for another
        /// waiter, then asks for a guest name or enforces the open-order limits, then chooses a
        /// type, creates the order and opens the fast-food edit screen.
        /// </summary>
        public void AddFastFoodOrderAndNavigate(bool needTab = false, IWaiterModel selectedWaiter = null, int selectedPosition = -1)
        {
            var section = Services.Orders.GetDefaultTable().GetSection();

            // проверка возможности создания заказа на чужом официанте
            if(selectedWaiter != null
               && !selectedWaiter.IsCurrentUser
               && !section.WaiterCanOpenOthersOrders
               && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, selectedWaiter.User)
               && MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES) == null)
                return;

            string guestName = null;

            // запрашиваем имя посетителя
            if (needTab)
            {
                // Cancelling the keyboard returns null and ends the method. The tab path skips the
                // order-count and empty-order limits below.
                guestName = MessageBox.ShowKeyboardWithCancel(OrderScreenLocalResources.GuestName, false, string.Empty, CommonConstants.MaxGuestNameLength);
                if (guestName == null) return;
            }
            else
            {
                // The limits count only open orders matching the fast-food filter.
                var openedFastFoodOrders = AllOrders.CurrentOpenedOrders.Where(orderInfo => orderInfo.FastFoodOpenedOrdersFilter()).ToList();

                // запрещаем создавать заказ, если его количество уже максимально разрешенное
                if (openedFastFoodOrders.Count >= Math.Max(Services.Config.CashServerConfig.NewOrderMaxCount, 1))
                    throw new InvalidOperationException("Can't create new order: orders count greater than or equal to newOrderMaxCount config parameter value.");
                // запрещаем создавать новый заказ, если существует заказ без блюд
                if (openedFastFoodOrders.Any(o => !o.HaveNotDeletedProducts))
                    throw new InvalidOperationException("Can't create new order: single order without products already exists.");
            }

            var type = GetOrderTypeForNewRegularOrder(section);
            // An empty type means none was chosen, and the method leaves without a message.
            if (type.IsEmpty) return;

            ILockHolder<IBaseOrderBuilder> lockHolder;
            try
            {
                lockHolder = AllOrders.CreateDefaultFastFoodOrder(type.Value, guestName, selectedWaiter, selectedPosition);
            }
            catch (BrarovoException ex)
            {
                // A creation failure is shown to the user and the UI is locked before returning.
                MessageBox.ShowError(ex.Message);
                ViewManager.LockUI();
                return;
            }

            // A failed lock ends the method without navigating.
            if (!lockHolder.IsSuccessLock) return;

            // The lock holder is disposed after the navigation call returns, while its locked
            // objects are handed to the edit screen.
            using (lockHolder)
                ViewManager.NavigateToOrderEditFastFood(lockHolder.Target.Id, lockHolder.LockedObjects, true);
        }



        /// <summary>
        /// Returns false, after showing an error, when the table is deleted or belongs to any
        /// deleted section.
        /// </summary>
        private static bool CheckTable(ITable table)
        {
            if (table.Deleted)
            {
                MessageBox.ShowError(ResourceTableViews.UnableToCreateOrderOnDeletedTable);
                return false;
            }

            // Every section is scanned, since the table itself carries no link to its section
            // here.
            var section = Services.ServerEntities.GetAll<IRestaurantSection>()
                .FirstOrDefault(x => x.HasTable(table) && x.Deleted);
            if (section != null) // таблица была на удаленной секции
            {
                MessageBox.ShowError(ResourceTableViews.UnableToCreateOrderOnDeletedSection);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the waiter for a new order, or null to abort. With tables that already have
        /// orders and the multiple-order check on, a user lacking the permission must pass a prompt
        /// first.
        /// </summary>
        private static IWaiterModel GetWaiterForOrder(TableModelsList selectedTables, IWaiterModel selectedWaiter, bool checkMultipleOrdersOnTable = true)
        {
            // вводим ограничения на количество открытых заказов на столе
            if (selectedTables.SelectMany(table => table.Orders).Any() && checkMultipleOrdersOnTable &&
                CurrentUser != null && !CurrentUser.Allowed(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE)
                && MessageBox.ShowCheckPermission(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE) == null)
                return null;

            // The null-waiter placeholder is returned as is, but only after the multiple-order
            // check above.
            if (selectedWaiter == ModelFactory.NullWaiter)
                return selectedWaiter;

            // Если официанта нет
            if (selectedWaiter == null || selectedWaiter.IsCurrentUser)
            {
                // A user who may hold orders gets the selected waiter, which here is the current
                // user, or the model looked up by the current user's id when none was selected.
                if (CurrentUser != null && CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS))
                    return selectedWaiter ?? ModelFactory.GetWaiterById(CurrentUser.Id);

                // Otherwise a waiter is searched for, but only if the section lets waiters open
                // others' orders or the permission prompt succeeds.
                if (selectedTables.Section.RestaurantSection.WaiterCanOpenOthersOrders ||
                    MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES) != null)
                    return Controllers.GetWaiterOperations().SearchWaiter();

                return null;
            }

            // Если официант есть
            if (selectedTables.Section.RestaurantSection.WaiterCanOpenOthersOrders ||
                MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES) != null)
            {
                // A selected waiter whose user is missing or may not hold orders is replaced
                // through a search.
                if (selectedWaiter.User == null || !selectedWaiter.User.Allowed(Permission.CAN_HAVE_ORDERS))
                    return Controllers.GetWaiterOperations().SearchWaiter();
                return selectedWaiter;
            }

            // Null when neither the section setting nor the permission prompt allows using another
            // waiter.
            return null;
        }
        #endregion

        /// <summary>
        /// Returns true at once for a real waiter. For the placeholder it locks the order and picks
        /// a waiter as for a new order with none selected. It then changes and saves the waiter
        /// under the same token, returning false on a failed lock or no waiter.
        /// </summary>
        public bool EnsureOrderRealWaiter(IOrderModel orderModel, ILockedObjectsToken token, bool checkMultipleOrdersOnTable)
        {
            if (orderModel == null)
                throw new ArgumentNullException(nameof(orderModel));
            if (orderModel.Waiter != ModelFactory.NullWaiter)
                return true;

            using (var lockHolder = orderModel.GetLock(token))
            {
                if (!lockHolder.IsSuccessLock)
                    return false;
                var tableModels = new TableModelsList(orderModel.Tables);
                var waiter = GetWaiterForOrder(tableModels, null, checkMultipleOrdersOnTable);
                if (waiter == null)
                    return false;
                Services.Orders.ChangeWaiter(orderModel.Builder, waiter.User, true);
                orderModel.Save(token);
                return true;
            }
        }

        /// <summary>
        /// Opens with the client card check turned off.
        /// </summary>
        public void OpenCardBoundOrder(Guid orderId, ILockedObjectsToken token)
        {
            OpenOrder(AllOrders.TryGetOpenedOrderInfoById(orderId).AsSequence().ToList(), false, token);
        }

        public void OpenOrder(IOpenedOrderInfoModel order, ILockedObjectsToken token)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // A single order is wrapped into a one-element set so the set overload handles it.
            OpenOrder(new[] {order}, token);
        }

        public void OpenOrder(IReadOnlyCollection<IOpenedOrderInfoModel> candidateOrders, ILockedObjectsToken token, TableModelsList selectedTables = null)
        {
            // Public callers always get the client card check.
            OpenOrder(candidateOrders, true, token, selectedTables);
        }

        private void OpenOrder(IReadOnlyCollection<IOpenedOrderInfoModel> candidateOrders, bool checkClientCard, ILockedObjectsToken token,
                               TableModelsList selectedTables = null)
        {
            if (candidateOrders == null)
                throw new ArgumentNullException(nameof(candidateOrders));
            if (candidateOrders.Count == 0)
                throw new ArgumentException(@"Candidate orders set is empty", nameof(candidateOrders));

            // The profiler is cancelled only when payment succeeds, so that path is not recorded
            // as an order open.
            using (var p = Profiler.Start("Order.Open"))
            {
                var canAuthPayment = !Services.LocalDevices.IsWaiterStation && candidateOrders.Any(o => o.IsBill);
                var ownOrder = candidateOrders.Any(o => o.Waiter.IsCurrentUser);
                var notOwnOrder = candidateOrders.Any(o => !o.Waiter.IsCurrentUser);
                var checkPermissions = new List<Permission>();

                if (canAuthPayment) checkPermissions.Add(Permission.CAN_AUTH_PAYMENT);
                if (ownOrder) checkPermissions.Add(Permission.CAN_HAVE_ORDERS);

                // When no bill can be paid here and no order is the user's own, online mode opens
                // others' orders directly without any prompt.
                if (notOwnOrder && !checkPermissions.Any() && Routine == CashServerRoutine.Online)
                {
                    TryToOpenOrder(candidateOrders, false, checkClientCard, token);
                    return;
                }

                // The user can be replaced below by whoever passes the permission prompt, and
                // later checks use that user.
                var user = CurrentUser;
                var cashierHasPremiumPermission =
                    notOwnOrder
                    && user.Allowed(Permission.CAN_HAVE_ORDERS, Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);

                if(!cashierHasPremiumPermission)
                {
                    // The others-tables permission is demanded only outside online mode, using the
                    // first candidate's section for all candidates, and only if some order belongs
                    // to a waiter outside the user's team.
                    if (notOwnOrder && Routine != CashServerRoutine.Online &&
                        !candidateOrders.First().Section.RestaurantSection.WaiterCanOpenOthersOrders
                        && candidateOrders.Any(x => !x.Waiter.IsCurrentUser && !WaiterTeamHelper.IsSameWaiterTeam(user, x.Waiter.User)))
                        checkPermissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);

                    // A cancelled prompt returns null and aborts the open.
                    var authData = MessageBox.ShowCheckPermissions(checkPermissions);
                    if (authData == null) return;
                    user = authData.User;
                }

                // Only bill orders are offered for payment; if payment fails the method falls
                // through to opening.
                if (canAuthPayment && user.Allowed(Permission.CAN_AUTH_PAYMENT))
                {
                    if (TryToPayOrder(candidateOrders.Where(o => o.IsBill), checkClientCard, token))
                    {
                        p.Cancel();
                        return;
                    }
                }
                // Example: one own and one foreign non-bill order, and a user allowed to hold
                // orders. The first branch opens both with the own-order flag true.
                if (ownOrder && user.Allowed(Permission.CAN_HAVE_ORDERS))
                    TryToOpenOrder(candidateOrders, true, checkClientCard, token);
                else if (!notOwnOrder)
                    return;
                else if (cashierHasPremiumPermission)
                {
                    // A cashier with the premium permissions but no others-tables right gets a new
                    // order on the selected tables instead, with no waiter and position -1.
                    if (user.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES))
                        TryToOpenOrder(candidateOrders, false, checkClientCard, token);
                    else if(selectedTables != null) // попытаться создать заказ
                        TryAddOrderAndCheckReserve(selectedTables, null, -1);
                }
                else
                {
                    // Without the others-tables right and with the section forbidding others'
                    // orders, only orders of the user's own team are kept.
                    if (!user.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES)
                        && !candidateOrders.First().Section.RestaurantSection.WaiterCanOpenOthersOrders)
                        candidateOrders = candidateOrders.Where(o => WaiterTeamHelper.IsSameWaiterTeam(user, o.Waiter.User)).ToList();

                    TryToOpenOrder(candidateOrders, false, checkClientCard, token);
                }
            }
        }
    }
}
