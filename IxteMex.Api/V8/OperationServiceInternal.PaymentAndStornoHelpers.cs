/*
 * Checks preconditions for and runs several operation-service actions: bill cancellation, delayed
 * cooking start, banquet and table-reserve cheque printing, order payment and storno of closed
 * orders. Most actions take a silent lock on the entity, confirm it with CheckLock, and do all
 * checks and the service call inside that using block, so the lock is released even when a check
 * throws. Payment either runs locally under the lock or calls the main cash service after the lock
 * is released. Storno turns each failed step into a RemotePaymentState, and CreateStornoException
 * wraps that state in a PaymentActionFailedException; remote payment faults go through
 * CreatePaymentExceptionWithDetails.
 */
extern alias IxteMexApiV8;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using PrintManager = IxteMex.Api.PrintManager;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using IxteMex.Api.Print;

namespace IxteMex.Api.V8
{
	using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
	using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Throws on the first failed check, in this order: delivery order, status other than BILL,
		/// missing permission, access or fiscalization error, banquet reserve not in Eating status,
		/// and no waiter. It returns nothing when every check passes.
		/// </summary>
		private void PrecheckCancelBillOperation(IUser user, IBaseOrder orderBuilder, bool unconfirmedBillCancellation)
		{
			var deliveryOrderBuilder = orderBuilder as IDeliveryOrderBuilder;
			if (deliveryOrderBuilder != null)
			{
				throw new ConstraintViolationException("Cannot cancel bill for delivery order.");
			}
			if (orderBuilder.Status != OrderStatus.BILL)
			{
				throw new ConstraintViolationException(string.Format("Cannot cancel bill for order in status {0}.", orderBuilder.Status));
			}
			// An unconfirmed bill cancellation skips only the CAN_CANCEL_BILL permission check.
			// The access, fiscalization, reserve and waiter checks still apply to it.
			if (!unconfirmedBillCancellation && !user.Allowed(Permission.CAN_CANCEL_BILL))
			{
				throw new PermissionDeniedException("Access denied. User must have " + Permission.CAN_CANCEL_BILL.LocalName +
					" permission to cancel bill.", new[] { Permission.CAN_CANCEL_BILL.Code }, new[] { Permission.CAN_CANCEL_BILL.LocalName });
			}
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(orderBuilder);
			// Guid.Empty means the order has no reserve, so only orders linked to a reserve load
			// it and check its status.
			if (orderBuilder.ReserveId != Guid.Empty)
			{
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				if (reserve.Status != ReserveStatus.Eating)
				{
					throw new ConstraintViolationException(
						string.Format("Cannot cancel bill cheque for banquet in status {0}.",
							reserve.Status.ToApiReserveStatus()));
				}
			}
			if (orderBuilder.Waiter == null)
			{
				throw new InvalidOperationException("Cannot cancel bill for order without waiter.");
			}
		}

		/// <summary>
		/// Checks that every requested product can start cooking, prints the serve cheque and then
		/// starts cooking. The locked objects are passed to the orders service so it works under
		/// the lock taken here.
		/// </summary>
		private void StartProductsCooking(IUser user, IBaseOrderEntity order,
			IEnumerable<IOrderCookingItem> products)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

				var orderBuilder = order.CreateBuilder();

				// The result is materialized once, so each of the Any checks below reads the same
				// converted list and does not convert again.
				var newCookingItems = EditSessionWriter.ConvertOrderCookingItems(products, orderBuilder).ToList();

				// An empty conversion result fails with an ArgumentException naming "products",
				// before any permission check runs.
				if (newCookingItems.Count == 0)
				{
					throw new ArgumentException("Products list is empty", "products");
				}

				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

				if (newCookingItems.Any(item => item.IsDeleted()))
				{
					throw new ConstraintViolationException("One or more products are deleted.");
				}

				// A null PrintTime means the product has not been printed, and products must be
				// printed before cooking can start.
				if (newCookingItems.Any(item => item.PrintTime == null))
				{
					throw new ConstraintViolationException("One or more products haven't been printed yet. Use PrintOrderItemProducts method first.");
				}

				if (newCookingItems.Any(item => item.CookingStartTime != null))
				{
					throw new ConstraintViolationException("Cooking of one or more products already started. Cannot start cooking twice.");
				}

				// Only an upper bound is checked here: a course of 21 is rejected, while 20
				// passes.
				if (newCookingItems.Any(i => i.Course > 20))
				{
					throw new ConstraintViolationException("One or more products have invalid course. Delayed cooking start is supported for courses [2; {0}] only.",
						20);
				}

				// The serve cheque is printed first, so if printing throws, cooking is never
				// started.
				PrintManager.Instance.PrintProductsServeCheque(order, newCookingItems, Services.Orders.CreatePrinterCounter(orderBuilder));

