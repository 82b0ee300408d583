/*
 * Implements the cafe session and cash register operations of the operation service on top of the
 * shared Services facade. Opening a cafe session runs a fixed chain of checks on the default cash
 * register, then, under a cafe session management token, optionally opens the fiscal session,
 * prints an X report, fires events and opens the session. Closing checks blocking orders, locks
 * the session's related entities, checks personal sessions, orders and deliveries, pays out cash,
 * closes the session and removes its data, releasing the lock in a finally block. Most cash
 * register helpers check the caller's cash register permission, call the service, and either
 * convert the result to the API type or throw ExternalOperationFailedException.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Security;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Threading;
using Brarovo.Framework.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common.Network;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolved from the DI container on every access; nothing is cached, so each use does a
        /// fresh lookup. CloseCafeSession uses it to run the delivery query through the dispatcher.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher =>
            DiHelper.Container.Resolve<IMainThreadDispatcher>();


        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        private static bool IsAllCafeSessionsClosed()
        {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        /// <summary>
        /// Reads NeedSplitOrderBetweenCashRegisters, which is a different flag from the
        /// AllowFiscalGroupOverride.MultiCashRegisterConfiguration setting that the open and close
        /// methods check.
        /// </summary>
        private static bool IsMultiCashRegisterConfiguration()
        {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        /// <summary>
        /// The checks run in a fixed order, and each failure throws before anything changes:
        /// permission, main cash connection, multi-register setting, personal session, default
        /// register, session not yet open, then the optional X-report permission. Users with
        /// OnlyForPlugins skip the personal session check. Device work runs only after all checks
        /// pass.
        /// </summary>
        private static void OpenCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "open cafe session",
                Permission.CAN_OPEN_CAFE_SESSION);
            Services.MainCash.CheckMainCashConnected();
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException(
                    "Cafe session opening is not supported for multi cash register configuration.");
            }

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException(
                    "Cafe session opening needs open personal session for {0}.", user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException(
                    "Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            }

            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
            {
                EditSessionWriter.CheckPermission(user, "confirm X-Report",
                    Permission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");
            // The false argument takes the token in opening mode. A null token means other cash
            // operations hold the register. Because the token sits in a using block, it is
            // released even when a later step throws.
            using (var token = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
            {
                if (token == null)
                {
                    throw new CafeSessionException(
                        "Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                // Start book cash is initialised before the fiscal session is opened or the X
                // report is printed.
                cashRegister.TryInitStartBookCash();

                // When licence module 21052601 is absent, the fiscal session is opened on the
                // device first. A failure here aborts before the X report is printed. When the
                // module is present, this step is skipped entirely.
                if (!Services.License.IsModulePresent(21052601))
                {
                    var openResult = Services.LocalDevices.OpenSession(cashRegister, user, null);
                    if (!openResult.Success)
                    {
                        Log.ErrorFormat("Failed to open session: {0}", openResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", openResult.Message);
                    }
                }

                // The X report is built with false as its first argument, whereas CloseCafeSession
                // passes true. Its markup is then sent to the device for printing.
                var report = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var xReportResult = Services.LocalDevices.PrintXReport(cashRegister, report, user, null);
                if (!xReportResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report: {0}", xReportResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", xReportResult.Message);
                }

                // Events and the actual session opening come only after a successful X-report
                // print. Any earlier failure therefore leaves the cafe session closed. The user is
                // passed as both arguments, and no objects are locked.
                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        /// <summary>
        /// Runs the same preliminary checks as OpenCafeSession, except that it requires
        /// CAN_CLOSE_SESSION and an already open session. Everything after that runs inside the
        /// closing token, and everything after locking runs inside try/finally so that the lock is
        /// always released.
        /// </summary>
        private void CloseCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session",
                Permission.CAN_CLOSE_SESSION);
            Services.MainCash.CheckMainCashConnected();
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException(
                    "Cafe session closing is not supported for multi cash register configuration.");
            }

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException(
                    "Cafe session closing needs open personal session for {0}.", user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException(
                    "Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
            }

            Log.DebugFormat("Trying to close cafe session.");
            // closeCafeSession is true here, unlike on opening, so the token is taken in cash
            // closing mode.
            using (var token = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (token == null)
                {
                    throw new CafeSessionException(
                        "Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                // Any non-null result aborts the close, and the message tells the user to restart
                // the application.
                var ordersInProcessingStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                if (ordersInProcessingStatus != null)
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found: " +
                        ordersInProcessingStatus.ToLogString() +
                        ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                // The session is looked up only after the register is blocked. A missing session
                // here is treated as an inconsistent state, so it throws InvalidOperationException
                // rather than CafeSessionException.
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession == null)
                {
                    throw new InvalidOperationException(
                        "Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }

                // Unlike the previous check, this one accepts both null and empty as "nothing
                // wrong".
                var ordersWithWrongPaymentStatus =
                    Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!ordersWithWrongPaymentStatus.IsNullOrEmpty())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Closed orders with wrong payment status are found: " +
                        ordersWithWrongPaymentStatus + ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                var cafeSessionRelatedEntities =
                    Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                // Entities are locked only when there is something to lock. With zero lockables,
                // lockHolder stays null, which is why the finally block and
                // RemoveCafeSessionRelatedData both allow for null.
                var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
                ILockHolder lockHolder = null;
                try
                {
                    if (lockables.Length > 0)
                    {
                        lockHolder = GetLockSilent(lockables);
                        CheckLock(lockHolder);
                    }

                    // Open personal sessions block the close only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE setups. Under any other setup they are ignored.
                    if (Services.Users.GetAllPersonalSessions().Any() &&
                        Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                    {
                        throw new CafeSessionException(
                            "Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // Counts NEW or BILL orders that have no reservation and that are either table
                    // service orders, owned by this terminal, or in tab mode. For example, a NEW
                    // non-table order from another terminal, with tab mode off, is not counted.
                    var notClosedOrders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(
                        o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                             (o.IsTableServiceOrder() ||
                              (o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id ||
                               Services.Config.Group.Current.IsTabMode)) &&
                             o.ReserveId == Guid.Empty).ToList();

                    if (notClosedOrders.Any())
                    {
                        // Under CLOSE_ALL, open orders forbid closing outright. Otherwise the
                        // orders are carried over only if the user has the right permission.
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup ==
                            CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                        {
                            throw new CafeSessionException(
                                "Cannot close cafe session because there are open orders in New or Bill status.");
                        }

                        // If any order is billed, the user needs
                        // CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS. If all orders are NEW, either of
                        // the two permissions is enough, because the check uses Any mode.
                        if (notClosedOrders.Any(o => (o.Status == OrderStatus.BILL)))
                        {
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        }
                        else
                        {
                            EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any,
                                "transfer unclosed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                        }
                    }

                    // The delivery query runs through the main thread dispatcher. A single Paid,
                    // Prepaid or Outdated delivery blocks the close.
                    if (MainThreadDispatcher.Execute(() =>
                            ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id).Any(
                                d => d.Status.In(OrderDeliveryCloseInfoStatus.Paid,
                                    OrderDeliveryCloseInfoStatus.Prepaid,
                                    OrderDeliveryCloseInfoStatus.Outdated))))
                    {
                        throw new CafeSessionException(
                            "Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // Listeners are notified only after every check has passed and before any
                    // money operation starts.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

                    Log.Debug("Calculating session cash");
                    var calculatedSum = cafeSession.GetCash();

                    var report = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    // The payout starts at zero. When module 21052601 is present, nothing is paid
                    // out: with a calculated sum of 500, the close parameters get a payout of 0
                    // and a remainder of 500.
                    decimal payOutSum = 0.0m;
                    var authData = Services.DataFactory.CreateAuthData(user);
                    if (!Services.License.IsModulePresent(21052601))
                    {
                        Log.Debug("Executing pay out.");
                        // The full calculated sum is offered for payout. DoPayOutOnClose may
                        // change payOutSum through ref, depending on the register's
                        // zero-cash-on-close setting. If it lowers 500 to 450, for example, 50
                        // remains.
                        payOutSum = calculatedSum;
                        var payOutState = false;
                        var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref payOutSum,
                            cashRegister.GetZeroCashOnClose(), out payOutState, PluginCallerDeterminator.Instance, null);
                        if (!payOutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    // The parameters receive the payout, the remainder (calculated minus payout)
                    // and the calculated total, so all three stay consistent with each other.
                    var closeParameters = Services.CafeSessions.GetSessionCloseParameters(
                        payOutSum, calculatedSum - payOutSum, calculatedSum, authData, user, false);

                    Log.Debug("Closing cafe session.");
                    string message;
                    // The session is closed with the X report markup built above. A failure
                    // throws, and the finally block still releases the lock.
                    if (
                        !Services.CafeSessions.CloseActiveCafeSession(closeParameters, cashRegister, report, out message,
                            PluginCallerDeterminator.Instance, false, null))
                    {
                        Log.ErrorFormat("Failed to close session: {0}", message);
                        throw new CafeSessionException("Failed to close cafe session: {0}", message);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // The payout is completed only after the session has actually closed, using
                    // the same payOutSum, which may be zero. For OFD-supported registers, the
                    // remainder becomes the new start book cash.
                    cafeSession.CompletePayOutOnClose(authData, user, payOutSum);
                    if (cashRegister.IsOfdSupported)
                    {
                        cashRegister.AddOrUpdateStartBookCash(calculatedSum - payOutSum);
                    }

                    Log.Debug("Removing session data.");
                    // Related data is removed under the locks taken earlier, or with the empty
                    // token if nothing was locked.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities,
                        lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
                finally
                {
                    // Releases the entity lock on every path. After that, the using block disposes
                    // the cafe session token.
                    lockHolder?.Dispose();
                }
            }
        }
        /// <summary>
        /// Returns null when no session uses the register. SingleOrDefault throws if more than one
        /// does.
        /// </summary>
        private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            return
                Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id)
                    .SingleOrDefault();
        }
        
        /// <summary>
        /// Only sessions on local registers are accepted. Any other register throws
        /// ConstraintViolationException before the cash is read.
        /// </summary>
        private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (!cafeSession.CashRegister.IsLocal())
            {
                throw new ConstraintViolationException(
                    $"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} " +
                    $"#{cafeSession.CashRegister.Number}) is not local.");
            }

            return cafeSession.GetCash();
        }

        /// <summary>
        /// Works only when module 21052601 is present, which is the opposite of OpenCafeSession,
        /// where the fiscal session is opened when the module is absent. The API task DTO is
        /// converted to the service task type before the call, and a null result becomes
        /// ExternalOperationFailedException.
        /// </summary>
        private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
        {
            if (!Services.License.IsModulePresent(21052601))
            {
                throw new InvalidOperationException("Opening cash register session is not supported.");
            }

            CheckCashregisterOperationPermission(user);
            var task = new OpenSessionTask(
                cashRegister.Id, user) { OperationKind = 10 };
            var result = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask>(task), user);
            if (result == null)
            {
                throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");
            }

            return result.ConvertToApi();
        }

        /// <summary>
        /// Needs the same licence module. The Z report runs under a cafe session usage token, and a
        /// null token means the register is blocked. The X report markup is built in the same mode
        /// CloseCafeSession uses, and 0.0m is passed as the amount.
        /// </summary>
        private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(21052601))
            {
                throw new InvalidOperationException("Printing Z report is not supported.");
            }

            CheckCashregisterOperationPermission(user);

            using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionUsage == null)
                {
                    throw new CafeSessionException(
                        "Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var report = Services.Reports.GetAndExecuteXReport(true, cashRegister)
                    .GetMarkup();
                var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask(cashRegister.Id, printCashRegisterTape, user) { OperationKind = 7 };
                var result = Services.CashRegister.DoZReport(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask>(task), report, user, 0.0m,
                    PluginCallerDeterminator.Instance, false, null);
                if (result == null)
                {
                    throw new ExternalOperationFailedException(
                        string.Format("Cannot print Z report for cash register with id {0}.", cashRegister.Id));
                }

                return result.ConvertToApi();
            }
        }

        /// <summary>
        /// Prefers a dedicated drawer: the one with the lowest Rank whose drawer exists and is not
        /// deleted. If there is none, the register opens the drawer itself. Only
        /// FrontConnectionException is translated; any other exception propagates unchanged.
        /// </summary>
        private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);

            try
            {
                var cashDrawer = cashRegister.CashDrawers
                    .OrderBy(e => e.Rank)
                    .FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)
                    ?.CashDrawer;

                if (cashDrawer != null)
                {
                    Services.CashDrawers.OpenDrawer(cashDrawer);
                    return;
                }

                Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending, null);
            }
            catch (Brarovo.CashServer.Services.Exceptions.FrontConnectionException e)
            {
                Log.Warn($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}", e);
                throw new ExternalOperationFailedException($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Uses the same drawer selection as CashRegisterOpenDrawer. A dedicated drawer counts as
        /// open only if the call succeeded, returned a CashDrawerResult, reports health, and
        /// reports opened; any other outcome gives false.
        /// </summary>
        private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            Log.Info($"CashRegisterDrawerIsOpened: cashRegister.Id={cashRegister.Id} name={cashRegister.Name}");

            try
            {
                var cashDrawer = cashRegister.CashDrawers
                    .OrderBy(e => e.Rank)
                    .FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)
                    ?.CashDrawer;

                if (cashDrawer != null)
                {
                    var result = Services.CashDrawers.CheckIsDrawerOpened(cashDrawer);
                    return
                        result.Success &&
                        result is CashDrawerResult cdr &&
                        cdr.Health &&
                        cdr.IsOpened;
                }

                return Services.CashRegister.IsDrawerOpened(cashRegister, null);
            }
            catch (Brarovo.CashServer.Services.Exceptions.FrontConnectionException e)
            {
                Log.Warn($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}", e);
                throw new ExternalOperationFailedException($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// A successful result is converted to the API type. A failed one is wrapped by
        /// GetExternalOperationFailedException and thrown.
        /// </summary>
        private static PostResult GetCashRegisterData(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            var result = Services.CashRegister.GetCashRegisterData(cashRegister, user);
            if (result.Success)
            {
                return result.ConvertToApi();
            }

            throw GetExternalOperationFailedException(result,
                $"Cannot get data for cash register with id {cashRegister.Id}");
        }

        /// <summary>
        /// An empty field list returns an empty status without contacting the device. Otherwise the
        /// fields are converted to service values, and the result must be of the service
        /// CashRegisterStatus type to be converted; anything else throws.
        /// </summary>
        private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister,
            IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields)
        {
            CheckCashregisterOperationPermission(user);

            if (statusFields.IsEmpty())
            {
                return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterStatus();
            }

            var result = Services.CashRegister.GetCashRegisterStatus(cashRegister, user,
                statusFields.Select(f => f.ConvertToBrarovo()).ToList());
            if (result.Success && result is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus crs)
            {
                return crs.ConvertToApi();
            }

            throw GetExternalOperationFailedException(result,
                $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
        }

        /// <summary>
        /// The result is converted only when the call succeeds and returns the expected
        /// QueryInfoResult type. Otherwise an ExternalOperationFailedException is thrown.
        /// </summary>
        private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            var result = Services.CashRegister.GetQueryInfo(cashRegister);
            if (result.Success && result is Brarovo.Data.QueryInfoResult qir)
            {
                return qir.ConvertToApi();
            }

            throw GetExternalOperationFailedException(result,
                $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
        }
    }
}
