/*
 * Runs cafe session and cash register operations for the API on a given or default cash register:
 * opening and closing cafe sessions, opening a fiscal session, Z reports, cash drawer control and
 * reading register data. Each operation checks user permissions first, then takes a cafe session
 * gate from Services.CafeSessions, and disposes the gate when the operation ends. Closing also
 * locks the session's related entities and refuses to run while problem orders, open orders,
 * personal sessions or paid deliveries remain. Whether ExternalMvcApiLicenseModule is present
 * changes the flow. When it is absent, open and close drive the device session and the pay out
 * themselves. When it is present, only OpenCashRegisterSession and DoZReport may run. Failures are
 * logged and rethrown as CafeSessionException or ExternalOperationFailedException with the device
 * message.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// License module checked through Services.License.IsModulePresent. When it is absent,
        /// OpenCafeSession opens the device session and CloseCafeSession does the pay out. When it
        /// is present, those steps are skipped, and only then are OpenCashRegisterSession and
        /// DoZReport allowed.
        /// </summary>
        private const int ExternalMvcApiLicenseModule = 21052601;

        /// <summary>
        /// Диспетчер для запуска операций в главном потоке
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

        private static bool IsAllCafeSessionsOpen() => Services.CafeSessions.IsAllCafeSessionsOpen;

        private static bool IsAllCafeSessionsClosed() => Services.CafeSessions.IsAllCafeSessionsClosed;

        private static bool IsMultiCashRegisterConfiguration() => Services.Config.NeedSplitOrderBetweenCashRegisters;

        /// <summary>
        /// Overload that picks Services.LocalDevices.DefaultCashRegister and fails with
        /// ConstraintViolationException when no default is configured.
        /// </summary>
        private static void OpenCafeSession(IUser user)
        {
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }
            OpenCafeSession(user, cashRegister);
        }

        /// <summary>
        /// Every precondition is checked before the gate is taken: permission, main cash
        /// connection, personal session, not already open, and the optional X report permission.
        /// Device work starts only after all of them pass.
        /// </summary>
        private static void OpenCafeSession(IUser user, ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

            Services.MainCash.CheckMainCashConnected();

            // Users with OnlyForPlugins set skip the personal session requirement; every other
            // user must have one open.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
            }
            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            }
            // The X report confirmation permission is demanded only when the cafe session settings
            // enable ConfirmXReportPermission.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
            {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            }
            Log.DebugFormat("Trying to open cafe session on cash register “{0}” (id={1}) by user “{2}”.",
                cashRegister.FriendlyName, cashRegister.Id, user.Name);
            // A null gate means other cash operations hold the register. Every step below runs
            // inside the using block, so the gate is released whether the open succeeds or throws.
            using (var gate = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
            {
                if (gate == null)
                {
                    throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                cashRegister.TryInitStartBookCash();

                // Without the module, the device session is opened first. A failed PostResult
                // aborts before any X report is produced or any cafe session is recorded.
                if (!Services.License.IsModulePresent(ExternalMvcApiLicenseModule))
                {
                    var openSessionTaskPostResult = Services.LocalDevices.OpenSession(cashRegister, user, null);
                    if (!openSessionTaskPostResult.Success)
                    {
                        Log.ErrorFormat("Failed to open session on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id, openSessionTaskPostResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", openSessionTaskPostResult.Message);
                    }
                }
                // The X report is built with its first argument false, whereas closing passes
                // true. Its markup is what gets printed on the register.
                var xReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var printCafeSessionXReportResult = Services.LocalDevices.PrintXReport(cashRegister, xReport, user);
                if (!printCafeSessionXReportResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id,
                        printCafeSessionXReportResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", printCafeSessionXReportResult.Message);
                }
                // The printed event and the opening notification fire only after the X report
                // printed successfully, and before the session is recorded.
                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
                Log.DebugFormat("Cafe session successfully opened on cash register “{0}” (id={1}) by user “{2}”.",
                    cashRegister.FriendlyName, cashRegister.Id, user.Name);
            }
        }

        /// <summary>
        /// Overload for the default cash register, with the same missing-default error as the
        /// opening overload.
        /// </summary>
        private void CloseCafeSession(IUser user)
        {
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }
            CloseCafeSession(user, cashRegister);
        }

        private void CloseCafeSession(IUser user, ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

            Services.MainCash.CheckMainCashConnected();

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
            }
            // The session must already be open; otherwise closing is rejected before any gate or
            // lock is taken.
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
            }
            Log.DebugFormat("Trying to close cafe session on cash register “{0}” (id={1}) by user “{2}”.",
                cashRegister.FriendlyName, cashRegister.Id, user.Name);

            using (var gate = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (gate == null)
                {
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }
                // Если есть заказы в Unknown статусе они блокируют закрытие смены до обработки
                var ordersWithPaymentUnknownStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                // Any non-null list of orders whose payment is still in process blocks the close.
                // The message tells the operator to restart the application so those orders are
                // reset.
                if (ordersWithPaymentUnknownStatus != null)
                {
                    // В смене могут быть закрытые заказы в Unknown статусе, их нужно вывести из этого статуса
                    throw new CafeSessionException("Cannot close cafe session. " +
                                                   "Orders with payment in process are found: " + ordersWithPaymentUnknownStatus.ToLogString() +
                                                   ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                // The gate is held at this point, so a missing session is treated as an
                // inconsistent state and raises InvalidOperationException rather than a
                // CafeSessionException.
                var cafeSession = Services.CafeSessions[cashRegister];
                if(cafeSession == null)
                {
                    throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }

                // Если есть проблемные заказы в Closed статусе они не дадут закрыть смену до обработки
                var ordersWithWrongPaymentStatusInCafeSession = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!ordersWithWrongPaymentStatusInCafeSession.IsNullOrEmpty())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. " +
                        "Closed orders with wrong payment status are found: " + ordersWithWrongPaymentStatusInCafeSession + ". " +
                        "Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // Entities tied to the session are collected once. The same collection is used for
                // locking here and for removal at the end, so what gets deleted is what was
                // locked.
                var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
                ILockHolder lockHolder = null;
                try
                {
                    // A lock is requested only when there is something to lock. Otherwise
                    // lockHolder stays null and the removal step receives
                    // LockedObjectsTokenExtensions.Empty.
                    if (lockables.Length > 0)
                    {
                        lockHolder = GetLockSilent(lockables);
                        CheckLock(lockHolder);
                    }

                    // Open personal sessions block the close only when this is the last active
                    // cafe session and the setting is CLOSE_ALL or CLOSE_OUT_SHEDULE. With two
                    // active sessions, the check is skipped.
                    if (Services.CafeSessions.ActiveCafeSessions.Count == 1 && Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                        CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                        CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // An order counts as unclosed when it is NEW or BILL and has no reserve, and
                    // it is a table service order, owned by this terminal, or the group is in tab
                    // mode. For example, a NEW order from another terminal outside tab mode,
                    // without table service, is ignored.
                    var notClosedOrders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL)
                                                                                            && (o.IsTableServiceOrder() || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || Services.Config.Group.Current.IsTabMode)
                                                                                            && o.ReserveId == Guid.Empty)
                        .ToList();
                    if (notClosedOrders.Any())
                    {
                        // With the CLOSE_ALL open orders setting, any unclosed order blocks the
                        // close. Otherwise the close may proceed, and the unclosed orders are
                        // carried over subject to the permissions below.
                        if(Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                        {
                            throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
                        }
                        // A single BILL order requires CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS. If
                        // all unclosed orders are NEW, either that permission or
                        // CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS suffices.
                        if(notClosedOrders.Any(o => o.Status == OrderStatus.BILL))
                        {
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        } else
                        {
                            EditSessionWriter.CheckPermission(user, PermissionsCheckMode.Any, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                        }
                    }


                    // The delivery query runs through MainThreadDispatcher.Execute, so the model
                    // factory is read on the main thread. Any delivery that is Paid, Prepaid or
                    // Outdated blocks the close.
                    if (MainThreadDispatcher.Execute(() => ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id).Any(d =>
                        d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.Outdated))))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // The closing notification fires only after every blocking check has passed
                    // and before any money moves or session state changes.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);
                    Log.Debug("Calculating session cash");
                    // The session cash is read once and reused for the pay out, the close
                    // parameters and the start book cash, so all three use the same total.
                    var cafeSessionCash = cafeSession.GetCash();
                    var report = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                    // Zero with one decimal place. This stays the pay out amount when the license
                    // module is present and the pay out step is skipped.
                    var payOutSum = new Decimal(0, 0, 0, false, 1);
                    var authData = Services.DataFactory.CreateAuthData(user);
                    if (!Services.License.IsModulePresent(ExternalMvcApiLicenseModule))
                    {
                        Log.Debug("Executing pay out.");
                        payOutSum = cafeSessionCash;
                        bool hasExecuted = false;
                        // DoPayOutOnClose receives the full session cash by ref and may change it.
                        // Whatever value it leaves in payOutSum is used by every later step.
                        var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref payOutSum, cashRegister.GetZeroCashOnClose(), out hasExecuted, PluginCallerDeterminator.Instance);
                        if (!payOutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id, payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }
                    Log.Debug("Creating session close parameters.");
                    // The parameters pass the pay out, the remainder and the total. For example,
                    // with 1500 cash and a pay out of 1500, the remainder is 0. With the license
                    // module present, the pay out is 0.0 and the remainder is 1500.
                    var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(
                        payOutSum,
                        cafeSessionCash - payOutSum,
                        cafeSessionCash,
                        authData,
                        user,
                        false);
                    Log.Debug("Closing cafe session.");
                    string closeCafeSessionMessages;
                    // The close takes the X report built earlier with true. On a false result, its
                    // out messages are logged and thrown, and the pay out is not completed.
                    if (!Services.CafeSessions.CloseActiveCafeSession(
                        sessionCloseParameters,
                        cashRegister,
                        report,
                        out closeCafeSessionMessages,
                        PluginCallerDeterminator.Instance,
                        false,
                        null))
                    {
                        Log.ErrorFormat("Failed to close session on cash register “{0}” (id={1}): {2}", cashRegister.FriendlyName, cashRegister.Id,
                            closeCafeSessionMessages);
                        throw new CafeSessionException("Failed to close cafe session: {0}", closeCafeSessionMessages);
                    }
                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // The pay out is completed only after the session closed successfully, using
                    // the same payOutSum that went into the close parameters.
                    cafeSession.CompletePayOutOnClose(authData, user, payOutSum);

                    // On registers that support OFD, the cash left in the drawer (total minus pay
                    // out) becomes the start book cash for the next session.
                    if (cashRegister.IsOfdSupported)
                    {
                        cashRegister.AddOrUpdateStartBookCash(cafeSessionCash - payOutSum);
                    }

                    Log.Debug("Removing session data.");
                    // Related data is removed under the lock taken above. When no lock was needed,
                    // the empty token is passed instead.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities, lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                    Log.DebugFormat("Cafe session successfully closed on cash register “{0}” (id={1}) by user “{2}”.",
                        cashRegister.FriendlyName, cashRegister.Id, user.Name);
                }
                finally
                {
                    // The lock is released on both success and failure. The gate is released
                    // afterwards when the using block ends.
                    lockHolder?.Dispose();
                }
            }
        }

        private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            // Matches on the cash register Id. SingleOrDefault returns null when none match and
            // throws InvalidOperationException when more than one does.
            return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
        }

        private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            // Only sessions on a local cash register are accepted. A remote one raises
            // ConstraintViolationException naming the session and register numbers.
            if (!cafeSession.CashRegister.IsLocal())
            {
                throw new ConstraintViolationException(string.Format("Cafe session #{0} (CashRegister {1} #{2}) is not local.", cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number));
            }

            return cafeSession.GetCash();
        }

        private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
        {
            // The inverse of the cafe session flow: this operation runs only when the license
            // module is present.
            if (!Services.License.IsModulePresent(ExternalMvcApiLicenseModule))
            {
                throw new InvalidOperationException("Opening cash register session is not supported.");
            }

            CheckCashregisterOperationPermission(user);

            // The task is built as a front agent DTO tagged with the OpenSession operation kind,
            // then converted to the agent task type that CashRegister.OpenSession expects.
            var openSessionTask = new OpenSessionTask(cashRegister.Id, user) { OperationKind = (int)Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession };
            var cashRegisterPostResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask>(openSessionTask), user);

            // A null result is turned into ExternalOperationFailedException. A non-null result is
            // converted to the API form even when it reports failure.
            if (cashRegisterPostResult == null)
            {
                throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");
            }

            return AgentResultsExtensions.ConvertToApi(cashRegisterPostResult);
        }

        private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(ExternalMvcApiLicenseModule))
            {
                throw new InvalidOperationException("Printing Z report is not supported.");
            }

            CheckCashregisterOperationPermission(user);

            // The Z report uses TryUseCafeSession rather than TryManageCafeSession. A null gate
            // means other cash operations hold the register, so the report is refused.
            using (var contextGate = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (contextGate == null)
                {
                    throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                }

                // The report markup is built with true, as when closing a cafe session, and is
                // passed to DoZReport together with a zero amount of 0.0.
                var report = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                var zReportTask = new ZReportTask(cashRegister.Id, printCashRegisterTape, user) { OperationKind = (int)Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport };
                var zReportTaskPostResult = Services.CashRegister.DoZReport(cashRegister, Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessagesExtension.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask>(zReportTask), report, user, new Decimal(0, 0, 0, false, 1), PluginCallerDeterminator.Instance, false);

                if (zReportTaskPostResult == null)
                {
                    throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");
                }

                return AgentResultsExtensions.ConvertToApi(zReportTaskPostResult);
            }
        }

        private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);
            try
            {
                // Picks the lowest Rank drawer whose CashDrawer is not null and not deleted. If
                // none qualifies, the register's own drawer is opened instead.
                var frontApiCashDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => e.CashDrawer is {Deleted: false})?.CashDrawer;
                if (frontApiCashDrawer != null)
                {
                    Services.CashDrawers.OpenDrawer(frontApiCashDrawer);
                }
                else
                {
                    Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
                }
            }
            catch (FrontConnectionException e)
            {
                // Only FrontConnectionException is logged and rewrapped as
                // ExternalOperationFailedException; any other exception propagates unchanged.
                Log.Warn($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}", e);
                throw new ExternalOperationFailedException($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}: {e.Message}");
            }
        }

        private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            Log.Info($"CashRegisterDrawerIsOpened: cashRegister.Id={cashRegister.Id} name={cashRegister.Name}");
            try
            {
                // Uses the same drawer choice as CashRegisterOpenDrawer, so the drawer checked is
                // the one that would be opened.
                var frontApiCashDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => e.CashDrawer is {Deleted: false})?.CashDrawer;
                if (frontApiCashDrawer != null)
                {
                    var checkIsOpenedResult = Services.CashDrawers.CheckIsDrawerOpened(frontApiCashDrawer);
                    // Returns true only when the check succeeded and the result is a
                    // CashDrawerResult with Health and IsOpened both true. A healthy closed
                    // drawer, an unhealthy one, or another result type all give false.
                    return checkIsOpenedResult.Success && checkIsOpenedResult is CashDrawerResult { Health: true, IsOpened: true };
                }
                // Without a usable dedicated drawer, the answer comes from the cash register's own
                // drawer.
                return Services.CashRegister.IsDrawerOpened(cashRegister, null);
            }
            catch (FrontConnectionException e)
            {
                Log.Warn($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}", e);
                throw new ExternalOperationFailedException($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}: {e.Message}");
            }
        }

        private static PostResult GetCashRegisterData(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            var cashRegisterDataPostResult = Services.CashRegister.GetCashRegisterData(cashRegister, user);

            // Only a successful result is converted. A failed one is turned into an exception
            // built from the result and a message naming the register id.
            if (cashRegisterDataPostResult.Success)
            {
                return AgentResultsExtensions.ConvertToApi(cashRegisterDataPostResult);
            }

            throw GetExternalOperationFailedException(cashRegisterDataPostResult, $"Cannot get data for cash register with id {cashRegister.Id}");
        }
    }
}
