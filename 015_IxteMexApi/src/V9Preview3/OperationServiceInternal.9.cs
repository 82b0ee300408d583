/*
 * Exposes plugin-facing operations and the cafe-session and cash-register helpers behind them.
 * Each explicit interface method validates its arguments, may reject calls made through a
 * notification event handler's operation service (non-zero extensionPoint), converts API users and
 * sections to source entities, and then delegates to a private implementation inside a
 * PreventDisposing scope with debug logging. The cafe-session region opens and closes the session
 * on the default cash register. Both take a TryManageCafeSession lock, check permissions and
 * configuration, and print an X-report, and closing also does a pay out and removes the session
 * data. The cash-register helpers take a TryUseCafeSession lock and convert agent results to API
 * PostResult values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview3.Data;
using IxteMex.Api.V9Preview3.Editors;
using IxteMex.Api.V9Preview3.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Model;
using Brarovo.Framework.Common;
using ApiUser = IxteMex.Api.Data.Security.IUser;
using ApiRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ApiTable = IxteMex.Api.Data.Organization.Sections.ITable;

namespace IxteMex.Api.V9Preview3 {
    
	/// <summary>
	/// Represents service interface which exposes Plugin API operations.
	/// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        
        /// <summary>
        /// Only logs and delegates; the observable from the private overload is returned as is, and
        /// the PreventDisposing scope covers just the call that obtains it.
        /// </summary>
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName) {
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                return GetExternalNotificationSubscription(subscriptionName);
            }
        }

        /// <summary>
        /// Same pattern as the subscription getter: the scope spans only the synchronous
        /// delegation, and no argument checks are made at this level.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData) {
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                InvokeExternalNotification(subscriptionName, notificationData);
            }
        }

        IReadOnlyList<string> IOperationServiceInternal.GetAllExternalNotificationsNames() {
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetAllExternalNotificationsNames operation", plugin.Name);
                return GetAllExternalNotificationsNames();
            }
        }

        /// <summary>
        /// The user is required and the section is optional. Both are converted to source entities
        /// before the PreventDisposing scope, so a failed conversion throws before anything is
        /// logged or delegated.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume((string markCode, string productBarcode, DateTime codeReceiptingDate) egaisUnsealProductData, int? volume, ApiUser user, ApiRestaurantSection section) {
            if (user == null) throw new ArgumentNullException(nameof(user));
            // A zero extensionPoint identifies the default operation service; any other value
            // means the caller holds a notification handler's service, and the call is rejected
            // before any conversion.
            if (extensionPoint != 0) throw new InvalidOperationException(string.Format("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var srcUser = GetUserSource(user);
            var srcSection = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, volume, srcUser, srcSection);
            }
        }

        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature() {
            // Applies the same default-service restriction as the other alcohol-marking
            // operations; the check comes before the scope is entered.
            if (extensionPoint != 0) throw new InvalidOperationException(string.Format("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                return GetAlcoholMarkingPluginNomenclature();
            }
        }

        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid guid, int? position, string imc, string egaisMark, decimal quantity)> productDatas, string fsRarId, DateTime date, ApiUser user, string cashRegisterNumber, string shift, string chequeNumber) {
            // Every reference argument is checked for null, but an empty productDatas list passes
            // through to the implementation unchanged.
            if (productDatas == null) throw new ArgumentNullException(nameof(productDatas));
            if (fsRarId == null) throw new ArgumentNullException(nameof(fsRarId));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (cashRegisterNumber == null) throw new ArgumentNullException(nameof(cashRegisterNumber));
            if (shift == null) throw new ArgumentNullException(nameof(shift));
            if (chequeNumber == null) throw new ArgumentNullException(nameof(chequeNumber));
            
            // The restriction is checked after the null checks, so a null argument reports
            // ArgumentNullException even when the caller uses a handler's operation service.
            if (extensionPoint != 0) throw new InvalidOperationException(string.Format("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var srcUser = GetUserSource(user);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, srcUser, cashRegisterNumber, shift, chequeNumber);
            }
        }

        /// <summary>
        /// One Projector instance is shared across all tables. ToList forces the lazy Select to run
        /// inside the PreventDisposing scope; without it, projection would happen after the scope
        /// ended, when the caller enumerates.
        /// </summary>
        IReadOnlyList<ApiTable> IOperationServiceInternal.GetTables(bool currentGroupMode) {
            using (PreventDisposing()) {
                var projector = new Projector();
                return GetTables(currentGroupMode)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        #region CafeSession and Z-report

        /// <summary>
        /// Reads the flag straight from the cafe session service on each call, with no caching.
        /// </summary>
        private static bool IsAllCafeSessionsOpen() {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        private static bool IsAllCafeSessionsClosed() {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        /// <summary>
        /// Reports whether orders are split between cash registers, taken from the configuration's
        /// NeedSplitOrderBetweenCashRegisters setting.
        /// </summary>
        private static bool IsMultiCashRegisterConfiguration() {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        /// <summary>
        /// Runs every precondition before taking the cafe session lock. Inside the lock it may open
        /// the fiscal session, then prints the X-report, fires events and marks the session open,
        /// in that order.
        /// </summary>
        private static void OpenCafeSession(IUser user) {
            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

            // The group's fiscal override setting is checked here, not
            // IsMultiCashRegisterConfiguration, so the two may disagree.
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
                throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
            }

            // Users flagged OnlyForPlugins skip the personal session requirement; every other user
            // must have an open personal session.
            if (!(user.OnlyForPlugins || Services.Users.HasPersonalSession(user))) {
                throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
            }

            // Opening always targets the default cash register, so an unconfigured one aborts the
            // operation.
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null) {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            }

            // The X-report confirmation permission is required only when the cafe settings ask for
            // it.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission) {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");
            // The false argument is used for opening and the closing path passes true. A null lock
            // means other cash operations hold the register; the using block releases the lock
            // after the session is opened or a step fails.
            using (var cafeSessionLock = Services.CafeSessions.TryManageCafeSession(cashRegister, false)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // When the licensed module is present, the fiscal session is not opened here;
                // OpenCashRegisterSession, which requires that module, does it separately.
                if (!Services.License.IsModulePresent(21052601)) {
                    var sessionOpenResult = Services.LocalDevices.OpenSession(cashRegister, user);
                    if (!sessionOpenResult.Success) {
                        Log.ErrorFormat("Failed to open session: {0}", sessionOpenResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", sessionOpenResult.Message);
                    }
                }

                // A failed print throws before any event fires or the session is recorded as open,
                // but a fiscal session opened above stays open.
                var xReportMarkup = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var xReportResult = Services.LocalDevices.PrintXReport(cashRegister, xReportMarkup, user);
                if (!xReportResult.Success) {
                    Log.ErrorFormat("Failed to print X-Report: {0}", xReportResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", xReportResult.Message);
                }

                // Plugins receive OnCafeSessionOpening before OpenCafeSession records the session,
                // so an exception from the last call leaves the X-report printed and notifications
                // sent.
                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        /// <summary>
        /// Validates configuration and session state, then, under the manage lock and a lock on all
        /// session-related entities, checks for blocking orders and deliveries. After that it
        /// notifies plugins, does the pay out, closes the session, completes the pay out and
        /// removes the session data.
        /// </summary>
        private void CloseCafeSession(IUser user) {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
                throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
            }

            if (!(user.OnlyForPlugins || Services.Users.HasPersonalSession(user))) {
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null) {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            // The check is inverted against opening: the session must be open on the default
            // register to proceed.
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
            }

            Log.DebugFormat("Trying to close cafe session.");
            using (var cafeSessionLock = Services.CafeSessions.TryManageCafeSession(cashRegister, true)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // A non-null result, even an empty one, aborts the close; the message tells the
                // user to restart so the stuck orders are reset.
                var paymentsInProcessOrders = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                if (paymentsInProcessOrders != null) {
                    throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found: {0}. To reset orders to a consistent state and be able to close the cafe session, restart application.", paymentsInProcessOrders.ToLogString());
                }

                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession == null) {
                    throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }

                // Null and empty lists both let closing continue; any listed order stops it.
                var ordersWithWrongPaymentSessionIds = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!ordersWithWrongPaymentSessionIds.IsNullOrEmpty()) {
                    throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: {0}. Orders should be returned properly then the cafe session will be able to be closed.", ordersWithWrongPaymentSessionIds);
                }

                var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var cafeSessionLockables = cafeSessionRelatedEntities.GetLockables().ToArray();
                // lockToken stays null when there is nothing to lock, and CheckLock runs only when
                // lockables exist, so the null token is never checked.
                using (var lockToken = cafeSessionLockables.Length != 0 ? GetLockSilent(cafeSessionLockables) : null) {
                    if (cafeSessionLockables.Length != 0) {
                        CheckLock(lockToken);
                    }

                    // Open personal sessions block the close only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE verification setups; other setups let it continue.
                    if (Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)) {
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // An order counts when it is NEW or BILL, is not tied to a reserve, and is a
                    // table-service order, belongs to this terminal, or the group is in tab mode
                    // (in tab mode every such order counts).
                    var orders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o =>
                            o.Status.In(OrderStatus.NEW, OrderStatus.BILL)
                            && (o.IsTableServiceOrder() || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || Services.Config.Group.Current.IsTabMode)
                            && o.ReserveId == Guid.Empty)
                        .ToList();
                    if (orders.Any()) {
                        // Under CLOSE_ALL any counted order blocks the close. Otherwise open
                        // orders move forward if the user has permission: two NEW orders accept
                        // either permission, but one NEW plus one BILL order requires
                        // CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS.
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL) {
                            throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
                        }

                        if (orders.Any(o => o.Status == OrderStatus.BILL)) {
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        }
                        else {
                            EditSessionWriter.CheckPermission(user, PermissionsCheckMode.OR, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                        }
                    }

                    // The delivery query runs through UiDispatcher. Any delivery that is paid,
                    // prepaid or due to be closed but still open blocks the close.
                    if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.PaidNotClosed, OrderDeliveryCloseInfoStatus.PrepaidNotClosed, OrderDeliveryCloseInfoStatus.ShouldBeClosed)))) {
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // Plugins are notified here; every failure after this point happens after
                    // OnCafeSessionClosing was sent.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);

                    Log.Debug("Calculating session cash");
                    // Session cash is read once and reused for the pay out and the close
                    // parameters, so both use the same figure.
                    var sessionCash = cafeSession.GetCash();
                    var xReportMarkup = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    var printedPayOut = 0m;
                    var auth = Services.DataFactory.CreateAuthData(user);
                    var payOutFlag = false;

                    // printedPayOut starts at the whole session cash and is passed by ref, so
                    // DoPayOutOnClose can change it. With the module present it stays 0, and the
                    // whole cash is reported as remaining (cash 500: without the module payout
                    // 500, remainder 0 unless adjusted; with it payout 0, remainder 500).
                    if (!Services.License.IsModulePresent(21052601)) {
                        // NOTE: Execute pay out
                        Log.Debug("Executing pay out.");
                        printedPayOut = sessionCash; // NOTE: default pay out amount is entire session cash
                        var payOutResult = cafeSession.DoPayOutOnClose(auth, user, ref printedPayOut, cashRegister.GetZeroCashOnClose(), ref payOutFlag, PluginCallerDeterminator.Instance);
                        if (!payOutResult.Success) {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    // The remainder argument is derived as sessionCash minus printedPayOut, so it
                    // reflects any change the pay out made.
                    var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(printedPayOut, sessionCash - printedPayOut, sessionCash, auth, user, false);

                    Log.Debug("Closing cafe session.");
                    // If closing fails, the pay out from the step above has already run and the
                    // exception carries the service's result text.
                    if (!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, xReportMarkup, out var result, PluginCallerDeterminator.Instance, false)) {
                        Log.ErrorFormat("Failed to close session: {0}", result);
                        throw new CafeSessionException("Failed to close cafe session: {0}", result);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // The pay out is completed only after a successful close, which is why it is
                    // split from DoPayOutOnClose.
                    cafeSession.CompletePayOutOnClose(auth, user, printedPayOut);

                    Log.Debug("Removing session data.");
                    // Passes the objects held by the entity lock, or the empty token when nothing
                    // was locked, so removal works on the same entities collected above.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities, lockToken?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
            }
        }

        private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister) {
            // SingleOrDefault returns null when the register has no session and throws when it has
            // more than one.
            return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault(); // NOTE: Use SingleOrDefault and not single to detect and inform about corrupted database entities
        }

        private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession) {
            // Only sessions of local cash registers are accepted; remote ones raise a constraint
            // violation naming the session and register.
            if (!cafeSession.CashRegister.IsLocal()) throw new ConstraintViolationException(string.Format("Cafe session #{0} (CashRegister {1} #{2}) is not local.", cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number));
            return cafeSession.GetCash();
        }

        /// <summary>
        /// Requires the licensed module, the cash register operation permission and a non-null use
        /// lock, in that order. A null agent result becomes ExternalOperationFailedException;
        /// otherwise the result is converted to the API form.
        /// </summary>
        private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister) {
            if (!Services.License.IsModulePresent(21052601)) throw new InvalidOperationException("Openninng cash register session is not supported.");
            CheckCashregisterOperationPermission(user);
            using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var openSessionTask = new CashServer.Services.Data.AgentTasks.OpenSessionTask(cashRegister.Id, user);
                var openSesstionResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, openSessionTask, user);

                if (openSesstionResult == null) {
                    throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");
                }

                return openSesstionResult.ConvertToApi();
            }
        }

        /// <summary>
        /// Builds the X-report markup with the same true flag the close path uses, then runs a
        /// ZReportTask with a zero amount. A null result throws and any other result is converted.
        /// </summary>
        private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape) {
            if (!Services.License.IsModulePresent(21052601)) throw new InvalidOperationException("Printing Z report is not supported.");
            CheckCashregisterOperationPermission(user);
            using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var xReportMarkup = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                var zTask = new CashServer.Services.Data.AgentTasks.ZReportTask(cashRegister.Id, printCashRegisterTape, user);
                var result = Services.CashRegister.DoZReport(cashRegister, zTask, xReportMarkup, user, 0m, PluginCallerDeterminator.Instance);

                if (result == null) {
                    throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");
                }

                return result.ConvertToApi();
            }
        }

        /// <summary>
        /// ignoreSuspending is passed through unchanged to the drawer call, inside the same use
        /// lock as the other register operations.
        /// </summary>
        private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending) {
            CheckCashregisterOperationPermission(user);
            using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                Services.CashRegister.OpenDrawer(cashRegister, ignoreSuspending: ignoreSuspending);
            }
        }

        private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister) {
            // Unlike the other register helpers, this query takes no cafe session lock; it only
            // checks the permission.
            CheckCashregisterOperationPermission(user);
            return Services.CashRegister.IsDrawerOpened(cashRegister);
        }

        /// <summary>
        /// Получить содержимое из локального прибора печати кассового чека
        /// В случае если прибор не поддерживает эту возможность, вернет ошибку
        /// </summary>
        private static PostResult GetCashRegisterData(IUser user, ICashRegister cashRegister) {
            // A successful agent result is converted to PostResult; a failed one is turned into an
            // exception by GetExternalOperationFailedException with the register id, so this
            // method never returns a failed result.
            CheckCashregisterOperationPermission(user);
            using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if (cafeSessionLock == null) {
                    throw new CafeSessionException("Cannot get cash register data because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var agentResult = Services.CashRegister.GetCashRegisterData(cashRegister, user);
                if (agentResult.Success) {
                    return agentResult.ConvertToApi();
                }
                throw GetExternalOperationFailedException(agentResult, $"Cannot get data for cash register with id {cashRegister.Id}");
            }
        }

        #endregion
    }
}
