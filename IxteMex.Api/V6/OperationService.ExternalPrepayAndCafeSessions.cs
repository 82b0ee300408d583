extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Print;
using IxteMex.Api.V6.Data.Print;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Model;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityUsingException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityUsingException;
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    using CafeSessionException = IxteMexApiV6::IxteMex.Api.Exceptions.CafeSessionException;
	sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
		// a repeat: the built copy stands in OperationService.ServicesAndPastOrders.cs
#if REPEAT_OF_OperationService_11
		static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();
#endif

		private void ProcessExternalPrepay(IUser user, IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem) {
			if (user == null)
				throw new ArgumentNullException("user");
			if (order == null)
				throw new ArgumentNullException("order");
			if (apiPaymentItem == null)
				throw new ArgumentNullException("apiPaymentItem");

			// The order stays locked through the checks, the prepay and the save, so no other
			// change can slip in between them.
			using (var orderLock = order.GetNewLockSilent()) {
				CheckLock(orderLock);

				var orderBuilder = order.CreateBuilder();

				// SingleOrDefault throws if the order holds two payment items with the same id,
				// and returns null if it holds none.
				var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
				if (paymentItem == null) {
					throw new ArgumentException(
						string.Format(
							"Order №{0} ({1}) doesn't contain payment item ({2}).",
							order.Number,
							order.Id,
							apiPaymentItem.Id));
				}

				EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

				// Only a new item that is external and already processed externally
				// can become a prepay. Each failed rule throws before anything is changed.
				if (paymentItem.Status != PaymentItemStatus.New) {
					throw new ConstraintViolationException("Cannot process payment item in status {0}.", paymentItem.Status);
				}
				if (!paymentItem.IsExternal) {
					throw new ConstraintViolationException("Cannot process not external payment item.");
				}
				if (!paymentItem.IsProcessedExternally) {
					throw new ConstraintViolationException("Cannot process external payment item that is not processed externally.");
				}

				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
				}

				var deliveryOrder = order as IDeliveryOrderEntity;
				// With this setting off, a delivery order whose prepays include one keyed by a
				// cash register not in the local list is refused.
				if (deliveryOrder != null && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
					var localCashRegisters = Services.LocalDevices.CashRegisters;
					var hasPrepayOnOtherCashRegister = order
						.GetPrepayDictionary()
						.Any(pi => !localCashRegisters.Contains(pi.Key));

					if (hasPrepayOnOtherCashRegister) {
						throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
					}
				}

				EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to process prepay.", Permission.CAN_PROCESS_PREPAY);

				// A null session means other cash operations are holding the register; no changes
				// have been made to the order at that point.
				using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
					if (cafeSession == null) {
						throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
					}
					
					Log.DebugFormat(
						"Processing of external prepay (id={0}, sum={1}) of payment type {2} ({3}) for order №{4} ({5})...",
						paymentItem.Id,
						paymentItem.Sum,
						paymentItem.Type.Name,
						paymentItem.Type.Id,
						order.Number,
						order.Id);

					// The item leaves the order's external payments before it is re-added as a
					// prepay; the flag changes below turn it into an ordinary prepay item.
					Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);

					paymentItem.IsExternal = false;
					paymentItem.SetIsPrepay(true);

					var authData = Services.DataFactory.CreateAuthData(user);

					var session = Services.CafeSessions[cashRegister];
					try {
						// The server's AddPrepays takes the fiscal path when the payment type prints a
						// cheque, as V7 processes a prepay.
						var prices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
						var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices).ToList();
						// Печатать чек оплаты (внутренней!) на каждой интерфейсной станции не нужно. Достаточно сделать один раз.
						// Автономная станция с базой серверной должна печатать чек на фиковской. Это считается работой в сети.
						// Автономная станция с локальной базой должна печатать чек на фиковской. Это считается работой в сети.					
						// AddPrepays prints the receipt itself when the payment type prints no fiscal
						// cheque, when the cash register's driver is virtual, or when the register is
						// set to print non-fiscal prepay cheques.
						Services.Orders.AddPrepays(orderBuilder, session, new[] { paymentItem }, authData,
							orderLock.LockedObjects, null, ServiceBackgroundRunner.SilentAction, null,
							paymentItem.TaxationSystem, null, null, false, discounts, prices,
							Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, prices, discounts),
							PluginCallerDeterminator.Instance, true);
					} catch (BrarovoException ex) {
						Log.Warn(ex);
						throw new EntityUsingException(
							order.Id,
							string.Format("Can't process external prepay for order. {0}", ex.Message));
					}					

					// Runs only after the prepay above succeeded; a BrarovoException there is
					// rethrown first, so this field is left as it was.
					orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;

					// Saving under the order lock's token makes the removal, the new prepay and
					// the cleared failure marker persist together, and only once everything above
					// has succeeded.
					orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);

					Log.DebugFormat(
						"Processing of external prepay (id={0}, sum={1}) of payment type {2} ({3}) for order №{4} ({5}) completed.",
						paymentItem.Id,
						paymentItem.Sum,
						paymentItem.Type.Name,
						paymentItem.Type.Id,
						order.Number,
						order.Id);
				}
			}
		}

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		private void OpenCafeSession(IUser user) {
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to open cafe session.", Permission.CAN_OPEN_CAFE_SESSION);

			if (!Services.MainCash.IsMainCash)
				throw new ConstraintViolationException("Cafe session opening is supported for main cash only.");
			if (Services.LocalDevices.IsMultiCashRegisterConfiguration)
				throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
			if (!user.OnlyForPlugins && !Services.PersonalSessions.Has(user))
				throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);

			// Cафе сессия открывается только на виртуальной смене.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
				throw new ConstraintViolationException("Default cash register is not configured.");
			if (!cashRegister.IsVirtual())
				throw new ConstraintViolationException("Cafe session opening is supported for a virtual cash register only.");
			if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);

			// The extra X-report permission is demanded only when the setting is on, because
			// opening prints an X-report.
			if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission) {
				EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to confirm X-Report.", Permission.CAN_RECALCULATE_AND_X_REPORT);
			}

			Log.Debug("Trying to open cafe session.");
			// Opening order: the device session is opened, then the X-report is printed, then
			// plugins are notified, and only then is the cafe session registered. A failure in
			// either device step throws before the cafe session is opened.
			using (var sessionManagement = Services.CafeSessions.TryManageCafeSession(cashRegister, false)) {
				if (sessionManagement == null)
					throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

				var openSessionResult = Services.LocalDevices.OpenSession(cashRegister, user);
				if (!openSessionResult.Success) {
					Log.ErrorFormat("Failed to open session: {0}", openSessionResult.Message);
					throw new CafeSessionException("Failed to open session: {0}", openSessionResult.Message);
				}

				// печать Х отчета

				var report = Services.Reports.GetAndExecuteXReport(false, cashRegister);
				XElement markup = report.GetMarkup();

				var printReportResult = Services.LocalDevices.PrintXReport(cashRegister, markup, user);
				if (!printReportResult.Success) {
					Log.ErrorFormat("Failed to print X-Report: {0}", printReportResult.Message);
					throw new CafeSessionException("Failed to print X-Report: {0}", printReportResult.Message);
				}

				Services.FrontEvents.FireXReportPrinted();

				// Открываем сессию
				Services.ApiExtensions.CafeSessionStateChanging(true, cashRegister, _ => { });
				Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
			}
		}
