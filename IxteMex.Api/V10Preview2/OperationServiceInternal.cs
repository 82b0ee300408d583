/*
 * Implements the cafe-session and cash-register operations of the internal operation service.
 * These cover opening and closing a cafe session, opening a fiscal session, running a Z report,
 * opening or polling the cash drawer and reading register data. Most entry points first check the
 * user's permissions and then work through the shared Services locator. Session opening and
 * closing run inside a disposable handle from TryManageCafeSession, which must be obtained before
 * any device work and is released when its using block ends. Closing also locks the session's
 * related entities and checks orders and deliveries. It then pays out cash, closes the session and
 * removes its data, in that order, and errors are logged and thrown as
 * ConstraintViolationException, CafeSessionException or ExternalOperationFailedException.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

#region

using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Xml.Linq;

using AdvancedRpcLib;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.CashServices;
using Brarovo.Data.CashServices.Report;
using Brarovo.Data.CashServices.XReport;
using Brarovo.Data.DataExport;
using Brarovo.Data.DataExport.Dish;
using Brarovo.Data.ExportDataValidation;
using Brarovo.Data.Vat;
using Brarovo.Data.Views.Payment;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Config;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.Users;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V7;
using IxteMex.Api.V9;
using IxteMex.Common.MvcFramework;


using static IxteMex.Api.V10Preview2.Extensions.AgentResultsExtensions;

using Setup = Brarovo.CashServer.Services.Config.CafeSetup;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

#endregion

internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
{
	/// <summary>
	/// Resolved from the DI container on every access, not cached; used to run the delivery query
	/// on the main thread while closing a session.
	/// </summary>
	private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

	private static bool IsAllCafeSessionsOpen() => Services.CafeSessions.IsAllCafeSessionsOpen;

	private static bool IsAllCafeSessionsClosed() => Services.CafeSessions.IsAllCafeSessionsClosed;

	private static bool IsMultiCashRegisterConfiguration() => Services.Config.NeedSplitOrderBetweenCashRegisters;

	/// <summary>
	/// Resolves the default cash register and delegates, throwing ConstraintViolationException
	/// instead of passing null on when none is configured.
	/// </summary>
	private static void OpenCafeSession(IUser user)
	{
		var cashRegister = Services.LocalDevices.DefaultCashRegister;
		if(cashRegister == null)
			throw new ConstraintViolationException("Default cash register is not configured.");
		OpenCafeSession(user, cashRegister);
	}

	/// <summary>
	/// Checks permission, the main cash connection, the user's personal session (skipped for
	/// plugin-only users) and that no session is already open. It then opens the device session,
	/// prints an X report and records the session, all under the manage handle. The session is
	/// recorded by the last service call, so an exception in any earlier step leaves no session
	/// open.
	/// </summary>
	private static void OpenCafeSession(IUser user, ICashRegister cashRegister)
	{
		if(cashRegister == null)
			throw new ArgumentNullException("cashRegister");

		EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

		Services.MainCash.CheckMainCashConnected();
		if(!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
			throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);

		if(Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);

		// The X-report permission is required only when the cafe setup asks for X-report
		// confirmation; the report is printed below in either case.
		if(Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
		{
			EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
		}

		Log.DebugFormat(
			"Trying to open cafe session on cash register “{0}” (id={1}) by user “{2}”.",
			cashRegister.FriendlyName,
			cashRegister.Id,
			user.Name);

		// Opening passes false here and closing passes true. A null handle means other cash
		// operations hold the register, and disposing the handle releases it even when a later
		// step throws.
		using(var disp = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
		{
			if(disp == null)
				throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
					cashRegister.FriendlyName);

			cashRegister.TryInitStartBookCash();

			// When license module 21052601 is present, no device session is opened here; in that
			// case OpenCashRegisterSession, which requires that module, opens it.
			if(!Services.License.IsModulePresent(21052601))
			{
				var openSessionRes = Services.LocalDevices.OpenSession(cashRegister, user);
				if(!openSessionRes.Success)
				{
					Log.ErrorFormat("Failed to open session on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id, openSessionRes.Message);
					throw new CafeSessionException("Failed to open session: {0}", openSessionRes.Message);
				}
			}

			// Opening builds the X report with false, whereas closing and the Z report pass true.
			var report = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();

			var printRes = Services.LocalDevices.PrintXReport(cashRegister, report, user);
			if(!printRes.Success)
			{
				Log.ErrorFormat("Failed to print X-Report on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id, printRes.Message);
				throw new CafeSessionException("Failed to print X-Report: {0}", printRes.Message);
			}
			// The printed event fires only after a successful print, and the API extensions are
			// notified before the session is recorded.
			Services.FrontEvents.FireXReportPrinted();

			Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);
			// The same user is passed as both user arguments, and no objects are locked, so the
			// Empty token is passed.
			Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);

			Log.DebugFormat(
				"Cafe session successfully opened on cash register “{0}” (id={1}) by user “{2}”.",
				cashRegister.FriendlyName,
				cashRegister.Id,
				user.Name);
		}
	}

	/// <summary>
	/// Resolves the default cash register and delegates, throwing ConstraintViolationException when
	/// none is configured.
	/// </summary>
	private void CloseCafeSession(IUser user)
	{
		var cashRegister = Services.LocalDevices.DefaultCashRegister;
		if(cashRegister == null)
			throw new ConstraintViolationException("Default cash register is not configured.");
		CloseCafeSession(user, cashRegister);
	}

	/// <summary>
	/// After the permission, main cash and personal-session checks, the manage handle is taken.
	/// Closing is then refused if orders are in payment processing or have a wrong payment status.
	/// Related entities are locked, and personal sessions, open orders and deliveries are checked.
	/// Finally cash is paid out, the session closed, the pay-out completed and session data
	/// removed. Any exception before CloseActiveCafeSession leaves the session open.
	/// </summary>
	private void CloseCafeSession(IUser user, ICashRegister cashRegister)
	{
		if(cashRegister == null)
			throw new ArgumentNullException("cashRegister");

		EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

		Services.MainCash.CheckMainCashConnected();
		if(!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
			throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
		if(!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

		Log.DebugFormat(
			"Trying to close cafe session on cash register “{0}” (id={1}) by user “{2}”.",
			cashRegister.FriendlyName,
			cashRegister.Id,
			user.Name);

		using(var disp = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
		{
			if(disp == null)
				throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

			// Only null passes this check, so any list returned, whatever its length, aborts
			// closing; the wrong-status check below uses IsNullOrEmpty instead.
			var ordersInProcessingStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
			if(ordersInProcessingStatus != null)
			{
				throw new CafeSessionException(
					"Cannot close cafe session. Orders with payment in process are found: "
					+ ordersInProcessingStatus.ToLogString()
					+ ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
			}

			// Looked up only after the handle is held; a missing session at this point is treated
			// as an internal inconsistency, not a user error.
			var cafeSession = Services.CafeSessions[cashRegister];
			if(cafeSession == null)
				throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");

			var ordersWithBadStatus = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
			if(!ordersWithBadStatus.IsNullOrEmpty())
			{
				throw new CafeSessionException(
					"Cannot close cafe session. Closed orders with wrong payment status are found: " +
					ordersWithBadStatus +
					". Orders should be returned properly then the cafe session will be able to be closed.");
			}

			// Collected once and used twice: for locking now and for RemoveCafeSessionRelatedData
			// at the end.
			var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);

			var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
			// Stays null when there is nothing to lock; both the removal call and the finally
			// block handle that case.
			ILockHolder lockCtx = null;
			try
			{
				if(lockables.Length != 0)
				{
					// The lock is taken before the order, delivery and pay-out steps and is
					// released in the finally block on every path, including failures.
					lockCtx = GetLockSilent(lockables);
					CheckLock(lockCtx);
				}

				// Open personal sessions block closing only when this is the last active session
				// and the setup is CLOSE_ALL or CLOSE_OUT_SHEDULE. For example, with two active
				// sessions this check passes even if personal sessions are open.
				if(Services.CafeSessions.ActiveCafeSessions.Count == 1 &&
					Services.Users.GetAllPersonalSessions().Any() &&
					Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup
					.In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
				{
					throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
				}

				// Keeps orders in NEW or BILL status that are not reservations. Orders that are
				// not table service count only when owned by this terminal, unless the group is in
				// tab mode.
				var allOrderList = GetOrders(false, true).Cast<ICommonOrderEntity>();
				var openOrders = allOrderList.Where(o =>
				{
					if(o.Status.In(OrderStatus.NEW, OrderStatus.BILL))
					{
						// TableOrder, DeliveryOrder и TakeoutOrderInTab не считаются LocallyOpenOrder
						if(!o.IsTableServiceOrder())
						{
							var ownerTerminalId = o.OwnerTerminalId;
							if((ownerTerminalId != Services.LocalDevices.LocalTerminal.Id) && !Services.Config.Group.Current.IsTabMode)
								return false;
						}
						// Бронирование не считается открытым заказом
						return o.ReserveId == Guid.Empty;
					}
					return false;
				}).ToList();

				// With CLOSE_ALL any open order blocks closing. Otherwise the user needs
				// CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS if any order is billed, or either of the
				// two unclosed-order permissions if all orders are NEW.
				if(openOrders.Any())
				{
					if(Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
					{
						throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
					}
					else
					{
						if(openOrders.Any(o => o.Status == OrderStatus.BILL))
						{
							EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						}
						else
						{
							EditSessionWriter.CheckPermission(user, IxteMexApiV10::IxteMex.Api.PermissionsCheckMode.Any, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
						}
					}
				}

				// Runs on the main thread through the dispatcher and is true if any delivery of
				// this session is Prepaid, Paid or Outdated.
				var existsPotentiallyActiveDelivery = MainThreadDispatcher.Execute(() => ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id)
				.Any(d => d.Status.In(IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Prepaid,
					IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Paid,
					IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Outdated)));

				if(existsPotentiallyActiveDelivery)
					throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");

				Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

				Log.Debug("Calculating session cash");
				var cash = cafeSession.GetCash();

				var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
				// payOut starts at zero, so when license module 21052601 is present nothing is
				// paid out here and all cash counts as remaining.
				var payOut = (decimal) 0.0;
				var authData = Services.DataFactory.CreateAuthData(user);

				if(!Services.License.IsModulePresent(21052601))
				{
					Log.Debug("Executing pay out.");

					// Starts from the full session cash; DoPayOutOnClose receives it by ref,
					// together with the register's zero-cash-on-close setting, and may change it.
					payOut = cash;
					var isPayOutCorrected = false;

					var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref payOut, cashRegister.GetZeroCashOnClose(),
						out isPayOutCorrected, PluginCallerDeterminator.Instance);

					if(!payOutResult.Success)
					{
						Log.ErrorFormat("Failed execute pay out on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id,
							payOutResult.Message);
						throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
					}
				}

				Log.Debug("Creating session close parameters.");
				// The amounts come from payOut. For example, with cash 1000 and payOut 1000 the
				// remainder is 0; with payOut 0 it is 1000.
				var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(payOut,
					cash - payOut, cash,
					authData, user,
					false);

				Log.Debug("Closing cafe session.");
				string sessionClosingResult;
				// The bool result and the out message decide success; on false the session stays
				// open and nothing below runs.
				if(!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, xReport, out sessionClosingResult, PluginCallerDeterminator.Instance, false, null))
				{
					Log.ErrorFormat("Failed to close session on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName,
						cashRegister.Id, sessionClosingResult);
					throw new CafeSessionException("Failed to close cafe session: {0}", sessionClosingResult);
				}

				Log.Debug("Firing whole pay out event and printing cheque.");
				// Runs only after the session has closed successfully, with the final payOut
				// value.
				cafeSession.CompletePayOutOnClose(authData, user, payOut);

				if(cashRegister.IsOfdSupported)
				{
					// Only for registers with OFD support: the cash left in the register (cash
					// minus payOut) is stored as start book cash.
					cashRegister.AddOrUpdateStartBookCash(cash - payOut);
				}

				Log.Debug("Removing session data.");
				// Passes the token of the objects this method locked, or the Empty token when
				// there was nothing to lock.
				Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities,
					lockCtx?.LockedObjects
					?? LockedObjectsTokenExtensions.Empty);

				Log.DebugFormat(
					"Cafe session successfully closed on cash register “{0}” (id={1}) by user “{2}”.",
					cashRegister.FriendlyName,
					cashRegister.Id,
					user.Name);
			}
			finally
			{
				// Releases the entity locks on every path; the manage handle is released
				// afterwards by the outer using block.
				lockCtx?.Dispose();
			}
		}
	}

	private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
	{
		// SingleOrDefault returns null when no session matches the register id and throws when
		// more than one does.
		return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
	}

	private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
	{
		// Only sessions on a local cash register are accepted; for any other register it throws
		// before reading cash.
		if (!cafeSession.CashRegister.IsLocal())
		{
			throw new ConstraintViolationException("Cafe session #{0} (CashRegister {1} #{2}) is not local.",
				cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number);
		}

		return cafeSession.GetCash();
	}

	private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
	{
		// Available only with license module 21052601, the case in which cafe-session opening
		// skips the device session.
		if (!Services.License.IsModulePresent(21052601))
			throw new InvalidOperationException("Opening cash register session is not supported.");

		CheckCashregisterOperationPermission(user);

		// The API task records the operation kind, is converted to the service task type and is
		// passed to the cash-register service; a null result is turned into
		// ExternalOperationFailedException.
		var task = new OpenSessionTask(cashRegister.Id, user) { OperationKind = (int)Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession };

		var result = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask>(task), user);

		if (result == null)
			throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");

		return result.ConvertToApi();
	}

	private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
	{
		if (!Services.License.IsModulePresent(21052601))
			throw new InvalidOperationException("Printing Z report is not supported.");

		CheckCashregisterOperationPermission(user);

		// Uses TryUseCafeSession, not the manage handle used for opening and closing; a null
		// handle means other cash operations block the register.
		using(var disp = Services.CafeSessions.TryUseCafeSession(cashRegister))
		{
			if(disp == null)
			{
				throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".",
					cashRegister.FriendlyName);
			}

			// A fresh X report, built with true as on session close, is passed along with the Z
			// report task and the printCashRegisterTape flag.
			var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
			var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask(cashRegister.Id, printCashRegisterTape, user) { OperationKind = (int)Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport };
			var result = Services.CashRegister.DoZReport(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask>(task), xReport, user, 0, PluginCallerDeterminator.Instance, false);
			if (result == null)
				throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");

			return result.ConvertToApi();
		}
	}

	private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
	{
		CheckCashregisterOperationPermission(user);
		try
		{
			// Picks the lowest-Rank attached drawer that exists and is not Deleted. For example,
			// ranks 1 (deleted) and 2 (active) select the rank 2 drawer. With no usable drawer,
			// the register's own drawer opens instead.
			var cashDrawer = cashRegister.CashDrawers
				.OrderBy(e => e.Rank)
				.FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)
				?.CashDrawer;
			if (cashDrawer != null)
			{
				Services.CashDrawers.OpenDrawer(cashDrawer);
			}
			else
			{
				Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
			}
		}
		catch (FrontConnectionException e)
		{
			Log.Warn($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}", e);
			// NOTE: исключения системного уровня не сериализуются, все падает мутальски
			throw new ExternalOperationFailedException($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}: {e.Message}");

		}
	}

	private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
	{
		CheckCashregisterOperationPermission(user);
		Log.Info($"CashRegisterDrawerIsOpened: cashRegister.Id={cashRegister.Id} name={cashRegister.Name}");

		try
		{
			// The drawer is chosen the same way as in CashRegisterOpenDrawer: the lowest Rank that
			// is present and not Deleted.
			var cashDrawer = cashRegister.CashDrawers
				.OrderBy(e => e.Rank)
				.FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)
				?.CashDrawer;
			if (cashDrawer != null)
			{
				var result = Services.CashDrawers.CheckIsDrawerOpened(cashDrawer);
				// Reports open only if the call succeeded, the result is a CashDrawerResult, and
				// the drawer is healthy and open; any other result type yields false.
				return result.Success && result is CashDrawerResult cashDrawerResult && cashDrawerResult.Health && cashDrawerResult.IsOpened;
			}
			else
			{
				// With no usable attached drawer, the register's own drawer state is returned
				// directly.
				return Services.CashRegister.IsDrawerOpened(cashRegister, null);
			}
		}
		catch (FrontConnectionException e)
		{
			Log.Warn($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}", e);
			// NOTE: исключения системного уровня не сериализуются, все падает мутальски
			throw new ExternalOperationFailedException($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}: {e.Message}");
		}
	}

	private static PostResult GetCashRegisterData(IUser user, ICashRegister cashRegister)
	{
		CheckCashregisterOperationPermission(user);

		var result = Services.CashRegister.GetCashRegisterData(cashRegister, user);
		// On success the service result is converted for the API; otherwise the exception built
		// from the failed result and the id message is thrown.
		if (result.Success)
			return result.ConvertToApi();
		throw GetExternalOperationFailedException(result,
			$"Cannot get data for cash register with id {cashRegister.Id}");
	}
}
}
