/*
 * Exposes cafe-session closing, cash-register device commands and stop-list access for the
 * internal operation service, checking permissions and then passing the work to the cash server's
 * Services. Most device methods follow one pattern: check the fiscal-command permission, take a
 * usage lock through TryUseCafeSession, throw if that lock is null, run the device call, and then
 * either convert a successful typed result to its API form or turn the failure into
 * ExternalOperationFailedException. Closing a cafe session takes the management lock instead and
 * runs many checks before paying out, closing and clearing session data. Every lock taken here is
 * released by a using or finally block, including when an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V8Preview7.Editors;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using ProductAndSize = IxteMex.Api.Data.Assortment.ProductAndSize;
using Projector = IxteMex.Api.V8Preview7.Data.Projector;
using QueryInfoResult = IxteMex.Api.Data.Device.Results.QueryInfoResult;
using CashRegisterStatusField = IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using Brarovo.Data;
using IxteMex.Api.V8Preview7.Extensions;

namespace IxteMex.Api.V8Preview7
{
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Runs the checks that need no lock first (permission, configuration, personal session,
		/// default register, open session), so a refused close never touches the register lock or
		/// entity locks.
		/// </summary>
		private void CloseCafeSession(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
				throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");

			// Users flagged OnlyForPlugins skip the requirement to have their own personal session
			// open.
			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
				throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);

			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
				throw new ConstraintViolationException("Default cash register is not configured.");

			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

			Log.DebugFormat("Trying to close cafe session.");
			// Passing true asks for the management lock needed to close. A null locker means other
			// cash operations hold the register. The locker is disposed when the using block ends.
			using (var locker = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

				if (Services.CafeSessions.HasAnyOrdersProcessingStatusBeforeSessionClose())
					throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found. To reset orders to a consistent state and be able to close the cafe session, restart application.");

				var cafeSession = Services.CafeSessions[cashRegister];
				if (cafeSession == null)
				{
					// IsCafeSessionOpen returned true above, so a missing session here means
					// inconsistent state rather than a user error.
					throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
				}

				// A null or empty string means no closed orders have a wrong payment status.
				// Otherwise the string is put into the message as it is.
				string listOfOrdersWithWrongPaymentStatus = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
				if (!listOfOrdersWithWrongPaymentStatus.IsNullOrEmpty())
					throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " + listOfOrdersWithWrongPaymentStatus + ". Orders should be returned properly then the cafe session will be able to be closed.");

				var related = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
				var lockEntities = related.GetLockables().ToArray();
				ILockHolder lockHolder = null;
				try
				{
					// Entity locks are only requested when the session has related lockables.
					// Otherwise lockHolder stays null, and the removal step below gets an empty
					// token.
					if (lockEntities.Length > 0)
					{
						lockHolder = GetLockSilent(lockEntities);
						CheckLock(lockHolder);
					}

					// Open personal sessions block the close only under the CLOSE_ALL or
					// CLOSE_OUT_SHEDULE verification settings. Other settings let the close go
					// ahead with them still open.
					if (Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
						CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
					{
						throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
					}

					// Counts as open only orders in NEW or BILL status that have no reserve
					// (ReserveId is Guid.Empty) and are table-service orders, owned by this
					// terminal, or are in tab mode.
					var openOrders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL) && (o.IsTableServiceOrder() || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || Services.Config.Group.Current.IsTabMode) && o.ReserveId == Guid.Empty).ToList();

					if (openOrders.Any())
					{
						// Under CLOSE_ALL any open order blocks the close. Otherwise the user may
						// move the orders on if they hold the right permission: the billed-orders
						// permission when any order is in BILL, or either of the two permissions
						// when every order is NEW.
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");

						if (openOrders.Any(o => o.Status == OrderStatus.BILL))
							EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						else
							EditSessionWriter.CheckPermission(user, PermissionsCheckMode.OnlyOnePermissionIsEnough, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
					}

					// The delivery query runs through UiDispatcher.Execute, and its boolean result
					// decides whether the close is refused.
					if (UiDispatcher.Execute(() => Model.ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Outdated))))
					{
						throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
					}

					// A failure to clear custom data is only logged, so it never stops the session
					// from closing.
					try
					{
						Services.CustomData.NotifyAndClear();
					}
					catch (Exception ex)
					{
						Log.Error("Could not clear custom data on cafe session closing.", ex);
					}

					Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

					Log.Debug("Calculating session cash");
					// Cash is counted and the X report markup is built before the close, because
					// both feed the close parameters and CloseActiveCafeSession.
					var totalCashInRegister = cafeSession.GetCash();
					var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

					// payOut stays 0 when license module 21052601 is present. In that case the
					// parameters get 0 paid out and the full cash total as remaining.
					var payOut = 0.0m;
					var authData = Services.DataFactory.CreateAuthData(user);
					if (!Services.License.IsModulePresent(21052601)) {
						Log.Debug("Executing pay out.");
						// payOut starts at the full cash total and is passed by ref, so the call
						// can change it. For example, with 1500 in the register and 1200 returned,
						// the parameters get 1200 paid out, 300 remaining and 1500 total.
						payOut = totalCashInRegister;
						var payOutResult = cafeSession.DoPayOutOnClose(
							authData,
							user,
							ref payOut,
							cashRegister.GetZeroCashOnClose(),
							out bool _,
							PluginCallerDeterminator.Instance);
						if (!payOutResult.Success)
						{
							Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
							throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
						}
					}

					Log.Debug("Creating session close parameters.");
					var parameters = Services.CafeSessions.GetSessionCloseParameters(
						payOut,
						totalCashInRegister - payOut,
						totalCashInRegister,
						authData,
						user,
						false);
					Log.Debug("Closing cafe session.");
					string message;
					if (!Services.CafeSessions.CloseActiveCafeSession(parameters, cashRegister, xReport, out message, PluginCallerDeterminator.Instance))
					{
						Log.ErrorFormat("Failed to close session: {0}", message);
						throw new CafeSessionException("Failed to close cafe session: {0}", message);
					}

					Log.Debug("Firing whole pay out event and printing cheque.");
					// Finishes the pay-out only after the close has succeeded, so a failed close
					// leaves no completed pay-out event or cheque.
					cafeSession.CompletePayOutOnClose(authData, user, payOut);

					Log.Debug("Removing session data.");
					// Passes the objects locked above so removal works with the locks already
					// held, or an empty token when nothing was locked.
					Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, related, lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
				}
				finally
				{
					// The entity locks are released here before the outer locker is disposed,
					// whether the close succeeded or threw.
					lockHolder?.Dispose();
				}
			}
		}

		private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
		{
			// SingleOrDefault returns null when the register has no session and throws
			// InvalidOperationException when more than one matches.
			return
				Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).
					SingleOrDefault();
		}

		private static Decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
		{
			// Only sessions on a local cash register are accepted. Any other register raises
			// ConstraintViolationException before cash is read.
			if (!cafeSession.CashRegister.IsLocal())
				throw new ConstraintViolationException(String.Format("Cafe session #{0} (CashRegister {1} #{2}) is not local.", cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number));
			var result = cafeSession.GetCash();

			return result;
		}

		private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
		{
			// The opposite of the pay-out branch in CloseCafeSession: opening a register session
			// is only allowed when license module 21052601 is present.
			if (!Services.License.IsModulePresent(21052601))
			{
				throw new InvalidOperationException("Openninng cash register session is not supported.");
			}

			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// Builds a new agent task for each call, tied to the register id and the user, and
				// passes it to the service's OpenSession. A null result becomes
				// ExternalOperationFailedException.
				var task = new Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask(cashRegister.Id, user);
				var result = ServiceFactory.Instance.CashRegister.OpenSession(
					cashRegister,
					task,
					user,
					true);

				if (result == null)
					throw new ExternalOperationFailedException(
						$"Cannot open session for cash register with {cashRegister.Id}.");

				return result.ConvertToApi();
			}
		}

		private static PostResult DoZReport(IUser user, ICashRegister cashRegister, Boolean printCashRegisterTape)
		{
			if (!Services.License.IsModulePresent(21052601))
			{
				throw new InvalidOperationException("Printing Z report is not supported.");
			}

			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// The X report markup is built inside the register lock and passed to DoZReport
				// together with a zero amount and false.
				var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
				var task = new Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask(cashRegister.Id, printCashRegisterTape, user);
				var result = Services.CashRegister.DoZReport(cashRegister, task, xReport, user, 0.0m, false);

				if (result == null)
					throw new ExternalOperationFailedException(
						$"Cannot print Z report for cash register with id {cashRegister.Id}.");

				return result.ConvertToApi();
			}
		}

		private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, Boolean ignoreSuspending)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// Runs while the usage lock is held. Passes null as the second argument and
				// forwards ignoreSuspending unchanged.
				Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
			}
		}

		private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			// Unlike the other device methods, this read takes no usage lock and only checks
			// permission.
			return Services.CashRegister.IsDrawerOpened(cashRegister, null);
		}

		private static CashRegisterStatus GetCashRegisterStatus(
			IUser user,
			ICashRegister cashRegister,
			IReadOnlyList<CashRegisterStatusField> statusFields)
		{
			CheckCashregisterOperationPermission(user);
			// An empty field list returns an empty status right away, without locking or asking
			// the device.
			if (statusFields.IsEmpty())
			{
				return new CashRegisterStatus();
			}

			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				var result = Services.CashRegister.GetCashRegisterStatus(
					cashRegister,
					user,
					statusFields.Select(f => f.ConvertToBrarovo()).ToList());
				// A result that succeeds but is not the typed status object also ends in the
				// exception below, so callers never get an unconverted result.
				if (result.Success)
				{
					if (result is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus
						typed)
					{
						return typed.ConvertToApi();
					}
				}

				throw GetExternalOperationFailedException(result,
					$"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
			}
		}

		private static QueryInfoResult GetQueryInfo(
			IUser user,
			ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				var result = Services.CashRegister.GetQueryInfo(cashRegister);
				if (result.Success)
				{
					// Same rule as the status call: only a successful Brarovo.Data.QueryInfoResult
					// is converted, and anything else is thrown as a failure.
					if (result is Brarovo.Data.QueryInfoResult typed)
					{
						return typed.ConvertToApi();
					}
				}

				throw GetExternalOperationFailedException(result,
					$"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
			}
		}

		private static DirectIoResult CashRegisterDirectIO(
			IUser user,
			ICashRegister cashRegister,
			CommandExecute command)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// The API command is converted to the cash-server form before it is wrapped in the
				// task.
				var task = new Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());
				var result = Services.CashRegister.DirectIo(
					cashRegister,
					task,
					user,
					false);

				if (result.Success)
				{
					if (result is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult typed)
					{
						return typed.ConvertToApi();
					}
				}

				throw GetExternalOperationFailedException(result,
					$"Cannot get directIO for cash register with id {cashRegister.Id}");
			}
		}

		private static void CashRegisterStart(
			IUser user,
			ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot start because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				string error;
				// Start reports failure by returning false and puts its reason in error, which is
				// copied into the exception text. Stop below works the same way.
				if (!Services.Hardware.Start(cashRegister.Id, out error, false))
				{
					throw new ExternalOperationFailedException(
						$"Cannot start cash register with id {cashRegister.Id}. Error = {error}");
				}
			}
		}

		private static void CashRegisterStop(
			IUser user,
			ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot stop because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				string error;
				if (!Services.Hardware.Stop(cashRegister.Id, out error, false))
				{
					throw new ExternalOperationFailedException(
						$"Cannot stop cash register with id {cashRegister.Id}. Error = {error}");
				}
			}
		}

		private static CheckFfd12MarkingResult CheckFfd12Marking(
			IUser user,
			ICashRegister cashRegister,
			ChequeSale chequeSale)
		{
			CheckCashregisterOperationPermission(user);
			using (var locker = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (locker == null)
					throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// The API cheque is converted and wrapped in a marking task. Only a successful
				// result of the typed marking class is converted back.
				var task = new Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
				var result = Services.CashRegister.CheckFfd12Marking(
					cashRegister,
					task,
					user);

				if (result.Success)
				{
					if (result is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult typed)
					{
						return typed.ConvertToApi();
					}
				}

				throw GetExternalOperationFailedException(result,
					$"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
			}
		}

		private static void CheckCashregisterOperationPermission(IUser user)
		{
			// Every cash-register device operation in this class checks the same fiscal-command
			// permission.
			EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
		}

		private static IxteMex.Api.Exceptions.ExternalOperationFailedException GetExternalOperationFailedException(Brarovo.Data.AgentPostResult exception, string message)
		{
			// Joins the caller's message and the result's Message, then adds the details when the
			// result is an AgentErrorResult with non-empty Details. For example, "Cannot get
			// directIO for cash register with id X", "Timeout" and "port busy" give "Cannot get
			// directIO for cash register with id X. Timeout: port busy".
			string exceptionDetails = message + ". " + exception.Message;
			if (exception is Brarovo.Data.AgentErrorResult result)
			{
				string details = result.Details == null || result.Details == String.Empty ? "" : ": " + result.Details;
				exceptionDetails += details;
			}
			return new IxteMex.Api.Exceptions.ExternalOperationFailedException(exceptionDetails);
		}

		private static Dictionary<ProductAndSize, Decimal> GetStopListProductsRemainingAmounts()
		{
			var projector = new Projector();

			// Each stop-list entry is keyed by its projected product and size, with the size left
			// null for products that have none. The value is the remaining amount.
			return Services.StopList.GetStopList().ToDictionary(x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)), x => x.Value.Amount);
		}

		private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
		{
			// Asks whether selling a single unit (amount 1) is restricted by the stop list.
			return Services.StopList.IsInStopList(product, productSize, 1);
		}

		private static void ClearStopList(IUser user)
		{
			// Clearing the whole stop list needs the menu-editing permission, the same one used to
			// remove a single product below.
			EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);

			Services.StopList.ClearStopList();
		}

		private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
		{
			EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);

			Services.StopList.RemoveProductFromStopList(product, productSize);
		}
	}
}
