extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Devices;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Common;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Model;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.Data;
using CashRegisterStatusField = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using CheckFfd12MarkingResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
using DirectIoResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult;
using QueryInfoResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
	/// V8 version implementation of IOperationServiceInternal interface.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region CashRegister

		private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields) {
			CheckCashregisterOperationPermission(user);

			// No requested fields means nothing needs to be queried, so an empty status is
			// returned without touching the register or taking the session hold.
			if (statusFields.IsEmpty()) {
				// Create initial CashRegisterStatus object with empty fields
				return new CashRegisterStatus();
			}

			// A null from TryUseCafeSession means the register is busy with another cash
			// operation. The disposable hold is kept for the whole device call.
			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var postResult = Services.CashRegister.GetCashRegisterStatus(
					cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());

				// A successful result of any other type is treated the same as a failure.
				if (postResult.Success) {
					var cashRegisterStatus = postResult as Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
					if (cashRegisterStatus != null) {
						return cashRegisterStatus.ConvertToApi();
					}
				}

				throw new ExternalOperationFailedException($"Couldnt get CashRegisterStatus for cash register with id {cashRegister.Id}.");
			}
		}

		private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister) {

			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var postResult = Services.CashRegister.GetQueryInfo(cashRegister);
				if (postResult.Success) {
					var queryInfoResult = postResult as Brarovo.Data.QueryInfoResult;
					if (queryInfoResult != null) {
						return queryInfoResult.ConvertToApi();
					}
				}

				throw new ExternalOperationFailedException($"Couldnt get queryInfoResult for cash register with id {cashRegister.Id}.");
			}
		}

		private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape) {
			// Z report and session opening are available only when module 21052601 is licensed.
			// This is the reverse of the pay-out condition in CloseCafeSession.
			if (!Services.License.IsModulePresent(21052601)) {
				throw new InvalidOperationException("Printing Z report is not supported.");
			}
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var reportMarkup = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
				var zReportTask = new Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask(cashRegister.Id, printCashRegisterTape, user);
				// The Z report is sent with the X report markup built just before it, while the
				// register hold is kept.
				var postResult = Services.CashRegister.DoZReport(cashRegister, zReportTask, reportMarkup, user, 0.0m, PluginCallerDeterminator.Instance, false, null);
				if (postResult != null) {
					return postResult.ConvertToApi();
				}

				throw new ExternalOperationFailedException($"Could not print Z report for cash register with id {cashRegister.Id}.");
			}
		}

		private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister) {
			if (!Services.License.IsModulePresent(21052601)) {
				throw new InvalidOperationException("Openninng cash register session is not supported.");
			}

			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var openSessionTask = new Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask(cashRegister.Id, user);
				var postResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, openSessionTask, user);
				if (postResult != null) {
					return postResult.ConvertToApi();
				}

				throw new ExternalOperationFailedException($"Could not open session for cash register with {cashRegister.Id}.");
			}
		}

		private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending) {
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending, null);
			}
		}

		/// <summary>
		/// Unlike the other register commands, this check takes no session hold, so it runs even
		/// while the register is busy.
		/// </summary>
		private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister) {
			CheckCashregisterOperationPermission(user);

			return Services.CashRegister.IsDrawerOpened(cashRegister, null);
		}


