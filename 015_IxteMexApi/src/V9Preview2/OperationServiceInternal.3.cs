/*
 * Exposes cafe session opening and closing, plus cash register device operations (session open, Z
 * report, drawer, status, query info and direct I/O), as helpers behind the plugin operation
 * service. Most helpers first run a permission check. The device helpers then take a usage request
 * from the cafe session service and hold it for the whole device call, so a register busy with
 * other cash operations is rejected with a CafeSessionException. Opening and closing instead take
 * a management request. Closing also locks the session's related entities until the finally block
 * releases them. Device results are converted to API types, and failures become exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.CodeContracts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Editors;
using IxteMex.Api.V9Preview2.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Model;
using IxteMex.MvcFramework;
using Brarovo.Logging;
using IUser = IxteMex.Api.Data.Security.IUser;
using QueryInfoResult = IxteMex.Api.Data.Device.Results.QueryInfoResult;
using CashRegisterStatusField = IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using OpenSessionTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask;

namespace IxteMex.Api.V9Preview2 {
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Rejects calls made through a notification handler's service (nonzero extensionPoint),
		/// then delegates to the private overload inside PreventDisposing so the service stays
		/// alive until the result is returned.
		/// </summary>
		IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature() {
			if (extensionPoint != 0) {
				throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
				return GetAlcoholMarkingPluginNomenclature();
			}
		}

		/// <summary>
		/// Every reference argument is null-checked before the extensionPoint test, so a null
		/// argument is reported even when the call comes from a notification handler's service; the
		/// elements inside productDatas are not checked.
		/// </summary>
		void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? itemSaleObjectType, string productName, string barcode, decimal length)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber) {
			productDatas.MustNotBeNull("productDatas");
			fsRarId.MustNotBeNull("fsRarId");
			user.MustNotBeNull("user");
			cashRegisterNumber.MustNotBeNull("cashRegisterNumber");
			shift.MustNotBeNull("shift");
			chequeNumber.MustNotBeNull("chequeNumber");
			if (extensionPoint != 0) {
				throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The API user is mapped to its data-layer user before the PreventDisposing scope is
			// entered, and that mapped user is what the private overload receives.
			var dataUser = GetUserSource(user);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
				AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, dataUser, cashRegisterNumber, shift, chequeNumber);
			}
		}

		private static bool IsAllCafeSessionsOpen() => Services.CafeSessions.IsAllCafeSessionsOpen;

		private static bool IsAllCafeSessionsClosed() => Services.CafeSessions.IsAllCafeSessionsClosed;

		/// <summary>
		/// Reads NeedSplitOrderBetweenCashRegisters, a different setting from the group
		/// MultiCashRegisterConfiguration flag that the open and close helpers reject.
		/// </summary>
		private static bool IsMultiCashRegisterConfiguration() => Services.Config.NeedSplitOrderBetweenCashRegisters;

		/// <summary>
		/// Checks run in a fixed order before the device is touched: permission, configuration,
		/// personal session, default register, not already open, optional X-report permission. Only
		/// then does it open the device session, print the X-report, fire the X-report and opening
		/// notifications, and record the session as open. If printing fails, nothing is recorded,
		/// although the device session may already have been opened.
		/// </summary>
		private static void OpenCafeSession(CashServer.Services.Data.IUser user) {
			EditSessionWriter.CheckPermission(user, $"open cafe session", Permission.CAN_OPEN_CAFE_SESSION);
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
				throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
			}

			// Users flagged OnlyForPlugins skip the personal-session requirement; every other user
			// must have one open.
			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
				throw new ConstraintViolationException($"Cafe session opening needs open personal session for {user.Name}.");
			}

			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null) {
				throw new ConstraintViolationException("Default cash register is not configured.");
			}

			if (Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
				throw new ConstraintViolationException($"Cafe session is already open on cash register “{cashRegister.FriendlyName}”.");
			}

			if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission) {
				EditSessionWriter.CheckPermission(user, $"confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
			}

			Log.Debug($"Trying to open cafe session.");
			// With throwException false, a register blocked by other cash operations yields null,
			// which is turned into a CafeSessionException; disposing the request releases the
			// register.
			using (var request = Services.CafeSessions.TryManageCafeSession(cashRegister, throwException: false)) {
				if (request == null) {
					throw new CafeSessionException($"Cannot starting cafe session opening because some cash operations are blocking the cash register “{cashRegister.FriendlyName}”.");
				}

				// The device session is opened here only when licensed module 21052601 is absent;
				// OpenCashRegisterSession accepts calls only when that module is present.
				if (!Services.License.IsModulePresent(21052601)) {
					var openSessionResult = Services.LocalDevices.OpenSession(cashRegister, user);
					if (!openSessionResult.Success) {
						Log.Error($"Failed to open session: {openSessionResult.Message}");
						throw new CafeSessionException($"Failed to open session: {openSessionResult.Message}");
					}
				}

				// Opening builds the full X-report (forEmbeddedOnly false), whereas closing and
				// the Z report build only the embedded one.
				var xmlReport = Services.Reports.GetAndExecuteXReport(forEmbeddedOnly: false, cashRegister).GetMarkup();
				var printXReportResult = Services.LocalDevices.PrintXReport(cashRegister, xmlReport, user);
				if (!printXReportResult.Success) {
					Log.Error($"Failed to print X-Report: {printXReportResult.Message}");
					throw new CafeSessionException($"Failed to print X-Report: {printXReportResult.Message}");
				}

				Services.FrontEvents.FireXReportPrinted();
				Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);
				Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
			}
		}

		/// <summary>
		/// Validates the same configuration, personal-session and register rules as opening, then
		/// checks orders, personal sessions and deliveries while holding locks on the session's
		/// entities. It then pays out, closes the session, completes the pay-out and removes the
		/// session's data, in that order.
		/// </summary>
		private void CloseCafeSession(CashServer.Services.Data.IUser user) {
			EditSessionWriter.CheckPermission(user, $"close cafe session", Permission.CAN_CLOSE_SESSION);
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
				throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
			}

			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
				throw new ConstraintViolationException($"Cafe session closing needs open personal session for {user.Name}.");
			}

			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null) {
				throw new ConstraintViolationException("Default cash register is not configured.");
			}

			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
				throw new ConstraintViolationException($"Cafe session is already close on cash register “{cashRegister.FriendlyName}”.");
			}

			Log.Debug($"Trying to close cafe session.");
			using (var request = Services.CafeSessions.TryManageCafeSession(cashRegister, throwException: true)) {
				if (request == null) {
					throw new CafeSessionException($"Cannot start cafe session closing because some cash operations are blocking the cash register “{cashRegister.FriendlyName}”.");
				}

				// A non-null list means orders with payment in progress exist; null means there
				// are none.
				var ordersInPaymentProcess = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
				if (ordersInPaymentProcess != null) {
					throw new CafeSessionException($"Cannot close cafe session. Orders with payment in process are found: {ordersInPaymentProcess.ToLogString()}. To reset orders to a consistent state and be able to close the cafe session, restart application.");
				}

				var cafeSession = Services.CafeSessions[cashRegister];
				if (cafeSession == null) {
					throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
				}

				// IsNullOrEmpty lets both null and an empty list pass.
				var wrongPaymentStatusOrders = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
				if (!wrongPaymentStatusOrders.IsNullOrEmpty()) {
					throw new CafeSessionException($"Cannot close cafe session. Closed orders with wrong payment status are found: {wrongPaymentStatusOrders}. Orders should be returned properly then the cafe session will be able to be closed.");
				}

				var sessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
				// Entities are locked only when any are lockable; the finally block disposes the
				// lock on every exit, including each exception thrown below.
				var lockables = sessionRelatedEntities.GetLockables().ToArray();

				ILockHolder lock_ = null;
				try {
					if (lockables.Any()) {
						lock_ = GetLockSilent(lockables);
						CheckLock(lock_);
					}

					// Open personal sessions block closing only when the setting is CLOSE_ALL or
					// CLOSE_OUT_SHEDULE.
					if (Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
						CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)) {
						throw new CafeSessionException($"Cannot close cafe session because there are open personal sessions which requiring to be closed.");
					}

					// An order counts as open when it is New or Bill, has no reserve, and is a
					// table-service order, is owned by this terminal, or the group is in tab mode.
					// For example, a Bill order owned by another terminal, not table service and
					// not in tab mode, is ignored.
					var openOrders = GetOrders(getArchived: false, getClosed: true).Cast<ICommonOrderEntity>().Where(o => {
						if (o.Status.In(OrderStatus.New, OrderStatus.Bill) && (o.IsTableServiceOrder() || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || Services.Config.Group.Current.IsTabMode)) {
							return o.ReserveId == Guid.Empty;
						}

						return false;
					}).ToList();
					// Under CLOSE_ALL, any open order blocks closing. Otherwise, a Bill order
					// requires CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, while New-only orders
					// accept either of the two permissions.
					if (openOrders.Any()) {
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL) {
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
						}

						if (openOrders.Any(o => o.Status == OrderStatus.Bill)) {
							EditSessionWriter.CheckPermission(user, $"transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						}
						else {
							EditSessionWriter.CheckPermission(user, PermissionsCheckMode.OneFrom, $"transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
						}
					}

					// The delivery query runs through UiDispatcher; any Paid, Prepaid or Outdated
					// delivery blocks closing.
					if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id)
						.Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.Outdated)))) {
						throw new CafeSessionException($"Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
					}

					// The closing notification fires only after every check has passed and before
					// cash is calculated.
					Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);
					Log.Debug("Calculating session cash");
					var cafeSessionCash = cafeSession.GetCash();
					var xmlReport = Services.Reports.GetAndExecuteXReport(forEmbeddedOnly: true, cashRegister).GetMarkup();

					var payOutFlag = false;
					// When the module is present, no pay-out runs and cashDeposited stays 0. With
					// a session cash of 500, the close parameters then get 0 deposited and 500
					// remaining. When the module is absent, DoPayOutOnClose starts from 500 and
					// may change the amount through ref.
					var cashDeposited = 0.0m;
					var authData = Services.DataFactory.CreateAuthData(user);
					if (!Services.License.IsModulePresent(21052601)) {
						Log.Debug("Executing pay out.");
						cashDeposited = cafeSessionCash;
						var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref cashDeposited, cashRegister.GetZeroCashOnClose(), ref payOutFlag, PluginCallerDeterminator.Instance);
						if (!payOutResult.Success) {
							Log.Error($"Failed execute pay out: {payOutResult.Message}");
							throw new CafeSessionException($"Failed execute pay out: {payOutResult.Message}");
						}
					}

					Log.Debug("Creating session close parameters.");
					// Passes deposited cash, remainder (total minus deposited) and total, so the
					// first two always sum to the session cash.
					var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(cashDeposited, cafeSessionCash - cashDeposited, cafeSessionCash, authData, user, false);

					Log.Debug("Closing cafe session.");
					if (!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, xmlReport, out var closeResultMessage, PluginCallerDeterminator.Instance, false)) {
						Log.Error($"Failed to close session: {closeResultMessage}");
						throw new CafeSessionException($"Failed to close cafe session: {closeResultMessage}");
					}

					Log.Debug("Firing whole pay out event and printing cheque.");
					// The pay-out is completed only after the session has closed successfully.
					cafeSession.CompletePayOutOnClose(authData, user, cashDeposited);
					Log.Debug("Removing session data.");
					// When no lock was taken, Empty is passed as the locked-objects token.
					Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, sessionRelatedEntities, lock_?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
				}
				finally {
					lock_?.Dispose();
				}
			}
		}

		private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister) {
			// Returns null when no session uses the register; SingleOrDefault throws if more than
			// one does.
			return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
		}

		private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession) {
			// Only sessions on a local cash register are accepted; any other register raises
			// ConstraintViolationException.
			if (!cafeSession.CashRegister.IsLocal()) {
				throw new ConstraintViolationException($"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");
			}

			return cafeSession.GetCash();
		}

		/// <summary>
		/// Available only when module 21052601 is present. The usage request keeps other cash
		/// operations off the register during the agent call. A null agent result throws, while a
		/// non-null one is converted and returned as is, without testing Success.
		/// </summary>
		private static PostResult OpenCashRegisterSession(CashServer.Services.Data.IUser user, ICashRegister cashRegister) {
			if (!Services.License.IsModulePresent(21052601)) {
				throw new InvalidOperationException("Openninng cash register session is not supported.");
			}

			CheckCashregisterOperationPermission(user);
			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				var task = new OpenSessionTask(cashRegister.Id, user);
				var agentPostResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user);
				if (agentPostResult == null) {
					throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");
				}

				return agentPostResult.ConvertToApi();
			}
		}

		/// <summary>
		/// Builds the embedded-only X-report markup first and passes it, with an amount of 0.0m and
		/// ignoreSuspending false, to the Z report call while the usage request is held. A null
		/// result throws; any other result is converted as is.
		/// </summary>
		private static PostResult DoZReport(CashServer.Services.Data.IUser user, ICashRegister cashRegister, Boolean printCashRegisterTape) {
			if (!Services.License.IsModulePresent(21052601)) {
				throw new InvalidOperationException("Printing Z report is not supported.");
			}

			CheckCashregisterOperationPermission(user);
			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				var xmlReport = Services.Reports.GetAndExecuteXReport(forEmbeddedOnly: true, cashRegister).GetMarkup();
				ZReportTask task = new ZReportTask(cashRegister.Id, printCashRegisterTape, user);
				var agentPostResult = Services.CashRegister.DoZReport(cashRegister, task, xmlReport, user, 0.0m, PluginCallerDeterminator.Instance, ignoreSuspending: false);
				if (agentPostResult == null) {
					throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");
				}

				return agentPostResult.ConvertToApi();
			}
		}

		/// <summary>
		/// The drawer is opened while the usage request is held; the two null arguments are passed
		/// straight to OpenDrawer.
		/// </summary>
		private static void CashRegisterOpenDrawer(CashServer.Services.Data.IUser user, ICashRegister cashRegister, bool ignoreSuspending) {
			CheckCashregisterOperationPermission(user);
			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending: ignoreSuspending, null);
			}
		}

		/// <summary>
		/// Only the permission check runs here; no usage request is taken before querying the
		/// drawer state.
		/// </summary>
		private static bool CashRegisterDrawerIsOpened(CashServer.Services.Data.IUser user, ICashRegister cashRegister) {
			CheckCashregisterOperationPermission(user);
			return Services.CashRegister.IsDrawerOpened(cashRegister, null);
		}

		private static CashRegisterStatus GetCashRegisterStatus(CashServer.Services.Data.IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields) {
			CheckCashregisterOperationPermission(user);
			// An empty field list returns an empty status without taking a request or contacting
			// the device.
			if (statusFields.IsEmpty()) {
				return new CashRegisterStatus();
			}

			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				var brarovoFields = statusFields.Select(f => f.ConvertToBrarovo()).ToList<Brarovo.Data.CashRegisterStatusField>();
				var agentPostResult = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, brarovoFields);
				// Only a successful result of the device status type is converted. Anything else
				// becomes the exception built by GetExternalOperationFailedException, which is
				// thrown here.
				if (agentPostResult.Success && agentPostResult is CashServer.Services.Data.Device.CashRegisterStatus cashRegisterStatusResult) {
					return cashRegisterStatusResult.ConvertToApi();
				}

				throw GetExternalOperationFailedException(agentPostResult, $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
			}
		}

		private static QueryInfoResult GetQueryInfo(CashServer.Services.Data.IUser user, ICashRegister cashRegister) {
			CheckCashregisterOperationPermission(user);
			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				var agentResult = Services.CashRegister.GetQueryInfo(cashRegister);
				// As with status, only a successful Brarovo QueryInfoResult is converted; any
				// other result is thrown as an external-operation failure.
				if (agentResult.Success && agentResult is Brarovo.Data.QueryInfoResult queryInfo) {
					return queryInfo.ConvertToApi();
				}

				throw GetExternalOperationFailedException(agentResult, $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
			}
		}

		private static DirectIoResult CashRegisterDirectIO(CashServer.Services.Data.IUser user, ICashRegister cashRegister, CommandExecute command) {
			CheckCashregisterOperationPermission(user);
			using (var request = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (request == null) {
					throw new CafeSessionException("Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				// The API command is converted into a DirectIoTask for this register and user.
				// Only a successful DirectIoResult is converted back; any other result is thrown.
				var task = new DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());
				var agentResult = Services.CashRegister.DirectIo(cashRegister, task, user);
				if (agentResult.Success && agentResult is CashServer.Services.Data.AgentTasks.DirectIoResult direktIo) {
					return direktIo.ConvertToApi();
				}

				throw GetExternalOperationFailedException(agentResult, $"Cannot get directIO for cash register with id {cashRegister.Id}");
			}
		}
	}
}
