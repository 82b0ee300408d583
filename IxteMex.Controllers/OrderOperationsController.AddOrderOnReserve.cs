/*
 * Opens a new order on selected tables and handles any reserve or banquet booked on them.
 * TryAddOrderAndCheckReserve is the entry point. With no nearest reserve it creates the order and
 * navigates to it. Otherwise it offers a chooser: ignore the booking, guest came, delete the
 * reserve, or convert to a banquet. The guest-came and convert paths share one pattern: check
 * rights, lock the reserve, then create or lock its order. Both locks' objects are joined into one
 * token, which every later change and the final navigation receive. TryAddOrder does the actual
 * creation and hands its caller a silent lock on the new order, or null.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.InfoObjects;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Promotions;
using Brarovo.CashServer.Services.Data.Streams;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder;
using Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder.Conditions.Operators;
using Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder.Conditions.Selectors;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Utilities.ParametersParsing;
using IxteMex;
using IxteMex.Api;
using IxteMex.Api.Exceptions;
using IxteMex.Common;
using IxteMex.Common.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Hall;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.NullObjects;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.Promotions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Popups;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Reasons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tips.Popup;
using IxteMex.Common.Utils.Implementation;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Common.Ui;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Dao.Frontsql.Model;
using Brarovo.CashServer.Services.Data.Orders.Additions.ExcludedItemCategories;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Telemetry;

namespace IxteMex.Controllers {
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController {
        /// <summary>
        /// Throws ArgumentNullException for null tables; a null waiter is passed on as is.
        /// </summary>
        public void TryAddOrderAndCheckReserve(TableModelsList selectedTables, IWaiterModel selectedWaiter, int selectedPosition) {
            if (selectedTables == null) throw new ArgumentNullException("selectedTables");

            var reserve = selectedTables.GetNearestReserve();
            if (reserve == null) {
                // Only this direct path is timed under the "Order.Create" profiler span; every
                // chooser action runs with Profiler.Empty.
                using(var profiler = Profiler.Start("Order.Create")) {
                    TryAddOrderAndNavigate(selectedTables, selectedWaiter, selectedPosition, profiler);
                }
            } else {
                var isBanquet = reserve.Type == ReserveType.Banquet;
                // The chooser is disposed when this block ends, right after ShowChooserPopup
                // returns.
                using(var chooserModel = ModelFactory.GetChooser<string>(null)) {
                    // Item texts depend on whether the booking is a banquet, but each action is
                    // fixed. The fourth one calls ConvertReserveToBanquet in both cases, and that
                    // method throws unless the reserve's Status is New.
                    chooserModel
                        .AddItem(isBanquet ? BrdLocalResources.OpenOrderIgnoreBanquet : BrdLocalResources.OpenOrderIgnoreReserve, () => TryAddOrderAndNavigate(selectedTables: selectedTables, selectedWaiter: selectedWaiter, selectedPosition: selectedPosition, profiler: Profiler.Empty))
                        .AddItem(isBanquet ? BrdLocalResources.BanquetStarted : BrdLocalResources.CloseReserveOnGuestComing, () => TryAddOrderOnReserveGuestCame(reserve, selectedWaiter, selectedPosition))
                        .AddItem(isBanquet ? BrdLocalResources.DeleteBanquetOnGuestNotArrived : BrdLocalResources.DeleteReserveOnGuestNotArrived, () => DeleteReserve(reserve))
                        .AddItem(isBanquet ? BrdLocalResources.OpenOrderAction : BrdLocalResources.ConvertReserveToBanquetAction, () => ConvertReserveToBanquet(reserve: reserve, selectedPosition: selectedPosition));

                    // The end time shown is start plus duration, e.g. a 19:00 reserve lasting 2
                    // hours shows 19:00 to 21:00.
                    ViewManager.ShowChooserPopup(chooserModel, CommonUILocalResources.Attention, String.Format(isBanquet ? BrdLocalResources.TableBanquetInfoFormat : BrdLocalResources.TableReserveInfoFormat,
                        reserve.DateTime,
                        reserve.DateTime + reserve.Duration,
                        reserve.Number));
                }
            }
        }
        
        /// <summary>
        /// Returns false if the rights check, the reserve lock, order creation, the order lock or
        /// the waiter step fails. Returns true once the reserve is saved, even when navigation is
        /// skipped for lack of edit rights.
        /// </summary>
        bool TryAddOrderOnReserveGuestCame(IReserveModel reserve, IWaiterModel selectedWaiter, int selectedPosition) {
            if (!CheckCanEditReservesOrBanquets())
            {
                return false;
            }

            Log.Trace(string.Format("Opening order for Reserve #{0} ({1}) (guest came).", reserve.Number, reserve.Id));
            // The reserve lock is held for the whole operation. Its locked objects are passed when
            // locking an existing order, so both locks work over one set.
            using (var reserveLock = reserve.GetNewLock()) {
                if (!reserveLock.IsSuccessLock)
                {
                    Log.Trace(string.Format("Can not take lock for reserve #{0} ({1}) (guest came).", reserve.Number, reserve.Id));
                    return false;
                }

                BrarovoMetrics.Record(reserve.Type == ReserveType.Banquet ? "brarovo.banquet.guest_came_dialog" : "brarovo.reserve.guest_came_dialog");

                var reserveOrder = reserve.Order;
                // A reserve without an order gets a new one on its own tables with its own guest
                // count, via the six-argument TryAddOrder overload. Otherwise the reserve's
                // existing order entity is locked.
                var orderLock = reserveOrder == null
                                    ? TryAddOrder(new TableModelsList(reserve.Tables), selectedWaiter, selectedPosition, reserve.GuestCount, false, Profiler.Empty)
                                    : Services.FrontEntities.Get<IBaseOrderEntity>(reserveOrder.Id).GetLock(reserveLock.LockedObjects);
                // Null means no order lock could be obtained, e.g. creation was refused; nothing
                // has been changed yet.
                if (orderLock == null) {
                    return false;
                }
                using (orderLock) {
                    if (!orderLock.IsSuccessLock) {
                        Log.Trace(String.Format("Can not take lock for order #{0} ({1}) with reserve #{2} ({3}) (guest came).", orderLock.Target.Number, orderLock.Target.Id, reserve.Number, reserve.Id));
                        return false;
                    }
                    // The combined token of reserve and order locks is passed to every change
                    // below and to navigation.
                    var token = reserveLock.LockedObjects.Concat(orderLock.LockedObjects);
                    using (var order = ModelFactory.AllOrders.GetOrderDisposable(orderLock.Target)) {
                        // Only an order that already belonged to this reserve and still has the
                        // null-waiter placeholder needs a waiter. It takes the selected one if
                        // given; otherwise EnsureOrderRealWaiter must succeed or the method gives
                        // up.
                        if ((reserveOrder != null) && (reserveOrder.Id == order.Id) && (ReferenceEquals(order.Waiter, ModelFactory.NullWaiter))) {
                            if (selectedWaiter != null) {
                                order.ChangeWaiter(selectedWaiter, token);
                            } else if (!EnsureOrderRealWaiter(order, token, true)) {
                                Log.Trace(String.Format("Can not ensure real waiter for opened order #{0} ({1}) for reserve #{2} ({3}) (guest came).", order.Number, order.Id, reserve.Number, reserve.Id));
                                return false;
                            }
                        }

                        // The reserve's order link is refreshed from the opened orders. A null
                        // result is only logged and does not stop the steps below.
                        reserve.Order = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(order.Id);
                        Log.Trace(reserve.Order == null
                                      ? String.Format("Can not find opened order #{0} ({1}) for reserve #{2} ({3}) (guest came).", order.Number, order.Id, reserve.Number, reserve.Id)
                                      : String.Format("Opened order #{0} ({1}) assigned for reserve #{2} ({3}) (guest came).", order.Number, order.Id, reserve.Number, reserve.Id));
                        // The order is tied to the reserve, the reserve's customer is checked in,
                        // and the reserve is marked as guest came, all before a single save.
                        order.SetReserveId(reserve.Id, token);
                        TryCheckinCustomerIntoOrder(order, reserve.Customer.BaseCustomer, token);
                        reserve.GuestCame();
                        // For a restored reserve the guest is unbound from the order, with a
                        // progress bar shown while this runs.
                        if (reserve.IsReserveRestored) {
                            ViewManager.ExecuteWithProgressBar(() => Services.CustomerToOrderBinding.UnbindGuestFromOrder(order.Builder), CommonUILocalResources.UnbindCustomer);
                        }
                        // Saved under the combined token after all reserve and order changes
                        // above.
                        reserve.SaveChanges(token);

                        if (Services.Orders.HasEditPermissions(order.Builder, CurrentUser)) {
                            Log.Trace(String.Format("Navigating to opened order #{0} ({1}) for reserve #{2} ({3}) (guest came).", order.Number, order.Id, reserve.Number, reserve.Id));
                            ViewManager.NavigateToOrderEdit(order.Id, false, token);
                        } else {
                            Log.Trace(String.Format("Can not open order #{0} ({1}) for reserve #{2} ({3}). Not enough rights (guest came).", order.Number, order.Id, reserve.Number, reserve.Id));
                        }
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// The status check throws before any rights check or lock. Every later failure returns
        /// silently with nothing changed.
        /// </summary>
        void ConvertReserveToBanquet(IReserveModel reserve, int selectedPosition) {
            if (reserve.Status != ReserveStatus.New)
                throw new InvalidOperationException("Reserve should be new");

            if (!CheckCanEditReservesOrBanquets())
            {
                return;
            }

            using (var reserveLock = reserve.GetNewLock()) {
                if (!reserveLock.IsSuccessLock) {
                    return;
                }

                BrarovoMetrics.Record("brarovo.reserve.convert_to_banquet");

                var reserveOrder = reserve.Order;
                // A new banquet order starts with the null-waiter placeholder, passes true for
                // isBanquet, and skips the multiple-orders-on-table check.
                var orderLock = reserveOrder == null
                                    ? TryAddOrder(new TableModelsList(reserve.Tables), ModelFactory.NullWaiter, selectedPosition, reserve.GuestCount, true, false, Profiler.Empty)
                                    : Services.FrontEntities.Get<IBaseOrderEntity>(reserveOrder.Id).GetLock(reserveLock.LockedObjects);
                if (orderLock == null) {
                    return;
                }
                using(orderLock) {
                    if (!orderLock.IsSuccessLock) {
                        return;
                    }
                    var token = reserveLock.LockedObjects.Concat(orderLock.LockedObjects);
                    using(var order = AllOrders.GetOrderDisposable(orderLock.Target)) {
                        // The reserve is converted and saved first; the customer is checked into
                        // the order afterwards.
                        reserve.ConvertToBanquet(order, token);
                        reserve.SaveChanges(token);
                        TryCheckinCustomerIntoOrder(order, reserve.Customer.BaseCustomer, token);
                    }

                    // Navigation happens after the order model is disposed but while both locks
                    // are still held, using the lock's target id.
                    ViewManager.NavigateToOrderEdit(orderLock.Target.Id, false, token);
                }
            }
        }
        
        /// <summary>
        /// Acts only on banquet orders flagged NeedToSaveReserve. The reserve entity is re-saved
        /// only when its status is New or Eating, but the flag is cleared whatever the status.
        /// </summary>
        public void SaveLinkedReserveIfNeeded(IOrderModel order, ILockedObjectsToken token) {
            if (!order.Builder.IsBanquetOrder()) {
                return;
            }

            if (!order.NeedToSaveReserve) {
                return;
            }

            var reserveEntity = Services.FrontEntities.Get<IReserveEntity>(order.ReserveId);
            if (reserveEntity.Status.In(ReserveStatus.New, ReserveStatus.Eating)) {
                reserveEntity.CreateBuilder().ToReserve().Save(token);
            }
            order.NeedToSaveReserve = false;
        }
        
        
        /// <summary>
        /// Passes no guest count to the six-argument overload. The returned lock is disposed only
        /// after navigation, so the editor opens under it.
        /// </summary>
        public virtual void TryAddOrderAndNavigate(TableModelsList selectedTables, IWaiterModel selectedWaiter, int selectedPosition, IProfiler profiler){
            using (var opening = TryAddOrder(selectedTables, selectedWaiter, selectedPosition, null, false, profiler)) {
                if(opening != null) {
                    ViewManager.NavigateToOrderEdit(opening.Target.Id, false, opening.LockedObjects);
                }
            }
        }
        /// <summary>
        /// Returns a silent lock on the new order, which the caller must dispose, or null on any
        /// refusal, each logged.
        /// </summary>
        public virtual ILockHolder<IBaseOrderEntity> TryAddOrder(TableModelsList selectedTables, IWaiterModel selectedWaiter, int selectedPosition,
            int? guestCount, bool isBanquet, bool checkMultipleOrdersOnTable, IProfiler profiler) {
            if (selectedTables == null) throw new ArgumentNullException("selectedTables");

            Log.Trace("Creating new order.");

            // GetWaiterForOrder may replace the given waiter; null aborts creation.
            selectedWaiter = GetWaiterForOrder(selectedTables, selectedWaiter, checkMultipleOrdersOnTable);
            if (selectedWaiter == null) {
                Log.Trace("Can not create order. Waiter not selected.");
                return null;
            }

            // Holds an order id and number (First) with a guest count (Second) when the tables
            // already have a group order. Its presence changes the guest popup.
            var groupOrderInfoAndGuestsCount = GetGroupOrderInfoAndGuestsCount(selectedTables);
            OrderIdAndNum idAndNum = null;

            // Guest count comes from the caller when given. Otherwise it comes from a popup if the
            // section asks for it and the user holds CAN_CHANGE_GUEST_COUNT. If the section
            // doesn't ask, it is 1.
            if (!guestCount.HasValue) {
                if (selectedTables.Section.RestaurantSection.EnterGuestCountInNewOrder) {
                    if (MessageBox.ShowCheckPermission(Permission.CAN_CHANGE_GUEST_COUNT) == null) {
                        Log.Trace("Can not create order. Not enough rights.");
                        return null;
                    }

                    using (profiler.Pause()) {
                        // The profiler is paused so time spent waiting for the user is not
                        // measured.
                        guestCount = ViewManager.ShowGuestCountPopup(groupOrderInfoAndGuestsCount != null);
                    }
                } else {
                    guestCount = 1;
                }
            }
            // Still empty here means the popup returned no value.
            if (!guestCount.HasValue) {
                Log.Trace("Can not create order. The number of guests is empty.");
                return null;
            }
            // -1 with group info joins the existing group. E.g. group info (order #12, 4 guests)
            // gives guestCount 4 and marks the new order as additional to #12.
            if (guestCount.Value == -1 && groupOrderInfoAndGuestsCount != null) {
                guestCount = groupOrderInfoAndGuestsCount.Value.Second;
                idAndNum = groupOrderInfoAndGuestsCount.Value.First;
            }

            // Any table or section that no longer passes CheckTable aborts before creation.
            if (selectedTables.Any(table => !CheckTable(table.Table))) {
                Log.Trace("Can not create order. At least one target table or section has been removed.");
                return null;
            }

            // With entry cards enabled, opening an order also needs
            // CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD.
            if(ModelFactory.GroupSettings.EntryCardEnabled && MessageBox.ShowCheckPermission(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD) == null) {
                Log.Trace("Can not create order. Not enough rights.");
                return null;
            }

            // An empty order type for the section aborts creation.
            var maybeOrderType = GetOrderTypeForNewRegularOrder(selectedTables.Section.RestaurantSection);
            if(maybeOrderType.IsEmpty) {
                Log.Trace("Can not create order. Order type is empty.");
                return null;
            }

            // Banquet orders use CreateBanquetOrder; regular ones use CreateOrder with an extra
            // null argument. Both return a creation lock.
            var alias = isBanquet ?
                AllOrders.CreateBanquetOrder(selectedWaiter, selectedTables.ToTablesList(), selectedPosition, guestCount.Value, maybeOrderType.Value, idAndNum) :
                AllOrders.CreateOrder(selectedWaiter, selectedTables.ToTablesList(), selectedPosition, guestCount.Value, maybeOrderType.Value, idAndNum, null);
            try{
                if (!alias.IsSuccessLock) {
                    Log.Trace("Can not create order. Can not take lock for order.");
                    return null;
                }

                // A silent lock is taken over the creation lock's objects and is what gets
                // returned. The creation lock itself is disposed in finally, on success and on
                // every early return.
                var orderLock = alias.Target.GetLockSilent(alias.LockedObjects);
                if (!orderLock.IsSuccessLock) {
                    Log.Trace("Can not create order. Can not take silent lock for order.");
                    return null;
                }

                Log.Trace("Order " + alias.Target.ToLogString() + " created.");

                // Logged only when the order joined an existing group order.
                if (idAndNum != null) {
                    Log.Trace("Order " + alias.Target.ToLogString() + " marked as additional to order " + idAndNum.ToLogString() + ".");
                }

                return orderLock;
            }finally{
                if (alias != null) {
                    alias.Dispose();
                }
            }
        }
    }
}