#if REPEAT_OF_OperationServiceInternal_CheckFfd12Marking // a repeat: OperationServiceInternal.CheckFfd12Marking is built in OperationServiceInternal.ConstructionAndHost.cs (the plug-in's task types; this copy takes the server's)
		private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, Brarovo.Data.ChequeSale chequeSale) {
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var agentCommand = new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
				var postResult = Services.CashRegister.CheckFfd12Marking(cashRegister, agentCommand, user);
				if (postResult.Success ) {
					var checkFfd12MarkingResult = postResult as Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
					if (checkFfd12MarkingResult != null) {
						return checkFfd12MarkingResult.ConvertToApi();
					}
				}

				throw new ExternalOperationFailedException($"Could get CheckFfd12Markingresult for cash register with id {cashRegister.Id}.");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDirectIO // a repeat: OperationServiceInternal.CashRegisterDirectIO is built in OperationServiceInternal.CashRegisterDirectIO.cs (the plug-in's task types; this copy takes the server's)
		private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, Brarovo.Data.CommandExecute command) {
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				var directIoCommand = new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());
				var postResult = Services.CashRegister.DirectIo(cashRegister, directIoCommand, user);
				if (postResult.Success) {
					var directIoResult = postResult as Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
					if (directIoResult != null) {
						return directIoResult.ConvertToApi();
					}
				}

				throw new ExternalOperationFailedException($"Couldnt get directIO for cash register with id {cashRegister.Id}.");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStart // a repeat: OperationServiceInternal.CashRegisterStart is built in OperationServiceInternal.CashRegisterOperations.cs
		private static void CashRegisterStart(IUser user, ICashRegister cashRegister) {
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot start because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				string error;
				// The last argument is passed as false, the same value used for Stop.
				if (!Services.Hardware.Start(cashRegister.Id, out error, false)) {
					throw new ExternalOperationFailedException($"Couldnt start cash register with id {cashRegister.Id}. Error = {error}");
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStop // a repeat: OperationServiceInternal.CashRegisterStop is built in OperationServiceInternal.CashRegisterOperations.cs
		private static void CashRegisterStop(IUser user, ICashRegister cashRegister) {
			CheckCashregisterOperationPermission(user);

			using (var unlocker = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot stop because some cash operations are blocking the cash register \"{0}\".",
						cashRegister.FriendlyName);
				}

				string error;
				if (!Services.Hardware.Stop(cashRegister.Id, out error, false)) {
					throw new ExternalOperationFailedException($"Couldnt stop cash register with id {cashRegister.Id}. Error = {error}");
				}
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckCashregisterOperationPermission // a repeat: OperationServiceInternal.CheckCashregisterOperationPermission is built in OperationServiceInternal.ConstructionAndHost.cs
		private static void CheckCashregisterOperationPermission(IUser user) {
			EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
		}
#endif

		#endregion

		#region CafeSession

		/// <summary>
		/// Closing runs in this order: permission, configuration, personal-session and open-session
		/// checks without any lock, then the checks under the register hold and entity locks, and
		/// finally pay out, close and cleanup. Each failed check throws and leaves the session
		/// open.
		/// </summary>
		private void CloseCafeSession(IUser user) {
			EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
				throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
			}
			// Users marked OnlyForPlugins skip the personal-session requirement.
			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
				throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
			}
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null) {
				throw new ConstraintViolationException("Default cash register is not configured.");
			}
			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
				throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
			}

			Log.DebugFormat("Trying to close cafe session.");

			// The second argument of TryManageCafeSession asks for exclusive management rather
			// than shared use; a null unlocker means another cash operation holds the register,
			// and the using block releases the hold on every exit path, including the exceptions
			// thrown below.
			using (var unlocker = Services.CafeSessions.TryManageCafeSession(cashRegister, true)) {
				if (unlocker == null) {
					throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", 
						cashRegister.FriendlyName);
				}

				// A non-null result means some orders are still mid-payment. The message tells the
				// user to restart the application so those orders are reset before closing is
				// retried.
				var inProcessOrders = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
				if (inProcessOrders != null) {
					throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found: " +
						inProcessOrders.ToLogString() +
						". To reset orders to a consistent state and be able to close the cafe session, restart application.");
				}

				// The session is read only after the register is held, so another operation cannot
				// close or replace it between the earlier open check and this point.
				var cafeSession = Services.CafeSessions[cashRegister];
				if (cafeSession == null) {
					throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
				}

				var errorMessage = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
				if (!errorMessage.IsNullOrEmpty()) {
					throw new CafeSessionException(
						"Cannot close cafe session. Closed orders with wrong payment status are found: " + errorMessage +
						". Orders should be returned properly then the cafe session will be able to be closed.");
				}

				// Related entities are collected before locking, because the same collection is
				// passed to RemoveCafeSessionRelatedData at the end and has to match what was
				// locked.
				var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
				var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
				ILockHolder lockHolder = null;
				// The try/finally releases the entity locks even when a verification step or the
				// close itself throws. Locking is skipped when nothing is lockable, which leaves
				// lockHolder null.
				try {
					if (lockables.Length != 0) {
						lockHolder = GetLockSilent(lockables);
						CheckLock(lockHolder);
					}

					// Open personal sessions block closing only when the setup requires them to be
					// closed (CLOSE_ALL or CLOSE_OUT_SHEDULE). Under any other setup they are
					// allowed to stay open.
					if (Services.Users.GetAllPersonalSessions().Any() &&
						Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)) {
						throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
					}

					// Only New or Bill orders count here. Table-service orders and reserved orders
					// (ReserveId not empty) are excluded, and so are orders owned by other
					// terminals unless tab mode is on.
					var allOrders =
					(from ICommonOrderEntity o in GetOrders(false, true)
					 where o.Status.In(OrderStatus.NEW, OrderStatus.BILL)
						 && !o.IsTableServiceOrder()
						 && ((o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id) || Services.Config.Group.Current.IsTabMode)
						 && o.ReserveId == Guid.Empty
					 select o).ToList();

					// With CLOSE_ALL any counted order blocks closing. Otherwise the orders carry
					// over, but only if the user has the right permission. A single Bill order
					// requires CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS. When all orders are
					// unbilled, either of the two permissions is enough.
					if (allOrders.Any()) {
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL) {
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
						} else if (allOrders.Any(o => o.Status == OrderStatus.BILL)) {
							EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						} else {
							EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "transfer unclosed orders",
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
						}
					}

					// The model call is marshalled through UiDispatcher. Any paid, prepaid or
					// time-outdated delivery blocks closing.
					if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d => d.Status.In(IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Paid, IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Prepaid, IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Outdated)))) {
						throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
					}
					// Plugins are notified only after every verification has passed, so they are
					// never told about a close that was rejected.
					Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

					Log.Debug("Calculating session cash");
					var sessionCash = cafeSession.GetCash();
					// The X report markup is captured before pay out and close, so it reflects the
					// session as it stood before the cash was withdrawn.
					var reportMarkup = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
					decimal payOut = 0.0m;
					var authData = Services.DataFactory.CreateAuthData(user);

					// When module 21052601 is absent, all session cash is paid out first, and
					// DoPayOutOnClose may change payOut through ref. When the module is present,
					// payOut stays 0. For example, with sessionCash 500 and a full pay out, the
					// close parameters get payOut 500 and remainder 0. With no pay out they get 0
					// and 500.
					if (!Services.License.IsModulePresent(21052601))
					{
						Log.Debug("Executing pay out.");

						payOut = sessionCash;
						bool delaySendingCheque = false;
						var pr = cafeSession.DoPayOutOnClose(authData, user, ref payOut, cashRegister.GetZeroCashOnClose(), out delaySendingCheque, PluginCallerDeterminator.Instance, null);
						if (!pr.Success) {
							Log.ErrorFormat("Failed execute pay out: {0}", pr.Message);
							throw new CafeSessionException("Failed execute pay out: {0}", pr.Message);
						}
					}

					Log.Debug("Creating session close parameters.");
					var cafeSessionParameters = Services.CafeSessions.GetSessionCloseParameters(payOut, sessionCash - payOut, sessionCash, authData, user, false);

					Log.Debug("Closing cafe session.");
					string closeError;
					if (!Services.CafeSessions.CloseActiveCafeSession(cafeSessionParameters, cashRegister, reportMarkup, out closeError, PluginCallerDeterminator.Instance, false, null)) {
						Log.ErrorFormat("Failed to close session: {0}", closeError);
						throw new CafeSessionException("Failed to close cafe session: {0}", closeError);
					}

					// The pay out is completed only after a successful close. If
					// CloseActiveCafeSession fails, the exception stops the method before this
					// step runs.
					Log.Debug("Firing whole pay out event and printing cheque.");
					cafeSession.CompletePayOutOnClose(authData, user, payOut);

					Log.Debug("Removing session data.");
					// When nothing was locked, the empty token stands in for the locked objects.
					Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities,
						lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
				}
				finally {
					lockHolder?.Dispose();
				}
			}
		}

		/// <summary>
		/// SingleOrDefault returns null when no session exists and throws when more than one
		/// session shares the register.
		/// </summary>
		private static Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister) {
			return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
		}

		/// <summary>
		/// Cash can be read only from a session on a local register. A session on a remote register
		/// throws.
		/// </summary>
		private static decimal GetHostTerminalCafeSessionCashSum(Brarovo.CashServer.Services.Data.ICafeSession cafeSession) {
			if (!cafeSession.CashRegister.IsLocal()) {
				throw new ConstraintViolationException(
					$"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");
			}
			return cafeSession.GetCash();
		}

		#endregion

		#region Stoplist

		private static Dictionary<ProductAndSize, decimal> GetStopListProductsRemainingAmounts() {
			var projector = new Projector();
			// Products without a size map to a null size in the key, so the same product can
			// appear once per size plus once without one.
			return Services.StopList.GetStopList().ToDictionary(x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize != null ? projector.CreateFrom(x.Key.ProductSize) : null), x => x.Value.Amount);
		}

		private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize) {
			// The amount 1 asks whether a single unit can still be sold.
			return Services.StopList.IsInStopList(product, productSize, 1);
		}

		private static void ClearStopList(IUser user) {
			EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
			Services.StopList.ClearStopList();
		}

		private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize) {
			EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
			Services.StopList.RemoveProductFromStopList(product, productSize);
		}
		#endregion
	}
}