				Services.Orders.StartProductsCooking(orderBuilder, newCookingItems, true, lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Prints the preliminary banquet cheque. This needs a confirmed reserve that is a banquet,
		/// has an order, and whose order has at least one included item.
		/// </summary>
		private void PrintBanquet(IUser user, IReserveEntity reserve)
		{
			using (var lockHolder = GetLockSilent(reserve))
			{
				CheckLock(lockHolder);

				if (reserve.Status != ReserveStatus.Confirmed)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
				}

				if (!reserve.IsBanquet)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
				}

				if (reserve.OrderId == Guid.Empty)
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
				}

				var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);

				// An order with no included items counts as empty and is rejected.
				if (Services.Orders.GetIncludedItems(order).IsEmpty())
				{
					throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
				}

				PrintManager.Instance.PrintBanquetPreliminaryCheque(reserve);
			}
		}

		/// <summary>
		/// Static and takes no lock. The reserve status is the only check before the reserve info
		/// is printed.
		/// </summary>
		private static void PrintTableReservedCheque(IUser user, IReserve reserve)
		{
			if (reserve.Status != ReserveStatus.Confirmed)
			{
				throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
			}
			PrintManager.Instance.PrintTablesReserveInfo(reserve);
		}

		/// <summary>
		/// A null paymentType means plain order payment, as PayOrder passes. The payment runs
		/// locally when the caller asks for it or when this instance is the main cash; otherwise it
		/// is sent to the main cash payment service by ids.
		/// </summary>
		private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, bool isPaymentLocal, Brarovo.CashServer.Services.Data.IPaymentType paymentType, decimal sum, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isBrarovoPlus = ServiceFactory.Instance.MainCash.IsMainCash;
			// Example: with isPaymentLocal false on an instance that is not the main cash, this is
			// false, and the order is only validated under the lock before the remote call.
			var tryHandlePaymentLocally = isPaymentLocal || isBrarovoPlus;

			var serverChequeInfo = apiChequeAdditionalInfo.ConvertFromApi();

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				// Payment-type checks apply only when a type is given. Delivery orders are refused
				// this path and must be paid through PayOrder.
				if (paymentType != null)
				{
					if (order is IDeliveryOrder)
					{
						throw new PaymentActionFailedException(
							"Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.",
							false);
					}

					EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

					if (!paymentType.IsPayOnWaiterAllowed(false))
					{
						throw new EntityUsingException(paymentType.Id, string.Format("Using payment type {0} ({1}) is disabled for remote payment.", paymentType.Name, paymentType.Id));
					}
				}

				// The order-type check, the price and discount calculation and the
				// bill-cancellation sum check run on both paths, always under the lock.
				EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.FillOnPrecheque);

				// The computed prices and applied discounts are used only to check the sums of a
				// bill that was cancelled without confirmation.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

				EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, appliedDiscountItems);

				if (tryHandlePaymentLocally)
				{
					Log.Info("Local payment of order " + order.ToLogString() + " is possible.");

					try
					{
						Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashierForMultiCashRegisterPayment,
							serverChequeInfo, lockHolder.LockedObjects, Common.PluginCallerDeterminator.Instance, true);
					}
					catch (OperationFaultException<RemotePaymentFailure> e)
					{
						// A remote payment fault raised locally is rethrown as a
						// PaymentActionFailedException that carries the failure state and its
						// details.
						throw CreatePaymentExceptionWithDetails(e);
					}

					Log.Info("Local payment of order " + order.ToLogString() + " completed.");
				}
			}

			// The remote call runs after the using block has released the order lock, and it
			// passes only ids rather than entities.
			if (!tryHandlePaymentLocally)
			{
				Log.Info("Remote payment of order " + order.ToLogString() + " is possible.");

				try
				{
					// A missing payment type is sent as Guid.Empty.
					Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum, askCashierForMultiCashRegisterPayment,
						serverChequeInfo, Common.PluginCallerDeterminator.Instance, true);
				}
				catch (FrontConnectionException e)
				{
					// A connection failure is logged and rethrown as a
					// PaymentActionFailedException with the connection error message.
					Log.Error("Remote payment of order " + order.ToLogString() + " failed. " + e.Message);

					throw new PaymentActionFailedException(e.Message, false);
				}
				catch (OperationFaultException<RemotePaymentFailure> e)
				{
					throw CreatePaymentExceptionWithDetails(e);
				}

				Log.Info("Remote payment of order " + order.ToLogString() + " completed.");
			}
		}

		/// <summary>
		/// Pays the order with no payment type and a zero sum.
		/// </summary>
		private void PayOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
		}

		/// <summary>
		/// Storno of a closed order: checks the terminal, session, payments, cheque delivery
		/// options and drawer cash, then creates and locks a clone under a new number and runs the
		/// storno on the original. It returns the clone.
		/// </summary>
		private IBaseOrderEntity StornoOrder(
			IUser user,
			IBaseOrderEntity order,
			IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info("Storno of order " + order.ToLogString() + " started.");

			// Cash register support and permission are checked before any lock is taken.
			if (!Services.CashRegister.IsStornoSupported)
			{
				throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
			}

			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				// lockedObjectsToken gathers the objects from both locks and is passed to Storno
				// below.
				lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

				if (!order.Status.IsClosedStatus())
				{
					throw CreateStornoException(order, RemotePaymentState.OrderStatusIsNotClosed);
				}

				var deliveryOrder = order as IDeliveryOrderEntity;
				// A delivery order whose delivery is already Closed cannot be storned.
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.Closed)
				{
					throw CreateStornoException(order, RemotePaymentState.DeliveryIsClosed);
				}

				var session = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
				if (session == null)
				{
					throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
				}

				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.OrderCloseAndStornoOnDifferentTerminalNotSupported);
				}

				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, RemotePaymentState.SubsidiaryDeliveryOnDistributedHall);
				}

				IPaymentItem paymentItem;
				try
				{
					// A BrarovoException thrown while the payments are scanned is reported as
					// PaymentTypeNotFound.
					paymentItem = order.Payments.FirstOrDefault(p => !p.CanPaySilently(order));
				}
				catch (BrarovoException exception)
				{
					throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, e: exception);
				}

				// Storno goes ahead only when every payment can be paid silently; the first
				// other payment item found stops it.
				if (paymentItem != null)
				{
					throw CreateStornoException(order, RemotePaymentState.UnsupportedPaymentProcessor,
						$"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {paymentItem.Id} of payment type {paymentItem.Type.Id}.");
				}

				// The cafe session for the order's cash register is held for the rest of the
				// storno. If it cannot be taken, or the register's current session is not the
				// order's session, the storno fails with CafeSessionNotFound.
				using (var cafeSessionRef = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
				{
					if (cafeSessionRef == null || session != Services.CafeSessions[session.CashRegister])
					{
						throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
					}
					if (session == null)
					{
						throw new InvalidOperationException(string.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", session.CashRegister.Id));
					}
					// The storno requires every cafe session to be open, not just the order's
					// session.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen)
					{
						throw CreateStornoException(order, RemotePaymentState.SomeOfCafeSessionsIsClosed);
					}
					var serverChequeInfo = apiChequeAdditionalInfo.ConvertFromApi();
					// Null cheque info skips these checks. A non-empty phone, email or settlement
					// place each needs the matching support on the session's cash register.
					if (serverChequeInfo != null)
					{
						if (!serverChequeInfo.Phone.IsNullOrEmpty() && !session.CashRegister.IsSmsSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSmsSendingNotSupported);
						}
						if (!serverChequeInfo.Email.IsNullOrEmpty() && !session.CashRegister.IsEmailSendingSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeEmailSendingNotSupported);
						}
						if (!serverChequeInfo.SettlementPlace.IsNullOrEmpty() && !session.CashRegister.IsSettlementPlaceSupported())
						{
							throw CreateStornoException(order, RemotePaymentState.ChequeSettlementPlaceNotSupported);
						}
					}

					ICashDrawer cashDrawer = null;
					// A cash drawer is needed only when drawer mapping is on and some payment type
					// opens the drawer on pay.
					if (
						order.GetPaymentItems().Any(p => p.Type.OpenCashDrawerOnPay)
						&& Services.CashDrawers.UseCashDrawersMapping)
					{
						var drawerHolder = Services.CashDrawers.GetFirstCashDrawer(session.CashRegister, user);
						if (drawerHolder == null)
						{
							throw CreateStornoException(order, RemotePaymentState.UserCashDrawerNotFound);
						}
						cashDrawer = drawerHolder.CashDrawer;
					}

					// Only cash payments that print a cheque and are fiscalized here count, without
					// discount-like and prepay-closed transactions: the sum paid back from the drawer.
					var totalProcessedPayments = order.CloseInfo.GetPaymentTransactions(order.Id)
													  .Where(x => !x.IsFiscalizedExternally)
													  .Where(x => !x.IsProcessedAsDiscount && !(x is IOrderPrepayClosedTransaction) && x.PaymentType.PrintCheque && x.Type == TransactionType.CASH)
													  .Sum(x => x.Sum);

					// Guid.Empty means no cash register has recorded a failed payment for this
					// order.
					var isPaymentFailed = order.CashRegisterIdPaymentFailed != Guid.Empty;
					// Cash availability is checked only when the order was not shut down on
					// closing and no payment failed. Example: if 500 was paid in cash and the
					// drawer cannot pay back 500, the check returns a message and the storno fails
					// with CashNotEnough.
					if (!order.IsShutdownOnClosing && !isPaymentFailed)
					{
						var errorMessage = Services.Orders.CheckAvailableRepaymentSum(session, cashDrawer, totalProcessedPayments);
						if (errorMessage != null)
						{
							Log.Warn(errorMessage);

							throw CreateStornoException(order, RemotePaymentState.CashNotEnough);
						}
					}

					int cloneOrderNumber;
					try
					{
						// A delivery order keeps its own number for the clone; any other order
						// gets the next number from the main cash. A connection failure becomes
						// NextOrderNumberNotReceived.
						cloneOrderNumber = (order is IDeliveryOrderEntity) ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					}
					catch (FrontConnectionException)
					{
						Log.Warn("Cannot get number for clone storned order " + order.ToLogString() + ".");

						throw CreateStornoException(order, RemotePaymentState.NextOrderNumberNotReceived);
					}

					var orderBuilder = order.CreateBuilder();

					Dictionary<Guid, Guid> changedMenuItemsMap;
					var newOrderBuilder = Services.Orders.CreateNewOrderBasedOn(orderBuilder, cloneOrderNumber, out changedMenuItemsMap);

					// The clone is locked as well, and its locked objects are added to the token
					// before Storno runs, so the call covers both orders.
					using (var lockHolderNew = GetLockSilent(newOrderBuilder.ToBaseOrder()))
					{
						CheckLock(lockHolderNew);
						lockedObjectsToken = lockedObjectsToken.Concat(lockHolderNew.LockedObjects);

						try
						{
							ServiceFactory.Instance.Orders.Storno(orderBuilder, session,
								Services.DataFactory.CreateAuthData(user), newOrderBuilder, cashDrawer, lockedObjectsToken, null, false, true, false, serverChequeInfo,
								null, false, false, user, Common.PluginCallerDeterminator.Instance, true, null, false);
						}
						catch (BrarovoException exception)
						{
							// The first matching exception type, in this order, picks the state:
							// canceled, processing failed, before-cheque operation, cheque task,
							// cash register; any other type becomes UnkonwnError.
							RemotePaymentState error;
							if (exception is PaymentProcessorActionCanceledException)
							{
								error = RemotePaymentState.PaymentsProcessingCanceled;
							}
							else
							{
								if (exception is PaymentProcessorActionFailedException)
								{
									error = RemotePaymentState.PaymentsProcessingFailed;
								}
								else
								{
									if (exception is BeforeDoChequeOperationException)
									{
										error = RemotePaymentState.BeforeDoChequeOperationFailed;
									}
									else
									{
										if (exception is ChequeTaskProcessorException)
										{
											error = RemotePaymentState.ChequeTaskProcessorFailed;
										}
										else
										{
											error = exception is CashRegisterOperationException
																 ? RemotePaymentState.CashRegisterOperationFailed
																 : RemotePaymentState.UnkonwnError;
										}
									}
								}
							}

							throw CreateStornoException(order, error, e: exception);
						}
					}

					Log.Info("Storno of order " + order.ToLogString() + " completed.");

					// The caller receives the clone built from the new order builder, not the
					// storned original.
					return newOrderBuilder.ToBaseOrder();
				}
			}
		}

		/// <summary>
		/// Builds, logs and returns the exception but does not throw it; every caller throws the
		/// result. Without an inner exception the details come from the state's error message,
		/// otherwise from the exception's message, and the exception is logged too.
		/// </summary>
		private PaymentActionFailedException CreateStornoException(
			IBaseOrder order,
			RemotePaymentState state,
			string logMessage = null,
			Exception e = null)
		{
			if (logMessage == null)
			{
				logMessage = "Storno of order " + order.ToLogString() + " failed.";
			}

			string reason;
			string details;

			if (e == null)
			{
				details = state.GetErrorMessage();

				// ReSharper disable once UseStringInterpolation
				reason = string.Format("{0} Reason: {1}.", logMessage, state);
				Log.Error(reason);
			}
			else
			{
				details = e.Message;

				// ReSharper disable once UseStringInterpolation
				reason = string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, details);
				Log.Error(reason, e);
			}

			// Example: for state CashNotEnough with no log message and no exception, the reason
			// reads "Storno of order X failed. Reason: CashNotEnough." and the details hold the
			// state's error message.
			return new PaymentActionFailedException(reason, state.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// Turns a remote payment fault into a PaymentActionFailedException. The fault's numeric
		/// state is cast to RemotePaymentState, and the state's error message replaces failure
		/// details that are null or whitespace.
		/// </summary>
		private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
		{
			var state = (RemotePaymentState)e.Detail.RemotePaymentState;

			var failureDetails = e.Detail.FailureDetails;
			var failureMessage = failureDetails.IsNullOrWhiteSpace() ? state.GetErrorMessage() : failureDetails;

			Log.Error($"{e.Message} Reason: {state}. Details: {failureMessage}");

			return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), failureMessage);
		}
	}
}
