/*
 * Implements the plugin-facing fiscal operations and registration helpers of the operation
 * service. The first operation prints a fiscal cheque for an order before it is paid, either on
 * this terminal or by asking the main cash terminal. The second reverses (stornos) a closed order
 * by creating a new order based on it and running the storno through the orders service. Both
 * flows lock the order and turn core failures into PaymentActionFailedException through the two
 * exception factories. The storno path appends every lock it takes to the shared
 * lockedObjectsToken. The remaining methods wrap plugin-supplied processors, providers and device
 * factories, register them with the integration services and return the IDisposable registration.
 */
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.V9Preview7.Extensions;

namespace IxteMex.Api.V9Preview7 {
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Runs the pre-payment hook and checks, then prints the fiscal cheque on this terminal or
		/// on the main cash terminal. In both branches the bill is printed from a finally block, so
		/// it runs whether the cheque print succeeds or throws.
		/// </summary>
		private void PrintFiscalChequeBeforePaymentOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, bool isPaymentLocal, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			// A false result from the pre-payment hook aborts before any lock is taken or anything
			// is printed.
			if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) {
				throw new IxteMex.Api.Exceptions.BeforeProceedOrderPaymentOperationException();
			}
			// Re-reads the order by id, so the checks below see the order's state after the
			// pre-payment hook has run.
			order = Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
			var hasRightToChooseCashRegisterForPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
			var isMainCash = Brarovo.CashServer.Services.ServiceFactory.Instance.MainCash.IsMainCash;
			// Example: a remote payment (isPaymentLocal false) requested on the main cash terminal
			// gives printLocally true, so the main cash never calls itself remotely.
			var printLocally = isPaymentLocal || isMainCash;
			var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
			// Evaluated once before printing; the same flag is passed to whichever finally block
			// runs.
			var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();
			// Only the local branch runs inside this lock; the remote branch runs after the using
			// block, so the order lock is already released when the main cash terminal is called.
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);
				Editors.EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
				Editors.EditSessionWriter.CheckOrderTypeFilledIfRequired(order, Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.PrintFiscalCheque);
				// Prices and discounts are calculated, or fixed values are reused, only to feed
				// the sum check below; they are not passed to the print call.
				var priceInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, priceInfo).ToList();
				Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, priceInfo, appliedDiscounts);
				if (printLocally) {
					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
					try {
						// Passes the objects locked by orderLock so the print runs under the lock
						// taken here.
						Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, hasRightToChooseCashRegisterForPayment, chequeAdditionalInfo, orderLock.LockedObjects, PluginCallerDeterminator.Instance, true);
					} catch (Brarovo.Framework.Exceptions.OperationFaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e) {
						// Remote payment faults become the API exception, with the reason derived
						// from the fault's payment state.
						throw CreatePaymentExceptionWithDetails(e);
					} finally {
						PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
					}
					Log.Info("Local print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
				}
			}
			if (!printLocally) {
				Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " is possible.");
				try {
					Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, hasRightToChooseCashRegisterForPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, true);
				} catch (CashServer.Services.Exceptions.FrontConnectionException e) {
					Log.Error("Remote print fiscal cheque before payment for order " + order.ToLogString() + " failed. " + e.Message);
					throw new IxteMex.Api.Exceptions.PaymentActionFailedException(e.Message, false);
				} catch (Brarovo.Framework.Exceptions.OperationFaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e) {
					throw CreatePaymentExceptionWithDetails(e);
				} finally {
					PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
				}
				Log.Info("Remote print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
			}
		}

		/// <summary>
		/// Reloads the order by id to see its status after the print attempt, and prints a bill
		/// only when the flag is set and the order is no longer New. Example: if the print failed
		/// and the order stayed New, no bill is printed. A null user throws even when needPrintBill
		/// is false.
		/// </summary>
		private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(Brarovo.CashServer.Services.Data.IUser user, System.Guid orderId, bool needPrintBill)
		{
			if (user == null)
				throw new System.ArgumentNullException("user");

			var order = Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(orderId);
			if (needPrintBill && order.Status != Brarovo.CashServer.Services.Data.OrderStatus.New) {
				IxteMex.Api.Print.PrintManager.Instance.PrintBill(order, user, withDuplicate: false, isFiscalCheque: true);
			}
		}

		/// <summary>
		/// Checks cheap preconditions first: storno support on the cash register, main cash
		/// connection and permission. Under the order lock it requires, in order: a closed order, a
		/// delivery that is not cancelled, an existing session, closing on this terminal, a
		/// delivery closable here, no returned items and no non-silent payments. It then holds the
		/// register's session, checks cheque extras, the drawer and the repayment sum, and creates
		/// and locks a new order. Storno runs on that new order, which is returned.
		/// </summary>
		private Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity StornoOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			Log.Info("Storno of order " + order.ToLogString() + " started.");
			if (!Services.CashRegister.IsStornoSupported) {
				throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfCashRegisterDoesNotSupportStorno);
			}
			Services.MainCash.CheckMainCashConnected();
			Editors.EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Brarovo.Data.Permission.CAN_STORN_CLOSED_ORDERS);
			using (var orderLock = GetLockSilent(order)) {
				CheckLock(orderLock);
				// Appends this lock's objects to the shared token, so the Storno call below
				// receives both the original and the new order's locked objects.
				lockedObjectsToken = lockedObjectsToken.Concat(orderLock.LockedObjects);
				if (!order.Status.IsClosedStatus()) {
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfOrderDoesNotClosed);
				}
				var deliveryOrder = order as Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
				if (deliveryOrder != null && deliveryOrder.Delivery.Status == Brarovo.CashServer.Services.Data.DeliveryStatus.Cancelled)
				{
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfDeliveryOrderCancelled);
				}
				// TryGet returns null when the order's session no longer exists, which is reported
				// as a closed session.
				var cafeSession = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(order.SessionId);
				if (cafeSession == null) {
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfOrderSessionWasClosed);
				}
				if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_OrderNotClosedOnCurrentTerminal);
				}
				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
				{
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotOrderDeliveryOnCurrentTerminal);
				}
				// Only dish entries are checked; a single entry with existing storned sale events
				// blocks the whole storno.
				foreach (var dishEntry in order.Items.OfType<Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry>())
				{
					// The null-conditional call handles a null result, and ToArray lets Any and
					// Length run without enumerating twice.
					var returnEvents = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(dishEntry.ItemSaleEventId)?.ToArray();
					if (returnEvents != null && returnEvents.Any())
					{
						Log.Warn(string.Format("Item already returned - id: '{0}', itemSaleEventId: '{1}', dishName: '{2}', countReturnEvents: '{3}'", dishEntry.Id, dishEntry.ItemSaleEventId, dishEntry.Dish.Name, returnEvents.Length));
						throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfOneOfItemsHasReturnEvent);
					}
				}
				Brarovo.CashServer.Services.Data.IPaymentItem oldPaymentItem;
				// Reading the payments can throw a BrarovoException; it is reported as
				// Failure_Undefined with the original exception supplying the details.
				try {
					oldPaymentItem = order.Payments.FirstOrDefault(payment => !payment.Type.IsSilent);
				} catch (Framework.Common.BrarovoException e) {
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_Undefined, null, e);
				}
				// Any payment whose type is not marked silent stops the storno here.
				if (oldPaymentItem != null) {
					throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotUnprocessNotSilentPaymentTransaction, string.Format("Storno of order {0} failed. Cannot unprocess not “silent” payment item {1} of payment type {2}.", order.ToLogString(), oldPaymentItem.Id, oldPaymentItem.Type.Id));
				}
				// Acquires use of the register's current session. A null result, or a current
				// session other than the order's, means the order's session was closed. Example:
				// an order closed in session A while the register is now in session B fails here.
				using (var acquired = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister)) {
					if (acquired == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister]) {
						throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfOrderSessionWasClosed);
					}
					if (cafeSession == null) {
						throw new System.InvalidOperationException(string.Format("Cafe session for cash register {0} doesn't exist despite of successful blocking.", cafeSession.CashRegister.Id));
					}
					// Storno is refused when any cafe session is not open.
					if (!Services.CafeSessions.IsAllCafeSessionsOpen) {
						throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotPrintFiscalChequeOnStornoOperationBlockedBySession);
					}
					var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
					// Each non-empty contact or settlement field must be supported by the register
					// of the order's session; an unsupported field throws its own failure state.
					if (chequeAdditionalInfo != null) {
						if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported()) {
							throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotPrintPhoneForSales);
						}
						if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported()) {
							throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotPrintEmailForSales);
						}
						if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported()) {
							throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotPrintSettlementPlaceForSales);
						}
					}
					Brarovo.CashServer.Services.Data.ICashDrawer cashDrawer = null;
					// A drawer is resolved only when the order has a cash payment and drawer
					// mapping is enabled; otherwise cashDrawer stays null and is passed to the
					// repayment check and Storno as null.
					if (order.GetPaymentItems().Any(payment => payment.Type.Kind == Brarovo.Data.PaymentTypeKind.Cash) && Services.CashDrawers.UseCashDrawersMapping) {
						var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
						if (cashDrawerHolder == null) {
							throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_NoSuitableCashDrawerForRepaymentFound);
						}
						cashDrawer = cashDrawerHolder.CashDrawer;
					}
					// Counts only Pay transactions whose UniqueNumber is 0. Example: Pay 100 with
					// number 0 and Pay 50 with number 7 give sumForGet = 100.
					var sumForGet = order.CloseInfo.GetPaymentTransactions(order.Id).Where(t => t.UniqueNumber == default(int)).Where(t => t.Type == Brarovo.Data.PaymentTransactionType.Pay).Sum(t => t.Sum);//return all money back
					var isFailedOrder = order.CashRegisterIdPaymentFailed != System.Guid.Empty;
					// The available-sum check is skipped for orders shut down on closing and for
					// orders with a recorded failed cash register id.
					if (!order.IsShutdownOnClosing && !isFailedOrder) {
						var cannotStornoReason = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, sumForGet);
						if (cannotStornoReason != null) {
							Log.Warn(cannotStornoReason);
							throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_NotEnoughCashInCashDrawerForRepayment);
						}
					}
					int newOrderNumber;
					try {
						// Delivery orders keep their own number; other orders get the next number
						// from the main cash, and a connection failure there aborts the storno.
						newOrderNumber = order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
					} catch (CashServer.Services.Exceptions.FrontConnectionException) {
						Log.Warn("Cannot get number for clone storned order " + order.ToLogString() + ".");
						throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotGetNewNumberForOrder);
					}
					var builder = order.CreateBuilder();
					System.Collections.Generic.Dictionary<System.Guid, System.Guid> returnedEventIds;
					var newOrder = Services.Orders.CreateNewOrderBasedOn(builder, newOrderNumber, out returnedEventIds);
					// The new order is locked as well, and its locked objects join the token
					// before Storno runs.
					using (var newOrderLock = GetLockSilent(newOrder.ToBaseOrder())) {
						CheckLock(newOrderLock);
						lockedObjectsToken = lockedObjectsToken.Concat(newOrderLock.LockedObjects);
						try {
							Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.Storno(builder, cafeSession, Services.DataFactory.CreateAuthData(user), newOrder, cashDrawer, lockedObjectsToken, over: false, isStorno: true, etoos: false, chequeAdditionalInfo: chequeAdditionalInfo, user: user, pluginCaller: PluginCallerDeterminator.Instance, withDuplicateReceipt: true);
						} catch (Framework.Common.BrarovoException e) {
							// Cases are tested top to bottom, so the first matching exception type
							// decides the reported state; any other BrarovoException maps to the
							// unknown-exception state.
							switch (e) {
								case Brarovo.CashServer.Services.Exceptions.PaymentProcessorActionCanceledException e1:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfPaymentProcessorActionCanceled, null, e1);
								case Brarovo.CashServer.Services.Exceptions.PaymentProcessorActionFailedException e2:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfPaymentProcessorActionFailed, null, e2);
								case Brarovo.CashServer.Services.Exceptions.BeforeDoChequeOperationException e3:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfBeforeDoChequeOperationExceptionOccurred, null, e3);
								case Brarovo.CashServer.Services.Exceptions.ChequeTaskProcessorException e4:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfChequeTaskProcessorExceptionOccurred, null, e4);
								case Brarovo.CashServer.Services.Exceptions.CashRegisterOperationException e5:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfCashRegisterOperationExceptionOccurred, null, e5);
								default:
									throw CreateStornoException(order, Brarovo.CashServer.Services.RemotePaymentState.Failure_CanNotStornoIfUnknownExceptionOccurred, null, e);
							}
						}
					}
					Log.Info("Storno of order " + order.ToLogString() + " completed.");
					// Returns the newly created storno order, not the original order.
					return newOrder.ToBaseOrder();
				}
			}
		}

		/// <summary>
		/// Builds and logs the failure, then returns the exception for the caller to throw. Without
		/// an inner exception, details come from the state's error message; with one, details are
		/// its message and it is logged with the error. Example message: "Storno of order X failed.
		/// Reason: &lt;state&gt;."
		/// </summary>
		private IxteMex.Api.Exceptions.PaymentActionFailedException CreateStornoException(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, Brarovo.CashServer.Services.RemotePaymentState state, string logMessage = null, System.Exception e = null)
		{
			if (logMessage == null) {
				logMessage = "Storno of order " + order.ToLogString() + " failed.";
			}

			string message;
			string details;
			if (e == null) {
				details = state.GetErrorMessage();
				message = string.Format("{0} Reason: {1}.", logMessage, state);
				Log.Error(message);
			} else {
				details = e.Message;
				message = string.Format("{0} Reason: {1}. Details: {2}", logMessage, state, details);
				Log.Error(message, e);
			}
			return new IxteMex.Api.Exceptions.PaymentActionFailedException(message, state.ToPaymentActionFailedExceptionReason(), details);
		}

		/// <summary>
		/// Casts the fault's state to RemotePaymentState and uses the failure details as the error
		/// message, falling back to the state's message when the details are blank. The fault's own
		/// message becomes the exception message.
		/// </summary>
		private IxteMex.Api.Exceptions.PaymentActionFailedException CreatePaymentExceptionWithDetails(Brarovo.Framework.Exceptions.OperationFaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e)
		{
			var state = (CashServer.Services.RemotePaymentState)e.Detail.RemotePaymentState;
			var details = e.Detail.FailureDetails;
			var errorMessage = details.IsNullOrWhiteSpace() ? state.GetErrorMessage() : details;
			Log.Error(string.Format("{0} Reason: {1}. Details: {2}", e.Message, state, errorMessage));
			return new IxteMex.Api.Exceptions.PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), errorMessage);
		}

		/// <summary>
		/// Only PermissionDeniedException is turned into false; any other exception from the access
		/// check propagates.
		/// </summary>
		private static bool CheckCanEditOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrder order)
		{
			try
			{
				Editors.EditSessionWriter.CheckOrderAccessPermissions(order, user);
			}
			catch (IxteMex.Api.Exceptions.PermissionDeniedException)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// An existing payment system with the same key must be external. When none exists, the key
		/// is registered on the server with a synchronous call, and a false result or a service
		/// error becomes a registration exception. The wrapped processor is then registered
		/// locally, and a duplicate key produces the already-registered exception from the supplied
		/// factory.
		/// </summary>
		private System.IDisposable RegisterPaymentSystem(RemotingHelpers.RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			var key = paymentProcessor.PaymentSystemKey;
			var name = paymentProcessor.PaymentSystemName;
			var existingPaymentSystem = Services.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IPaymentSystem>().FirstOrDefault(x => x.Key == key);
			if (existingPaymentSystem != null)
			{
				if (!existingPaymentSystem.IsExternal)
				{
					throw new Front.Api.Exceptions.PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
				}
			}
			else
			{
				try
				{
					if (!Brarovo.Data.V3.ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
					{
						throw new Front.Api.Exceptions.PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
					}
				}
				catch (Brarovo.Data.BrarovoServiceException e)
				{
					throw new Front.Api.Exceptions.PaymentSystemRegistrationException(e.Message);
				}
			}

			return Common.ServiceProviderFactory.Integrations.RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, new V9Preview7.Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder,
				externalFiscalPaymentTypeGroup.ToBrarovoType()), () => new PluginServiceAlreadyRegisteredException<Front.Api.Payment.IPaymentProcessorWrapper>(key));
		}

		private System.IDisposable RegisterExternalCourierServicesProvider(string providerId,
			System.Func<(System.Guid id, string name)[]> getServicesCallback)
		{
			// Adapts the short callback: each service gets hasDiscount false, no logo and no hint.
			// The offer callback always returns HasCancelWithoutConfirmation with a null second
			// value.
			return Common.ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId,
				() => getServicesCallback().Select(t => (t.id, t.name, false, null as byte[], null as string)).ToArray(),
				(deliveryPoint, uuid, callback) => new CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult(CashServer.Services.Data.Deliveries.ChooserDialogResult.HasCancelWithoutConfirmation, null),
				() => new PluginServiceAlreadyRegisteredException<IExternalCourierServicesProvider>(providerId));
		}

		private System.IDisposable RegisterExternalCourierServicesProvider(
			string providerId,
			System.Func<(System.Guid id, string name, bool hasDiscount, byte[] logo, string hint)[]> getServicesCallback,
			System.Func<(Data.Brd.DeliveryPoint deliveryPoint, System.Guid uuid, UI.IViewManager callback), Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			// Passes both callbacks through unchanged; a duplicate provider id produces the
			// already-registered exception.
			return Common.ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId, getServicesCallback, getOfferCallback, () => new PluginServiceAlreadyRegisteredException<IExternalCourierServicesProvider>(providerId));
		}

		private System.IDisposable RegisterExternalAddressSearchProvider(System.Func<string, (string Country, string Region, string Street, string StreetType, decimal lat, decimal lon, string Separator,
				string Index,
				string RegionType,
				string District,
				string City,
				string Locality,
				string Court,
				int? combinedLength)[]> getAddressesCallback)
		{
			// The provider is registered under the plugin's name.
			return Common.ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
		}

		private System.IDisposable RegisterExternalCompanyInfoSearchProvider(
			System.Func<string, Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
		{
			// A null result from the plugin passes through as null; any other result is converted
			// to the cash server type.
			return Common.ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(s =>
			{
				var result = getCompanyInfoCallback(s);

				return result == null ? null : result.ConvertToCashServer();
			}, plugin.Name);
		}

		/// <summary>
		/// The cash register wrapper also receives the plugin, unlike the scale wrapper below.
		/// </summary>
		private System.IDisposable RegisterCashRegisterFactory(RemotingHelpers.RemotableCashRegisterFactory cashRegisterFactory)
		{
			return RegisterDeviceFactory(
				cashRegisterFactory,
				new Device.CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
		}

		/// <summary>
		/// Shares the generic registration path with the cash register factory.
		/// </summary>
		private System.IDisposable RegisterScaleFactory(RemotingHelpers.RemotableScaleFactory scaleFactory)
		{
			return RegisterDeviceFactory(
				scaleFactory,
				new Device.ScaleFactoryWrapper(scaleFactory));
		}

		/// <summary>
		/// Registers under the factory's code and description; a duplicate code produces an
		/// already-registered exception built from that code.
		/// </summary>
		private static System.IDisposable RegisterDeviceFactory<T>(T deviceFactory, Devices.IDeviceFactoryWrapper deviceFactoryWrapper)
			where T : RemotingHelpers.RemotableDeviceFactory
		{
			return Common.ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper, factoryCode => new PluginServiceAlreadyRegisteredException<T>(factoryCode));
		}

		/// <summary>
		/// Rejects a null processor before wrapping it with the plugin name, the log and the
		/// plugin.
		/// </summary>
		private System.IDisposable RegisterChequeTaskProcessor(RemotingHelpers.RemotableChequeTaskProcessor chequeTaskProcessor)
		{
			if (chequeTaskProcessor == null)
				throw new System.ArgumentNullException(nameof(chequeTaskProcessor));

			return Common.ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new Device.ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, this.plugin));
		}

		/// <summary>
		/// Returns the inverse of the payment type's incompatibility check; null arguments throw
		/// before it is called.
		/// </summary>
		private static bool CanProductBePaidWithPaymentType(CashServer.Services.Data.IProduct product, CashServer.Services.Data.IPaymentType paymentType)
		{
			if (product == null)
				throw new System.ArgumentNullException(nameof(product));
			if (paymentType == null)
				throw new System.ArgumentNullException(nameof(paymentType));
			return !paymentType.IsIncompatibleWithProduct(product);
		}
	}
}
