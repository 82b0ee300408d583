/*
 * Deletes orders and reserves from the UI. It checks the prerequisites through message boxes and
 * permission prompts, takes locks, and hands the actual deletion to Services.Orders under a
 * progress bar. The public DeleteOrder taking an order entity routes on the order's ReserveId:
 * unlinked orders go through DeleteSimpleOrder, reserve-linked ones through DeleteOrderAndReserve.
 * Both take a lock, run CheckDeleteOrderPrerequisites and then DeleteOrderImpl. DeleteOrder taking
 * opened-order info, and DeleteReserve on a reserve that has an order, use the fast-cancel
 * sequence instead: ConfirmFastCancelOrder, CanUserFastCancelOrder, BeforeFastCancelOpenedOrder,
 * then TryFastCancelOpenedOrder. Lock tokens from outer holders are passed into inner GetLock
 * calls, and the file also offers helpers to pick a cash register for a return cheque and to pick
 * an order type.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BanquetReserves;
using Brarovo.CashServer.Services.Data.Dictionaries.Entities;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.Entities.Custom;
using Brarovo.CashServer.Services.Data.Entities.Logging;
using Brarovo.CashServer.Services.Data.Frontol;
using Brarovo.CashServer.Services.Data.Frontol.PrintFiscal;
using Brarovo.CashServer.Services.Data.Frontol.PrintFiscal.Base;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Builders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Common;
using Brarovo.CashServer.Services.Data.BrarovoPay;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using Brarovo.Common.Data;
using Brarovo.CashServer.Services.Data.BanquetReserves.Builders;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Licensing;
using Brarovo.CashServer.Services.Data.Reminder;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui;
using Brarovo.CashServer.Services.Extensions.Orders.Items;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data.BonusCards;
using Brarovo.CashServer.Services.Data.Orders.Bills.Interfaces;
using Brarovo.CashServer.Services.Data.Notifications.Reserves;
using Brarovo.CashServer.Services.Extensions.Orders;
using Brarovo.CashServer.Services.ServerOperations.Checks;
using Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation;
using Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation.Conditions;
using Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation.Params;
using Brarovo.Common.Screenshot;
using IxteMex.Common.Ui.Scripting;
using Brarovo.CashServer.Services.Data.Orders.Wrappers;
using Brarovo.CashServer.Services.Data.Orders.Logging;
using Brarovo.CashServer.Services.Data.Orders.Builders.Wrappers;
using Brarovo.CashServer.Services.Data.BonusLoyaltyPrograms;
using Brarovo.CashServer.Services.Data.Menus;
using Brarovo.CashServer.Services.Logging;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services.Data.Orders.Bills;
using Brarovo.CashServer.Services.Data.LongRunningOperations.RecipeOperations;
using Brarovo.CashServer.Services.Data.Orders.ElectronicPayments;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Reads ModelFactory.AllOrders on every access rather than caching it, so each use sees
        /// the factory's current model.
        /// </summary>
        static IAllOrdersModel AllOrders { get { return ModelFactory.AllOrders; } }

        /// <summary>
        /// The barcode search controller is optional and stays null when the caller does not supply
        /// one.
        /// </summary>
        public OrderOperationsController(IBarcodeProductSearchController barcodeProductSearchController = null)
        {
            this.barcodeProductSearchController = barcodeProductSearchController;
        }

        /// <summary>
        /// The return value is inverted relative to "may proceed": true means the order is donated,
        /// the error has already been shown, and the caller must stop. False means the caller can
        /// continue.
        /// </summary>
        public bool IsOrderDonated(IBaseOrder order, string errorMessage, string title)
        {
            if (!Services.Orders.IsDonated(order))
            {
                return false;
            }
            MessageBox.ShowOk(errorMessage, title);
            return true;
        }

        /// <summary>
        /// Same contract as IsOrderDonated, applied to prepaid orders: true blocks the operation
        /// after showing the message.
        /// </summary>
        public bool IsOrderPrepaid(IBaseOrder order, string errorMessage, string title)
        {
            if (!Services.Orders.IsPrepaid(order))
            {
                return false;
            }
            MessageBox.ShowOk(errorMessage, title);
            return true;
        }

        /// <summary>
        /// Runs the checks in a fixed order, and the first failure returns false before any later
        /// dialog appears. The confirmation and permission prompts come last, so the user is not
        /// asked to confirm a deletion that an earlier check would reject anyway.
        /// </summary>
        bool CheckDeleteOrderPrerequisites(IBaseOrderEntity baseOrder, bool showConfirmation)
        {
            if (IsOrderPrepaid(baseOrder, TableViewsLocalResources.UnableToDeleteOrderWithPrepay, TableViewsLocalResources.ConfirmDeleteOrderTitle)) return false;
            if (!CheckOrderHasProcessedPayments(baseOrder)) return false;
            if (!DeleteUnprocessedPaymentsIfNeed(baseOrder)) return false;
            // Printed, not-deleted products block deletion here without any message from this
            // method.
            if (Services.Orders.HasPrintedNotDeletedProducts(baseOrder)) return false;
            // Passing true selects the "orders with items" wording if the waiter-station refusal
            // is shown.
            if (!Services.Orders.CanDeleteOutOfSession(baseOrder) && !PrepareDeleteAndCheckCafeSession(true)) return false;
            // A prepaid order also needs the session check, this time with the prepay wording
            // (false).
            if (baseOrder.WasPrepaid && !PrepareDeleteAndCheckCafeSession(false))
                return false;
            if (showConfirmation && !ShowDeleteConfirmation(baseOrder)) return false;
            // Empty fast-cheque orders skip the client-card permission check entirely.
            if (!Services.Orders.IsEmptyFastChequeOrder(baseOrder)
                && !CheckClientCardBoundOrderEditPermissions(baseOrder, true)) return false;
            var nonPrintedNotDeletedProducts = Services.Orders.HasNonPrintedNotDeletedProducts(baseOrder);
            // ShowCheckPermission returns null when the permission is not granted, which aborts
            // the deletion.
            if (nonPrintedNotDeletedProducts &&
                MessageBox.ShowCheckPermission(Permission.CAN_DELETE_NOT_PRINTED_ITEMS) == null) return false;
            return true;
        }

        /// <summary>
        /// Picks the popup prompt. The generic reserve-reason text is used when there is no order,
        /// when the order still has non-deleted products, or when the reserve is not a banquet. The
        /// banquet-reason text is used only for a banquet whose order is empty. linkedReserve must
        /// not be null, because IsBanquet is read in both branches.
        /// </summary>
        static ReserveCancelCause? GetReserveCancelCause(IBaseOrder order, IReserve linkedReserve)
        {
            if (order == null || Services.Orders.HasNotDeletedProducts(order) || !linkedReserve.IsBanquet)
                return ViewManager.ShowBanquetCancelCauseOnEmptyOrderPopup(BrdLocalResources.ChooseReserveDeleteReason, linkedReserve.IsBanquet);
            return ViewManager.ShowBanquetCancelCauseOnEmptyOrderPopup(BrdLocalResources.ChooseBanquetDeleteReason, linkedReserve.IsBanquet);
        }

        /// <summary>
        /// Runs the parameter check before the unchecked deletion, so callers that need validation
        /// should come through here rather than calling DeleteOrderImplWithNoCheck directly.
        /// </summary>
        static bool DeleteOrderImpl(IBaseOrderEntity order, IReserveEntity reserve, ReserveCancelCause? reserveCancelCause,
                                    DeliveryCancellationParams deliveryCancellation, ILockedObjectsToken token, ICashRegister receiptCashRegister = null)
        {
            CheckDeleteOrderParams(order, reserve, reserveCancelCause);
            return DeleteOrderImplWithNoCheck(order, reserve, reserveCancelCause, deliveryCancellation, token, receiptCashRegister);
        }

        /// <summary>
        /// Returns null whenever the operation should stop: the user declined, no fiscal cheque was
        /// found, or no usable register exists. Throws only when order is null.
        /// </summary>
        public ICashRegister GetCashRegisterForReturnFiscalChequeBeforePayment(IBaseOrder order, bool needUserConfirmReturnCheque = true)
        {
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            
            if (needUserConfirmReturnCheque &&
                !MessageBox.ShowYesNo(OrderScreenLocalResources.FiscalizedBeforePaymentOrderContinueOperationSuggestion,
                    CommonUILocalResources.Attention))
            {
                return null;
            }
            
            // A completed FullPayment operation for this order is the record of the fiscal cheque
            // to be returned. Without it there is nothing to reverse.
            LongRunningOperationSet fullPaymentLongRunningOperation =
                Services.LongRunningOperationsHelper.TryGetCompleted(order.Id, Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.FullPayment);
            if (fullPaymentLongRunningOperation == null) {
                MessageBox.ShowError(CashServerLocalResources.NotFoundFiscalChequeForReturnBeforePayment);
                return null;
            }

            // Looks up the register that printed the payment cheque. Deleted registers are
            // excluded, so a deleted one yields null here.
            ICashRegister cashRegisterForCheck =
                Services.ServerEntities.GetAllNotDeleted<ICashRegister>(
                        x => x.Id == fullPaymentLongRunningOperation.CashRegisterId)
                    .FirstOrDefault();
            // The original register is preferred, but only if a cafe session is currently open on
            // it.
            if (cashRegisterForCheck != null && Services.CafeSessions[cashRegisterForCheck] != null) {
                return cashRegisterForCheck;
            }

            // Fallback: local registers that support OFD. The user must agree before choosing one,
            // and ViewManager.ChooseCashRegister's result, possibly null, is returned as-is.
            List<ICashRegister> ofdLocalCashRegisters = Services.LocalDevices.CashRegisters.Where(cr => cr.IsOfdSupported).ToList();
            if (ofdLocalCashRegisters.Any()) {
                if (!MessageBox.ShowYesNo(CashServerLocalResources.NotFoundCashRegisterForReturnFiscalChequeBeforePayment, CommonUILocalResources.Attention)) {
                    return null;
                }
                return ViewManager.ChooseCashRegister(ofdLocalCashRegisters, true);
            }
            MessageBox.ShowError(CashServerLocalResources.NoCashRegisterForReturnFiscalChequeBeforePayment);
            return null;
        }

        /// <summary>
        /// messages.OnNext is passed to DeleteOrder as a progress callback, and the same Subject
        /// feeds the progress bar. The subject is disposed as soon as the deletion returns.
        /// </summary>
        static bool DeleteOrderImplWithNoCheck(IBaseOrderEntity order, IReserveEntity reserve, ReserveCancelCause? reserveCancelCause,
                                               DeliveryCancellationParams deliveryCancellation, ILockedObjectsToken token,
                                               ICashRegister receiptCashRegister = null)
        {
            bool success;
            using (var messages = new Subject<string>()) {
                success = ViewManager.ExecuteWithProgressBar(() =>
                    Services.Orders.DeleteOrder(order.CreateBuilder(), deliveryCancellation, token, Services.CurrentUser.ActiveSession.User, ViewManager.PermissionChecker,
                        ViewManager.BackgroundRunner, messages.OnNext, ViewManager.CallerDeterminator, false, receiptCashRegister: receiptCashRegister),
                    OrderScreenLocalResources.ExecutingDeleteOperation, messages);
            }

            // The reserve is removed only after the order deletion succeeded.
            // reserveCancelCause.Value throws if the cause is null while a reserve is given, so
            // callers passing a reserve must supply a cause.
            if (success && reserve != null)
                DeleteReserveInternal(reserve, reserveCancelCause.Value, token);
            return success;
        }

        /// <summary>
        /// Forwards to CheckCommonOrderParams with the order and reserve arguments swapped into
        /// that method's parameter order.
        /// </summary>
        static void CheckDeleteOrderParams(IBaseOrder order, IReserve reserve, ReserveCancelCause? reserveCancelCause)
        {
            CheckCommonOrderParams(reserve, order, reserveCancelCause);
        }
        static void CheckCommonOrderParams(IReserve reserve, IBaseOrder order, ReserveCancelCause? reserveCancelCause)
        {
        }

        /// <summary>
        /// Ids that no longer resolve to an entity are dropped, and all remaining orders are locked
        /// together under one holder. All() stops at the first order whose deletion returns false,
        /// leaving earlier ones deleted. An empty list returns true.
        /// </summary>
        public bool DeleteOrders(IOpenedOrderInfoModel[] orders, bool showConfirmation)
        {
            List<IBaseOrderEntity> ordersForCancel =
                Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(orders.Select(o => o.Id).ToList())
                    .Where(bo => bo != null)
                    .ToList();
            using (var lh = Services.Locks.GetNewLock(ordersForCancel.ToArray())) {
                // No delivery cancellation parameters are passed, and each order reuses the shared
                // lock token.
                return ordersForCancel.All(baseOrder => DeleteOrder(baseOrder, showConfirmation, null, lh.LockedObjects));
            }
        }

        /// <summary>
        /// Takes the fast-cancel route rather than the prerequisite checks used by the entity
        /// overload. It returns false, with no message from this method, for null input, a missing
        /// order, or a failed lock.
        /// </summary>
        public bool DeleteOrder(IOpenedOrderInfoModel orderInfo)
        {
            if (orderInfo == null)
            {
                return false;
            }
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderInfo.Id);
            if (order == null)
            {
                return false;
            }
            using (var orderLockHolder = order.GetNewLock())
            {
                if (!orderLockHolder.IsSuccessLock) return false;
                if (!order.Status.IsOpenStatus()) return false; // уже все удалено, можно молча выйти
                if (!Services.Orders.CanDeleteOutOfSession(order) && !PrepareDeleteAndCheckCafeSession(true)) return false;
                if (order.WasPrepaid && !PrepareDeleteAndCheckCafeSession(false)) return false;
                if (!ConfirmFastCancelOrder(order, false)) return false;

                // A null result means the user was not authorised to fast-cancel, so nothing is
                // changed.
                var authData = CanUserFastCancelOrder(order, false);
                if (authData == null) return false;

                // The AllOrders model wrapper is held only for the duration of the cancel and
                // disposed afterwards.
                using (var allordersOrder = AllOrders.GetOrderDisposable(order))
                {
                    var orderCancelInfo = BeforeFastCancelOpenedOrder(allordersOrder, authData);

                    if (orderCancelInfo == null) return false;//отмена не подтверждена пользователем или произошла ошибка при сохранении причины.
                    return TryFastCancelOpenedOrder(allordersOrder, orderCancelInfo, orderLockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Succeeds if the current user already holds both permissions, or if the permission prompt
        /// returns a non-null result for them.
        /// </summary>
        private static bool CanNavigateToOrderEdit()
        {
            return CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES) ||
                   MessageBox.ShowCheckPermissions(new[] {Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES}) != null;
        }

        /// <summary>
        /// Throws for a null order or token, and for an order that Services.Orders.CanDelete
        /// rejects, so callers must check CanDelete first. The return value reports whether the
        /// deletion went through.
        /// </summary>
        public virtual bool DeleteOrder(IBaseOrderEntity order, bool showConfirmation,
                                        DeliveryCancellationParams deliveryCancellation, ILockedObjectsToken token, ICashRegister receiptCashRegister = null, ReserveCancelCause? reserveCancelCause = null)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            if (!Services.Orders.CanDelete(order))
            {
                throw new InvalidOperationException("Cannot delete order while its CanDelete property is false.");
            }

            // Guid.Empty in ReserveId marks an order with no linked reserve.
            if (order.ReserveId == Guid.Empty)
            {
                return DeleteSimpleOrder(order, showConfirmation, deliveryCancellation, token, receiptCashRegister);
            }
            var reserve = Services.FrontEntities.Get<IReserveEntity>(order.ReserveId);
            // deliveryCancellation is not forwarded on this branch; only orders without a reserve
            // pass it on.
            return DeleteOrderAndReserve(order, reserve, showConfirmation, reserveCancelCause, token, receiptCashRegister);
        }

        /// <summary>
        /// Only DeleteOperationException is turned into an error box and a false result; any other
        /// exception propagates to the caller.
        /// </summary>
        private bool DeleteSimpleOrder(IBaseOrderEntity order, bool showConfirmation,
                                       DeliveryCancellationParams deliveryCancellation, ILockedObjectsToken token, ICashRegister receiptCashRegister = null)
        {
            // Locks under the caller's token, and every check and the deletion itself run while
            // that lock is held.
            using (var orderLockHolder = order.GetLock(token, true))
            {
                if (!orderLockHolder.IsSuccessLock) return false;
                if (!CheckDeleteOrderPrerequisites(order, showConfirmation)) return false;

                try
                {
                    return DeleteOrderImpl(order, null, null, deliveryCancellation, orderLockHolder.LockedObjects, receiptCashRegister);
                } catch (DeleteOperationException ex)
                {
                    ViewManager.MessageBox.ShowError(ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Adds two steps to the simple path: a reserve edit-permission check, and obtaining a
        /// cancel cause. An explicit reserveCancelCause skips the popup. Without one the user is
        /// asked, and cancelling aborts before anything is deleted.
        /// </summary>
        bool DeleteOrderAndReserve(IBaseOrderEntity order, IReserveEntity reserve, bool showConfirmation, ReserveCancelCause? reserveCancelCause,
                                   ILockedObjectsToken token, ICashRegister receiptCashRegister = null)
        {
            using (var orderLockHolder = order.GetLock(token, true))
            {
                if (!orderLockHolder.IsSuccessLock) return false;
                if (!CheckDeleteOrderPrerequisites(order, showConfirmation)) return false;
                if (!CanEditReserveOrBanquet(reserve)) return false;

                // For example, a null reserveCancelCause on a banquet whose order has no remaining
                // products shows the banquet-reason popup.
                var cause = reserveCancelCause ?? GetReserveCancelCause(order, reserve);
                if (!cause.HasValue) return false;

                try
                {
                    return DeleteOrderImpl(order, reserve, cause, null, orderLockHolder.LockedObjects, receiptCashRegister);
                }
                catch (DeleteOperationException ex)
                {
                    ViewManager.MessageBox.ShowError(ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Convenience overload: takes a fresh lock on the reserve, always asks for confirmation,
        /// and discards the boolean result.
        /// </summary>
        void DeleteReserve(IReserveModel reserve)
        {
            using (var reserveLockHolder = reserve.GetNewLock())
            {
                DeleteReserve(reserve, true, reserveLockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// The edit-permission check runs before locking. If the reserve has no order, the reserve
        /// alone is deleted after a cause is chosen. Otherwise the attached order is
        /// fast-cancelled, exactly as in the opened-order DeleteOrder.
        /// </summary>
        public bool DeleteReserve(IReserveModel reserve, bool showConfirmation, ILockedObjectsToken token)
        {
            if (!CanEditReserveOrBanquet(reserve.BaseReserve)) return false;
            using (var reserveLockHolder = reserve.GetLock(token, true))
            {
                if (!reserveLockHolder.IsSuccessLock) return false;

                var allOrder = reserve.Order;

                if (allOrder == null)
                {
                    // A null order is passed, so the generic reserve-reason prompt is always used
                    // here.
                    var cause = GetReserveCancelCause(null, reserve.BaseReserve);
                    if (!cause.HasValue) return false;
                    DeleteReserveInternal(reserve.BaseReserve, cause.Value, reserveLockHolder.LockedObjects);

                    //В случае если в резерв посадили гостя и этот резерв восстановили из заказа - нужно отвязать гостя и очистить данные о госте в резерве
                    if (reserve.IsReserveRestored)
                    {
                        // The order is found by the reserve's OrderId. If it no longer exists,
                        // unbinding is skipped but the reserve is still detached below.
                        var order = Services.FrontEntities.GetAll<IBaseOrderEntity>(entity => entity.Id == reserve.BaseReserve.OrderId).FirstOrDefault();
                        if (order != null)
                        {
                            ViewManager.ExecuteWithProgressBar(
                                () => Services.CustomerToOrderBinding.UnbindGuestFromOrder(order.CreateBuilder()),
                                CommonUILocalResources.UnbindCustomer);
                        }
                        
                        Services.Reserves.DetachRelatedOrder(reserve.BaseReserve.CreateBuilder(), token);
                        // The restored flag is cleared so that later operations on this model do
                        // not repeat the unbinding.
                        reserve.IsReserveRestored = false;
                    }
                }
                else
                {
                    var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(allOrder.Id); // в случае если заказа нет, нет и резерва
                    // Returns true, treating the reserve as already gone.
                    if (order == null) return true;
                    if (!Services.Orders.CanDeleteOutOfSession(order) && !PrepareDeleteAndCheckCafeSession(true)) return false;
                    if (order.WasPrepaid && !PrepareDeleteAndCheckCafeSession(false)) return false;
                    if (!ConfirmFastCancelOrder(order, false)) return false;

                    var authData = CanUserFastCancelOrder(order, false);
                    if (authData == null) return false;

                    using (var allOrdersOrder = ModelFactory.AllOrders.GetOrderDisposable(order))
                    {
                        var orderCancelInfo = BeforeFastCancelOpenedOrder(allOrdersOrder, authData);
                        if (orderCancelInfo == null) return false;//отмена не подтверждена пользователем или произошла ошибка при сохранении причины.
                        return TryFastCancelOpenedOrder(allOrdersOrder, orderCancelInfo, reserveLockHolder.LockedObjects);
                    }
                }

                // Reached only from the branch where the reserve had no order.
                return true;
            }
        }

        /// <summary>
        /// Performs no permission checks and takes no lock of its own; the caller supplies both the
        /// cause and the lock token.
        /// </summary>
        public void DeleteReserveAfterOrderPayment(IReserveEntity reserve, ReserveCancelCause cause, ILockedObjectsToken token)
        {
            DeleteReserveInternal(reserve, cause, token);
        }

        /// <summary>
        /// A prepaid order takes priority for the message text. In the fast-food routine, a
        /// table-service order gets the pattern filled with the number of its first table. Every
        /// other order gets the plain confirmation.
        /// </summary>
        static bool ShowDeleteConfirmation(IBaseOrder order)
        {
            var text = order.WasPrepaid ?
                                            TableViewsLocalResources.DeleteOrderWithPrepayConfirm :
                                            Routine == CashServerRoutine.FastFood && order.IsTableServiceOrder()
                                                ? string.Format(TableViewsLocalResources.ConfirmDeleteOrderMessagePattern, order.Tables.First.Num)
                                                : TableViewsLocalResources.ConfirmDeleteOrderMessage;
            return MessageBox.ShowOkCancel(text, TableViewsLocalResources.ConfirmDeleteOrderTitle);
        }


        public bool PrepareDeleteAndCheckCafeSession(bool isFromDeletePrintedItems)
        {
            // A waiter station that does not hand fiscalization to the main terminal cannot delete
            // such orders at all. The flag only selects which refusal message is shown.
            if (Services.LocalDevices.IsWaiterStation && !Services.LocalDevices.FiscalizeOnMainTerminalInstead) {
                MessageBox.ShowError(isFromDeletePrintedItems
                    ? CommonUILocalResources.WaiterStationNotSupportDeletionOrdersWithItems
                    : CommonUILocalResources.WaiterStationNotSupportDeletionOrdersWithPrepays);
                return false;
            }

            // In all other cases the result of the cafe-session check is returned unchanged.
            return CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot(isFromDeletePrintedItems);
        }

        /// <summary>
        /// The available types are filtered by the delivery flag and listed in the service's order.
        /// The current type is passed to the popup, and its Maybe result is returned unchanged.
        /// </summary>
        public Maybe<IOrderType> SelectOrderType(IOrderType orderType, bool isDeliveryOrder)
        {
            var availableOrderTypes = Services.Orders.GetOrderedAvailableOrderTypes(isDeliveryOrder).ToList();
            return ViewManager.ShowOrderTypeSelectPopup(availableOrderTypes, orderType);
        }
    }
}