#endif

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		/// <summary>
		/// Закрывает кафе сессию на смене.
		/// </summary>
		/// <param name="user">Cотрудник.</param>
		/// <exception cref="ConstraintViolationException">Недопустимые условия для закрытия кафе сессии.</exception>
		/// <exception cref="CafeSessionException">Не удалось закрыть кафе сессию по внутрент причинам.</exception>
		private void CloseCafeSession(IUser user) {
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to close cafe session.", Permission.CAN_CLOSE_SESSION);

			if (!Services.MainCash.IsMainCash)
				throw new ConstraintViolationException("Cafe session closing is supported for main cash only.");
			if (Services.LocalDevices.IsMultiCashRegisterConfiguration)
				throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
			if (!user.OnlyForPlugins && !Services.PersonalSessions.Has(user))
				throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);

			// Cафе сессия закрывается только на виртуальной смене.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
				throw new ConstraintViolationException("Default cash register is not configured.");
			if (!cashRegister.IsVirtual())
				throw new ConstraintViolationException("Cafe session closing is supported for a virtual cash register only.");
			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

			Log.DebugFormat("Trying to close cafe session.");
			using (var sessionManagement = Services.CafeSessions.TryManageCafeSession(cashRegister, true)) {
				if (sessionManagement == null)
					throw new CafeSessionException("Cannot starting cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

				// Orders in Paying or Cooked status block closing entirely, regardless of settings
				// and permissions.
				if (Services.FrontEntities.GetAll<IBaseOrderEntity>(e => e.Status.In(OrderStatus.Paying, OrderStatus.Cooked)).Any())
					throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found. To reset orders to a consistent state and be able to close the cafe session, restart velvoBex.");

				var cafeSession = Services.CafeSessions[cashRegister];
				var sessionRel = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
				var lockables = sessionRel.GetLockables().ToArray();

				ILockHolder @lock = null;
				try {
					// A lock is taken only when there are related entities; with none, removal
					// below uses the empty token.
					if (lockables.Length > 0) {
						@lock = Services.Locks.GetLock(LockedObjectsTokenExtensions.Empty, lockables);
						CheckLock(@lock);
					}

					// Any open personal session blocks closing only under the CLOSE_ALL or
					// CLOSE_OUT_SHEDULE verification setups.
					if (Services.PersonalSessions.GetAllSessions().Any() &&
						Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
						CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
						CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
						throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");

					// srv-17416 настройка CafeSessionCloseOpenOrdersSetup для запрета закрытия С нераспечатанными чеками отменяет разделение на в статусе бил и Новый

					var orders = GetOrders()
						.Where(o => o.Status.In(OrderStatus.New, OrderStatus.Bill) &&
									(!(o is IFastFoodOrder) || ((IFastFoodOrder)o).OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id) &&
									o.ReserveId == Guid.Empty &&
									!(o is IDeliveryOrder)) // srv-10221: Доставки закрываются вместе с сессией.
						.ToList();
					if (orders.Any()) {
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL) {
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
						}
						// One billed order is enough to require the stricter permission; with only
						// New orders, either of the two permissions will do.
						if (orders.Any(o => o.Status == OrderStatus.Bill)) {
							EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to transfer unclosed billed orders.", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						}
						else {
							EditSessionWriter.CheckPermission(user, PermissionsCheckMode.OneOf, "Access denied. User must have {0}, {1} permissions to transfer unclosed orders.", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
						}
					}

					if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.Closed, OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid))))
						throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");

					// Plugins are told about the closing only after every blocking check has
					// passed.
					Services.ApiExtensions.CafeSessionStateChanging(false, cashRegister, _ => { });

					Log.Debug("Calculating session cash");
					var sessionCash = cafeSession.GetCash();

					// Печать X-отчета.

					var report = Services.Reports.GetAndExecuteXReport(true, cashRegister);
					XElement markup = report.GetMarkup();

					// Выплата.

					Log.Debug("Executing pay out.");
					var payOutSum = sessionCash;

					var authData = Services.DataFactory.CreateAuthData(user);
					bool isZeroCashBeforeClose = false;
					// payOutSum is passed by reference and can be changed by the pay-out. The
					// close parameters then take the sum actually paid out and the remainder. For
					// example, cash 1000 with a payout of 800 leaves 200.
					AgentPostResult payOutResult = cafeSession.DoPayOutOnClose(
						authData,
						user,
						ref payOutSum,
						cafeSession.CashRegister.GetZeroCashOnClose(),
						true,
						ref isZeroCashBeforeClose
					);

					if (!payOutResult.Success) {
						Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
						throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
					}

					Log.Debug("Creating session close parameters.");
					var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(payOutSum, sessionCash - payOutSum, sessionCash, authData, user, false);

					Log.Debug("Closing cafe session.");
					// The X-report markup built before the pay-out is handed to the close. The
					// pay-out is completed and its cheque printed only after the session has
					// closed successfully.
					if (!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, markup, out var error)) {
						Log.ErrorFormat("Failed to close session: {0}", error);
						throw new CafeSessionException("Failed to close cafe session: {0}", error);
					}

					Log.Debug("Firing whole pay out event and printing cheque.");
					cafeSession.CompletePayOutOnClose(authData, user, payOutSum);

					Log.Debug("Removing session data.");
					// Related data is removed last, under the same lock token that was taken for
					// those entities.
					Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, sessionRel, @lock == null ? LockedObjectsTokenExtensions.Empty : @lock.LockedObjects);
				}
				finally {
					if (@lock != null)
						@lock.Dispose();
				}
			}
		}
#endif

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		static PrinterInfo GetPrinterRefSource(IPrinterRef printer) {
			return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
		}
#endif

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		static IxteMex.Api.Print.PrinterService PrinterService
		{
			get { return ApiServiceProviderFactory.PrinterService.Value; }
		}
#endif
	}
}
