extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IDeliveryCancelCause = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using DeliveryCancellationParams = Brarovo.CashServer.Services.Data.Deliveries.DeliveryCancellationParams;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	using IxteMexApiV9::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region Order handling

		private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order) {
			// Delivery orders are rejected here so they can only be removed through the
			// cancellation path, which records a cancel cause.
			if (order is IDeliveryOrder) {
				throw new EntityUsingException(order.Id, "Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(IOperationService.CancelNewDeliveryAndHideItemsFromOlap));
			}

			// All checks and the deletion run inside the lock, so the order cannot change between
			// validation and removal.
			using (var lh = GetLockSilent(order)) {
				CheckLock(lh);

				// An empty ReserveId means no reserve; a set id whose reserve no longer resolves
				// does not block deletion.
				if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null) {
					throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(IOperationService.CancelReserve));
				}

				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);

				try {
					// Only DeleteOperationException is turned into EntityUsingException; other
					// exceptions pass through unchanged.
					Services.Orders.DeleteOrderWithoutEvents(order, lh.LockedObjects, user, PluginCallerDeterminator.Instance, null);
				} catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex) {
					throw new EntityUsingException(order.Id, $"Can't delete order. {ex.Message}");
				}
			}
		}

		/// <summary>
		/// Counterpart of DeleteOrderAndHideItemsFromOlap for delivery orders: the same deletion
		/// checks, plus the delivery cancel check, with the cause passed along.
		/// </summary>
		private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause) {
			// A cause that has been deleted cannot be attached to a new cancellation; this check
			// runs before the lock is taken.
			if (cancelCause.Deleted) {
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}

			using (var lh = GetLockSilent(order)) {
				CheckLock(lh);

				CheckDeliveryCanBeCanceled(order, user);

				CheckOrderCanBeDeleted(order, user, false);
				CheckOrderCanBePermanentRemove(order);

				// The cancellation time is local server time from DateTime.Now, not UTC.
				var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
				try {
					Services.Orders.DeleteOrderWithoutEvents(order, lh.LockedObjects, user, PluginCallerDeterminator.Instance, deliveryCancellationParams);
				} catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex) {
					throw new EntityUsingException(order.Id, $"Can't delete order. {ex.Message}");
				}
			}
		}
		#endregion

		#region Payment items handling

