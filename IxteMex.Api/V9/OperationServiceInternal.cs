extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data.Security;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using PersonalSessionInfo = Brarovo.CashServer.Services.Data.PersonalSessionInfo;
using IxteMex.Api.Data.Delivery;
using OrderType = Brarovo.Data.OrderType;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Utils.Exceptions;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Data.Kitchen;
using IxteMex.Api.V10.Extensions;
using CashRegisterStatusField = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PostResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.PostResult;
using QueryInfoResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult;
using CashRegisterStatus = IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterStatus;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	/// <summary>
    /// Front side global operation controller.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsOpen // a repeat: OperationServiceInternal.IsAllCafeSessionsOpen is built in OperationServiceInternal.ExternalNotificationNamesAndCafeSessions.cs
        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsClosed // a repeat: OperationServiceInternal.IsAllCafeSessionsClosed is built in OperationServiceInternal.ExternalNotificationNamesAndCafeSessions.cs
        private static bool IsAllCafeSessionsClosed()
        {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsMultiCashRegisterConfiguration // a repeat: OperationServiceInternal.IsMultiCashRegisterConfiguration is built in OperationServiceInternal.ExternalNotificationNamesAndCafeSessions.cs
	    private static bool IsMultiCashRegisterConfiguration()
	    {
		    return Services.Config.NeedSplitOrderBetweenCashRegisters;
	    }
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCafeSession // a repeat: OperationServiceInternal.OpenCafeSession is built in OperationServiceInternal.PrintersAndCafeSessions.cs
		private static void OpenCafeSession(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);
			Services.MainCash.CheckMainCashConnected();
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
				throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
			// Users marked only for plugins are exempt from the personal session requirement.
			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
				throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
				throw new ConstraintViolationException("Default cash register is not configured.");
			if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
			// The X report permission is checked only when the setup requires confirming it. It is
			// checked before any device work begins.
			if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
				EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);

			Log.Debug("Trying to open cafe session.");
			// The management scope is null when other cash operations hold the register. Every
			// step below runs inside it, so no other cash operation can interleave with the
			// opening.
			using (var _ = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
			{
				if (_ == null)
					throw new CafeSessionException(
						"Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

				// The starting book cash has to be set up before the device session opens and
				// before the X report is built.
				cashRegister.TryInitStartBookCash();

				// When this licence module is present, the device session is not opened here, and
				// the code goes straight to the X report.
				if (!Services.License.IsModulePresent(21052601))
				{
					var openSessionResult = Services.LocalDevices.OpenSession(cashRegister, user);
					if (!openSessionResult.Success)
					{
						Log.ErrorFormat("Failed to open session: {0}", openSessionResult.Message);
						throw new CafeSessionException("Failed to open session: {0}", openSessionResult.Message);
					}
				}

				// Here the X report honours existing locks, whereas the close path and the Z
				// report pass ignoreLock true.
				var xReport = Services.Reports.GetAndExecuteXReport(ignoreLock: false, cashRegister: cashRegister).GetMarkup();
				var printXReportResult = Services.LocalDevices.PrintXReport(cashRegister, xReport, user);
				if (!printXReportResult.Success)
				{
					Log.ErrorFormat("Failed to print X-Report: {0}", printXReportResult.Message);
					throw new CafeSessionException("Failed to print X-Report: {0}", printXReportResult.Message);
				}
				Services.FrontEvents.FireXReportPrinted();

				// Plugins are notified only after the X report has printed and before the session
				// is recorded as open. A failure at any earlier step therefore leaves no open
				// session behind.
				Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);

				Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CloseCafeSession // a repeat: OperationServiceInternal.CloseCafeSession is built in OperationServiceInternal.PrintersAndCafeSessions.cs
	    private void CloseCafeSession(IUser user)
	    {
		    EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
		    Services.MainCash.CheckMainCashConnected();
		    if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
			    throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
		    if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
			    throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
		    var cashRegister = Services.LocalDevices.DefaultCashRegister;
		    if (cashRegister == null)
			    throw new ConstraintViolationException("Default cash register is not configured.");
		    if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			    throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

		    Log.DebugFormat("Trying to close cafe session.");
		    using (var _ = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
		    {
			    if (_ == null)
				    throw new CafeSessionException(
					    "Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

				// A non null result means orders are stuck in payment processing, and closing is
				// refused until they are reset.
				var ordersInProcessingStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
				if (ordersInProcessingStatus != null)
					throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found: " + ordersInProcessingStatus.ToLogString() +
						". To reset orders to a consistent state and be able to close the cafe session, restart application.");

				// The register is already reserved for closing at this point, so a missing session
				// means the state is inconsistent rather than that the user made an error.
				var cafeSessionToClose = Services.CafeSessions[cashRegister];
				if (cafeSessionToClose == null)
					throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
				var ordersWithWrongPaymentStatus = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSessionToClose);
				if (!ordersWithWrongPaymentStatus.IsNullOrEmpty())
					throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " + ordersWithWrongPaymentStatus +
						". Orders should be returned properly then the cafe session will be able to be closed.");

			    // The entities collected here are locked and are later handed to the data removal
			    // step, so the same set is both protected and deleted.
			    var related = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSessionToClose);
                var lockables = related.GetLockables().ToArray();
			    ILockHolder lockHolder = null;

			    try
			    {
					//блокируем объекты
					if (lockables.Length != 0)
					{
						// Locks are acquired without throwing, and CheckLock then fails the close
						// if any related entity is held elsewhere.
						lockHolder = GetLockSilent(lockables);
						CheckLock(lockHolder);
					}

				    // Closing is refused while any personal session is open only under the
				    // CLOSE_ALL or CLOSE_OUT_SHEDULE setup; any other setup lets the close go
				    // ahead with personal sessions still open.
				    if (Services.Users.GetAllPersonalSessions().Any() &&
				        Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
				            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
					    throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");

					// An order counts as unclosed when it is New or Bill and is either a table
					// service order, owned by this terminal, or the group is in tab mode. Orders
					// with a reserve are left out of the check.
					var unclosedNewOrRebillOrders = GetOrders().Cast<ICommonOrderEntity>()
						.Where(o => o.Status.In(OrderStatus.New, OrderStatus.Bill) &&
								!(!o.IsTableServiceOrder() && o.OwnerTerminalId != Services.LocalDevices.LocalTerminal.Id && !Services.Config.Group.Current.IsTabMode))
						.Where(o => o.ReserveId == Guid.Empty)
						.ToList();

					if (unclosedNewOrRebillOrders.Any())
					{
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup ==
							CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");

						// Billed orders need the stricter permission. When every unclosed order is
						// still New, either of the two permissions is enough.
						if (unclosedNewOrRebillOrders.Any(o => o.Status == OrderStatus.Bill))
							EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						else
							EditSessionWriter.CheckPermission(user, PermissionsCheckMode.HasAny,
								"transfer unclosed orders",
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
					}

					// check unclosed deliveries (COD BUG 44866)
					if (MainThreadDispatcher.Execute(() => ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSessionToClose.Id).Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.Pended, OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.Outdated))))
						throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");

                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);

					//фискальный подсчет наличных в кассовой сессии
					Log.Debug("Calculating session cash");
					// The session cash is read before the X report and the pay out, and it stays
					// the closed sum reported in the close parameters.
					var cash = cafeSessionToClose.GetCash();

					// The X report is built before the session closes and is passed to the close
					// call so that it is printed or stored with it.
					var xReport = Services.Reports.GetAndExecuteXReport(ignoreLock: true, cashRegister: cashRegister).GetMarkup();

					// Stays zero when the licence module is present and no pay out runs, so the
					// close parameters then record the whole cash sum as remaining.
					var cashOutAmount = 0.0m;

					var authData = Services.DataFactory.CreateAuthData(user: user);

					if (!Services.License.IsModulePresent(21052601))
					{
						// Pay out
						Log.Debug("Executing pay out.");
						// The pay out may change this amount through the ref parameter, so the
						// remaining amount below is computed from the value after the call. For
						// example, with cash 500 and a pay out of 450, the remaining amount is 50.
						cashOutAmount = cash;
						bool zeroCashOnClose = false;
						var payOutResult = cafeSessionToClose.DoPayOutOnClose(authData, user, ref cashOutAmount,
							cashRegister.GetZeroCashOnClose(), ref zeroCashOnClose, PluginCallerDeterminator.Instance);
						if (!payOutResult.Success)
						{
							Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
							throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
						}
					}

                    Log.Debug("Creating session close parameters.");
                    var closeParameters = Services.CafeSessions.GetSessionCloseParameters(
                        payoutAmount: cashOutAmount, 
                        remainingAmount: cash - cashOutAmount,
                        closedSum: cash,
                        authData: authData,
                        authUser: user, 
                        offline: false);

				    Log.Debug("Closing cafe session.");
                    string errorMessage;
                    var closeCafeSessionOutcome = Services.CafeSessions.CloseActiveCafeSession(closeParameters, cashRegister, xReport, out errorMessage, PluginCallerDeterminator.Instance);
				    if (!closeCafeSessionOutcome)
				    {
					    Log.ErrorFormat("Failed to close session: {0}", errorMessage);
					    throw new CafeSessionException("Failed to close cafe session: {0}", errorMessage);
				    }

					// событие закрытия полного pay out
					Log.Debug("Firing whole pay out event and printing cheque.");
					// Runs only after the session has closed successfully. The amount passed is
					// the one settled by the pay out, or zero when the pay out was skipped.
					cafeSessionToClose.CompletePayOutOnClose(authData, user, cashOutAmount);

			        if (cashRegister.IsOfdSupported)
			        {
						// The amount left in the drawer becomes the starting cash for the next
						// session on registers that support the OFD.
						cashRegister.AddOrUpdateStartBookCash(cash - cashOutAmount);
					}

                    Log.Debug("Removing session data.");
				    // When there was nothing to lock, the empty token is passed, so removal never
				    // receives null.
				    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSessionToClose, related, lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
			    }
			    finally
			    {
				    // Locks taken on session related entities are released on every path,
				    // including a thrown close failure, before the session management scope ends.
				    lockHolder?.Dispose();
			    }
			}
	    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCafeSessionByCashRegister // a repeat: OperationServiceInternal.GetCafeSessionByCashRegister is built in OperationServiceInternal.ExternalNotificationNamesAndCafeSessions.cs
		private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
		{
			// SingleOrDefault throws if more than one session refers to the same register, and it
			// returns null when there is none.
			return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalCafeSessionCashSum // a repeat: OperationServiceInternal.GetHostTerminalCafeSessionCashSum is built in OperationServiceInternal.PrintersAndCafeSessions.cs
		private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
		{
			// Only sessions on a local cash register are accepted, and a remote register is
			// rejected with a constraint violation.
			if (!cafeSession.CashRegister.IsLocal())
				throw new ConstraintViolationException(String.Format("Cafe session #{0} (CashRegister {1} #{2}) is not local.",
					cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number));
			return cafeSession.GetCash();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
		private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
		{
            // Opening a register session is available only with the licence module, the reverse of
            // the cafe session paths, which skip the device steps when the module is present.
            if(!Services.License.IsModulePresent(21052601))	//временная заглушка в связи с отсутствием реальной RMS-версии этого функционала
			    throw new InvalidOperationException("Opening cash register session is not supported.");
			
			CheckCashregisterOperationPermission(user);

            var task = new OpenSessionTask(cashRegister.Id, user) { OperationKind = CashRegisterTaskOperationKind.OpenUserSession };
			var result = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user);
			if (result == null)
			{
				throw new ExternalOperationFailedException(String.Format("Cannot open session for cash register with {0}.", cashRegister.Id));
			}
			return result.ConvertToApi();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
		private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
		{
            if (!Services.License.IsModulePresent(21052601))	//временная заглушка в связи с отсутствием реальной RMS-версии этого функционала
                throw new InvalidOperationException("Printing Z report is not supported.");

			CheckCashregisterOperationPermission(user);

            // A null scope means other cash operations are blocking the register. The Z report is
            // built and sent only while the scope holds.
            using (var _ = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
	            if (_ == null)
	                throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

	            var zRep = Services.Reports.GetAndExecuteXReport(ignoreLock: true, cashRegister: cashRegister).GetMarkup();

                var zReportMessage = new ZReportTask(cashRegister.Id, printCashRegisterTape, user) { OperationKind = CashRegisterTaskOperationKind.ZReport };
                // A zero amount is passed to the Z report call.
                var result = Services.CashRegister.DoZReport(cashRegister, zReportMessage, zRep, user, 0.0m,
                    PluginCallerDeterminator.Instance, ignoreSuspending: false);
			
                if (result == null)
                {
                    throw new ExternalOperationFailedException(String.Format("Cannot print Z report for cash register with id {0}.", cashRegister.Id));
                }
                return result.ConvertToApi();
            }
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
		{
			CheckCashregisterOperationPermission(user);

			try
			{
				// The lowest ranked drawer that exists and is not deleted is used. When there is
				// none, the register's own drawer is opened instead.
				var singleCashDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => { var cd = e.CashDrawer; return cd != null && !cd.Deleted; })?.CashDrawer;
				if (singleCashDrawer != null)
					Services.CashDrawers.OpenDrawer(singleCashDrawer);
				else
					Services.CashRegister.OpenDrawer(cashRegister, ignoreSuspending: ignoreSuspending);
			}
			catch (FrontConnectionException ex)
			{
				Log.Warn(String.Format("CashRegisterOpenDrawer failed for cashRegister.Id={0}", cashRegister.Id), ex);
				throw new ExternalOperationFailedException(String.Format("CashRegisterOpenDrawer failed for cashRegister.Id={0}: {1}", cashRegister.Id, ex.Message));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			Log.Info(String.Format("CashRegisterDrawerIsOpened: cashRegister.Id={0} name={1}", cashRegister.Id, cashRegister.Name));
			try
			{
				var singleDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => { var cd = e.CashDrawer; return cd != null && !cd.Deleted; })?.CashDrawer;
				if (singleDrawer != null)
				{
					var result = Services.CashDrawers.CheckIsDrawerOpened(singleDrawer);
					// The drawer counts as open only when the check succeeded, the result is a
					// drawer result, and it reports both healthy and opened.
					return result.Success && result is CashDrawerResult { Health: true, IsOpened: true };
				}
				return Services.CashRegister.IsDrawerOpened(cashRegister);
			}
			catch (FrontConnectionException ex)
			{
				Log.Warn(String.Format("CashRegisterDrawerIsOpened failed for cashRegister.Id={0}", cashRegister.Id), ex);
				throw new ExternalOperationFailedException(String.Format("CashRegisterDrawerIsOpened failed for cashRegister.Id={0}: {1}", cashRegister.Id, ex.Message));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterData // a repeat: OperationServiceInternal.GetCashRegisterData is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		private static PostResult GetCashRegisterData(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			var postResult = Services.CashRegister.GetCashRegisterData(cashRegister, user);
			if (postResult.Success) return postResult.ConvertToApi();
			throw GetExternalOperationFailedException(postResult, string.Format("Cannot get data for cash register with id {0}", cashRegister.Id));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields)
		{
			CheckCashregisterOperationPermission(user);

		    // An empty field list returns an empty status without contacting the device.
		    if (statusFields.IsEmpty()) return new CashRegisterStatus();

            var statusResult = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());
            // A successful result of another type is treated as a failure.
            if (statusResult.Success && statusResult is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus)
				return ((Brarovo.CashServer.Services.Data.Device.CashRegisterStatus)statusResult).ConvertToApi();
			throw GetExternalOperationFailedException(statusResult, string.Format("Cannot get CashRegisterStatus for cash register with id {0}", cashRegister.Id));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			var postResult = Services.CashRegister.GetQueryInfo(cashRegister);

			// Success alone is not enough, and the result must also be the data layer query info
			// type to be converted.
			if (postResult.Success && postResult is Brarovo.Data.QueryInfoResult)
				return ((Brarovo.Data.QueryInfoResult)postResult).ConvertToApi();
			throw GetExternalOperationFailedException(postResult,
				String.Format("Cannot get queryInfoResult for cash register with id {0}", cashRegister.Id));
		}
#endif
	}
}