#if REPEAT_OF_OperationServiceInternal_ProcessPrepay // a repeat: OperationServiceInternal.ProcessPrepay is built in OperationServiceInternal.DiscountCardsAndClients.cs
        /// <summary>
        /// Turns one preliminary or external payment item into a fiscal prepay. The order must be
        /// open, free of fiscalization errors, and on a register whose cafe session is open.
        /// </summary>
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (apiPaymentItem == null) {
                throw new ArgumentNullException(nameof(apiPaymentItem));
            }
            using (var lh = GetLockSilent(order)) {
                CheckLock(lh);
                var orderBuilder = order.CreateBuilder();
                // SingleOrDefault throws if the builder holds two items with the same id, so ids
                // must be unique within an order.
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null) {
                    throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                }
                // Only items that are still New qualify, and items already marked as prepay
                // are rejected just below.
                if (paymentItem.Status != PaymentItemStatus.New) {
                    throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
                }
                if (paymentItem.Prepay) {
                    throw new ConstraintViolationException("Cannot process prepay.");
                }
                if (!paymentItem.Type.IsPrepayAllowed()) {
                    throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");
                }
                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                // An item fiscalized externally must also be both external and processed
                // externally; any other combination is refused.
                if (paymentItem.IsFiscalizedExternally) {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally) {
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                    }
                }
                // Exactly one source is accepted. Preliminary items need a delivery builder and
                // silent payment support. External items must be processed externally or support
                // silent payment. An item that is neither is refused.
                if (paymentItem.IsPreliminary) {
                    if (!(orderBuilder is Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder)) {
                        throw new ArgumentException($"Preliminary payment items can only be used for delivery orders.");
                    }
                    if (paymentItem.IsExternal) {
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    }
                    if (!paymentItem.CanPaySilently(orderBuilder)) {
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                    }
                } else if (paymentItem.IsExternal) {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder)) {
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                    }
                } else {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }
                var cashRegisterForReceipt = Services.LocalDevices.DefaultCashRegister;
                // With the ORDER_TYPE fiscal group override, the register comes from the order
                // type and replaces the default. If that lookup yields null, the check below
                // rejects the operation.
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null) {
                    cashRegisterForReceipt = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }
                if (cashRegisterForReceipt == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegisterForReceipt)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegisterForReceipt.Id);
                }
                EditSessionWriter.CheckChequeAdditionalInfo(cashRegisterForReceipt, chequeAdditionalInfo);
                // Unless the setting allows prepay and close on different terminals, every
                // existing prepay of a delivery order must belong to a register local to this
                // terminal.
                if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
                    var localCashRegisterIds = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(pi => !localCashRegisterIds.Contains(pi.Key))) {
                        throw new ConstraintViolationException($"Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);
                // Prices, then discounts, then taxes: each step takes the previous results as
                // input, so this order must be kept.
                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var fixedDiscountInfo = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices).ToList();
                var taxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, prices, fixedDiscountInfo);
                var orderSum = Services.Orders.GetResultSum(order, prices, fixedDiscountInfo, taxes);
                // Sums every amount already covering the order: preliminary items, external items
                // not processed internally, processed items, and visible prepays. The item being
                // converted is still counted here under its current flag.
                var preliminaryAndExternalNonFiscalAndPrepaySum =
                    order.GetPaymentItems().Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed)
                        .Concat(order.GetPrepayItems()
                                     .Where(p => p.IsVisibleInPrepayments()))
                        .Sum(p => p.Sum);
                // The sums must match exactly. Example: order sum 1000, prepay 400 and preliminary
                // 600 gives 1000 == 1000, so a cash memo may be printed. With only 400 covered,
                // nothing is printed.
                var sumPaidPlusPrepaidAndExternal = (orderSum == preliminaryAndExternalNonFiscalAndPrepaySum);
                // A null token means other cash operations hold the register. The token is held
                // until the prepay is saved.
                using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cashRegisterForReceipt)) {
                    if (cafeSessionToken == null) {
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegisterForReceipt.FriendlyName);
                    }
                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");
                    // The item is removed from the preliminary or external collection and its flag
                    // cleared before it is marked as prepay, so it is never listed as both.
                    if (paymentItem.IsPreliminary) {
                        Services.Orders.RemovePreliminaryPaymentItem((Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder)orderBuilder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    } else if (paymentItem.IsExternal) {
                        Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
                        paymentItem.IsExternal = false;
                    }
                    paymentItem.SetIsPrepay(true);
                    // The taxation system is set before processing because AddPrepays receives it
                    // explicitly.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);
                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read again under the token, because it may have changed after
                    // the earlier IsCafeSessionOpen check.
                    var cafeSession = Services.CafeSessions[cashRegisterForReceipt];
                    if (cafeSession == null) {
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");
                    }
                    try {
						// Only BrarovoException is logged and wrapped. Other exceptions leave the
						// method without the save below.
						Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, cafeSession, authData.User, lh.LockedObjects, Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner.SilentAction);
						Services.Orders.AddPrepays(orderBuilder, cafeSession, new[] { paymentItem }, authData, lh.LockedObjects, null, Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo.ConvertFromApi(), paymentItem.TaxationSystem, organizationDetailsInfo.ConvertFromApi(), null, false, fixedDiscountInfo, prices, taxes, PluginCallerDeterminator.Instance, true);
                        if (sumPaidPlusPrepaidAndExternal && paymentItem.Type.CashMemoChequeCopiesCount > 0) {
                            IxteMex.Api.Print.PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                        }
                    } catch (Brarovo.Framework.Common.BrarovoException rEx) {
                        Log.Warn(rEx);
                        throw new EntityUsingException(order.Id, $"Can't process prepay for order. {rEx.Message}");
                    }
                    // Clears any earlier failed-prepay marker only after a successful prepay. The
                    // save runs while the lock is still held.
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
                    orderBuilder.ToBaseOrder().Save(lh.LockedObjects);
                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsPrepayReturnFiscal // a repeat: OperationServiceInternal.IsPrepayReturnFiscal is built in OperationServiceInternal.Prepay.cs
        /// <summary>
        /// Decides whether a prepay return should be fiscal. Payment types that print no cheque
        /// always give false. For closed-session and other-terminal prepays, the caller's
        /// isReturnUnfiscalWhenCannotReturnFiscal choice decides between an unfiscal return and an
        /// exception.
        /// </summary>
        private bool IsPrepayReturnFiscal(Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, Brarovo.CashServer.Services.Data.PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            // True only for delivery orders when prepay and close on different terminals is not
            // allowed; in that case such prepays cannot be returned at all.
            var canPrepayAndCloseDeliveryOrderOnDifferentTerminals = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
            var result = false;
            if (paymentItem.Type.PrintCheque) {
                switch (status) {
                    case Brarovo.CashServer.Services.Data.PrepayStatus.OpenFiscalized:
                        if (canPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        }
                        if (canReturnPrepayInAnotherCafeSession) {
                            result = true;
                        } else if (!isReturnUnfiscalWhenCannotReturnFiscal) {
                            throw new CafeSessionException($"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}.");
                        }
                        break;
                    case Brarovo.CashServer.Services.Data.PrepayStatus.OpenOnOtherTerminal:
                        if (canPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
                            throw new CafeSessionException("Prepay was made in active cafe session on another terminal. Unable to return prepay. " + $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        if (canReturnPrepayInAnotherCafeSession) {
                            result = true;
                        } else if (!isReturnUnfiscalWhenCannotReturnFiscal) {
                            throw new CafeSessionException($"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}. " + $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        break;
                    // A prepay from the current local session is always returned fiscally.
                    case Brarovo.CashServer.Services.Data.PrepayStatus.OpenLocal:
                        result = true;
                        break;
                    default:
                        throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeletePrepayInternal // a repeat: OperationServiceInternal.DeletePrepayInternal is built in OperationServiceInternal.Prepay.cs
        private void DeletePrepayInternal(IUser user, IBaseOrderEntity order, Brarovo.CashServer.Services.Data.IPaymentItem item, (Brarovo.CashServer.Services.Data.PrepayStatus, Brarovo.CashServer.Services.Data.ICafeSession) statusAndSession, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, bool isPrepayReturnFiscal, ChequeAdditionalInfo chequeAdditionalInfo) {
            var (status, cafeSession) = statusAndSession;
            // A fiscal return needs all four conditions: the register supports cancellation, the
            // item was not fiscalized externally, the type prints a cheque, and the caller asked
            // for a fiscal return.
            var isReturnFiscal = cafeSession.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque && isPrepayReturnFiscal;
            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");
            var authData = Services.DataFactory.CreateAuthData(user);
            var orderBuilder = order.CreateBuilder();
            // The order must still be open and free of fiscalization errors at deletion time,
            // checked on the fresh builder.
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            var prices = Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            try {
                Services.Orders.DeletePrepay(orderBuilder, cafeSession, item, authData, token, null, null,
                    chequeAdditionalInfo.ConvertFromApi(), null, isReturnFiscal, isPrepayReturnFiscal, status == Brarovo.CashServer.Services.Data.PrepayStatus.OpenFiscalized,
                prices, PluginCallerDeterminator.Instance, true);
                // The encashment check runs only after a successful deletion, inside the same
                // wrapping try.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            } catch (Brarovo.Framework.Common.BrarovoException rEx) {
                Log.Error(rEx);
                throw new EntityUsingException(order.Id, $"Cannot unprocess payment for order. {rEx.Message}");
            }
            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UnprocessPaymentInternal // a repeat: OperationServiceInternal.UnprocessPaymentInternal is built in OperationServiceInternal.Prepay.cs
        private void UnprocessPaymentInternal(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal, Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, Brarovo.CashServer.Services.Data.LockInfo.ILockHolder lh, (Brarovo.CashServer.Services.Data.PrepayStatus, Brarovo.CashServer.Services.Data.ICafeSession) statusAndSession) {
            var (status, cafeSession) = statusAndSession;
            // Prepays need CAN_REMOVE_PREPAY and take the fiscal-return path. Other payments are
            // cancelled directly, and only external ones need CAN_DELETE_EXTERNAL_PAYMENTS and
            // raise the deleted-external event.
            if (paymentItem.Prepay) {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);
                var isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);
                var cashMoneyInCashRegister = cafeSession.GetCalculatedBookCash();
                // The cash limit applies only to cash types returned fiscally. Example: book cash
                // 300 blocks returning a 500 prepay, while an unfiscal return of the same prepay
                // is allowed.
                if ((paymentItem.Type is Brarovo.CashServer.Services.Data.ICashPaymentType) && isPrepayReturnFiscal && paymentItem.Sum > cashMoneyInCashRegister) {
                    throw new ConstraintViolationException($"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cashMoneyInCashRegister}.");
                }
                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            } else {
                if (paymentItem.IsExternal) {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }
                var orderBuilder = order.CreateBuilder();
                paymentItem.Cancel(orderBuilder, lh.LockedObjects, cafeSession, user, null);
                if (paymentItem.IsExternal) {
                    Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UnprocessPayment // a repeat: OperationServiceInternal.UnprocessPayment is built in OperationServiceInternal.DiscountCardsAndClients.cs
        private void UnprocessPayment(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            try {
                using (var lh = GetLockSilent(order)) {
                    CheckLock(lh);
                    // The lookup goes through IBaseOrder.Payments on the entity, not through a
                    // builder, so processed payments are found as stored.
                    var paymentItem = ((Brarovo.CashServer.Services.Data.Orders.IBaseOrder)order).Payments.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                    if (paymentItem == null) {
                        throw new ArgumentException($"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");
                    }
                    if (paymentItem.Status != PaymentItemStatus.Processed) {
                        throw new ConstraintViolationException($"Cannot unprocess payment in status {paymentItem.Status}.");
                    }
                    if (!paymentItem.CanPaySilently(order)) {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }
                    // The status and session come from where the payment was made. A null session
                    // means that session can no longer be used for the return.
                    var (status, cafeSession) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    if (cafeSession == null) {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }
                    EditSessionWriter.CheckChequeAdditionalInfo(cafeSession.CashRegister, chequeAdditionalInfo);
                    using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister)) {
                        if (cafeSessionToken == null) {
                            throw new CafeSessionException("Cannot unprocess payment. Some cash operations are blocking the cash register “{0}”.", cafeSession.CashRegister.FriendlyName);
                        }
                        // Checked again after the token is taken, because the session may have
                        // been closed or replaced while waiting.
                        if (cafeSession != Services.CafeSessions[cafeSession.CashRegister]) {
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                        }
                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (status, cafeSession));
                    }
                }
            } catch (FrontApiException) {
                throw;
            } catch (Exception ex) {
                throw new PaymentActionFailedException($"Error while unprocessing payment: {ex.Message}", localized: false);
            }
        }
#endif
        #endregion
    }
}
