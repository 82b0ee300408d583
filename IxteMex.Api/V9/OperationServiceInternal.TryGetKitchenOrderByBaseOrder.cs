extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Data.Security;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Device;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Model;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.ServiceModel;
using log4net;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using CashRegisterStatus = IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterStatus;
using QueryInfoResult = IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult;
using CashRegisterStatusField = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetCardLoyaltyDiscounts // a repeat: OperationServiceInternal.GetCardLoyaltyDiscounts is built in OperationServiceInternal.GetCardLoyaltyDiscounts.cs
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            // PreventDisposing keeps the service from being disposed while the call runs.
            using (PreventDisposing())
            {
                return GetCardLoyaltyDiscounts(orderId);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrders // a repeat: OperationServiceInternal.GetKitchenOrders is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            using (PreventDisposing())
            {
                return GetKitchenOrders(includeExternalData);
            }
        }
#endif

        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByBaseOrder(IOrder baseOrder)
        {
            // The order is converted before PreventDisposing is entered, so a conversion failure
            // happens outside that scope.
            var orderSource = GetOrderSource(baseOrder);
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddEgaisMarkEventForCocktailsVolume // a repeat: OperationServiceInternal.AddEgaisMarkEventForCocktailsVolume is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(
            (string AlcCode, string Barcode, DateTime UnsealTimeUtc) egaisUnsealProductData,
            int? volume,
            IxteMexApiV9::IxteMex.Api.Data.Security.IUser user,
            IRestaurantSection section)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Only the default extension point may record marking events. Notification handlers
            // get an InvalidOperationException.
            if (extensionPoint != ExtensionPoint.Default)
                throw new InvalidOperationException($"Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");

            var userSource = GetUserSource(user);
            // A null section is passed through as null. Only a non-null section is converted to
            // its source.
            var restaurantSectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                AddEgaisMarkEventForCocktailsVolume(
                    egaisUnsealProductData,
                    volume,
                    userSource,
                    restaurantSectionSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAlcoholMarkingPluginNomenclature // a repeat: OperationServiceInternal.GetAlcoholMarkingPluginNomenclature is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            if (extensionPoint != ExtensionPoint.Default)
                throw new InvalidOperationException($"Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                return GetAlcoholMarkingPluginNomenclature();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddEventToProcessProductDatasIntoClosed // a repeat: OperationServiceInternal.AddEventToProcessProductDatasIntoClosed is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid MarkingOperationId, int? ProductIndex, string FsRarId, string ExciseAlcoholMark, decimal ExceedSum)> productDatas, string fsRarId, DateTime date, IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            if (productDatas == null)
                throw new ArgumentNullException(nameof(productDatas));

            if (fsRarId == null)
                throw new ArgumentNullException(nameof(fsRarId));

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (cashRegisterNumber == null)
                throw new ArgumentNullException(nameof(cashRegisterNumber));

            if (shift == null)
                throw new ArgumentNullException(nameof(shift));

            if (chequeNumber == null)
                throw new ArgumentNullException(nameof(chequeNumber));

            // The argument checks run first, so a null argument is reported even when the
            // extension point is wrong.
            if (extensionPoint != ExtensionPoint.Default)
                throw new InvalidOperationException($"Method “{nameof(AddEventToProcessProductDatasIntoClosed)}” cannot be called using operation service of notification event handler, use default operation service.");

            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
            }
        }
#endif

        #region CashHandling related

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
        /// <summary>
        /// Opens a cafe session on the default cash register. The steps run in a fixed order:
        /// register session, then X report, then notifications, and the session itself is recorded
        /// last. So a failure at any step leaves no cafe session recorded.
        /// </summary>
        private static void OpenCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
                throw new ConstraintViolationException(
                    "Cafe session opening is not supported for multi cash register configuration.");

            // Users marked OnlyForPlugins skip the personal-session requirement. Every other user
            // must have one open.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException(
                    "Cafe session opening needs open personal session for {0}.", user.Name);

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
                throw new ConstraintViolationException("Default cash register is not configured.");

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                throw new ConstraintViolationException(
                    "Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);

            // The X-report permission is checked only when the settings require confirmation. It
            // is checked before any device work starts.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
            {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");

            // Passing false asks for the cash register for opening. A null result means other cash
            // operations are blocking the register.
            using (var cashRegisterUsing = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
            {
                if (cashRegisterUsing == null)
                    throw new CafeSessionException(
                        "Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);

                // When the license module checked here is present, the register session is opened
                // separately through OpenCashRegisterSession, so this step is skipped.
                if (!Services.License.IsModulePresent(21052601))
                {
                    var postResult = Services.LocalDevices.OpenSession(cashRegister, user);
                    if (!postResult.Success)
                    {
                        Log.ErrorFormat("Failed to open session: {0}", postResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", postResult.Message);
                    }
                }

                // The X report is built with false and printed before the session is recorded. A
                // print failure therefore throws without any session being created.
                var xReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();

                var printXreportResult = Services.LocalDevices.PrintXReport(cashRegister, xReport, user);
                if (!printXreportResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report: {0}", printXreportResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", printXreportResult.Message);
                }

                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);
                // The user is passed twice, once in each of the two user positions. The empty
                // token means no locked objects are handed over.
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CloseCafeSession // a repeat: OperationServiceInternal.CloseCafeSession is built in OperationServiceInternal.PrintersAndCafeSessions.cs
        /// <summary>
        /// Closes the cafe session on the default cash register: checks permission and
        /// configuration, takes the cash register lock, refuses to close while orders, personal
        /// sessions or deliveries still need attention, then pays out, closes and removes the
        /// session data. Every refusal is an exception, and nothing is changed before the first
        /// refusal.
        /// </summary>
        private void CloseCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
                throw new ConstraintViolationException(
                    "Cafe session closing is not supported for multi cash register configuration.");

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException(
                    "Cafe session closing needs open personal session for {0}.", user.Name);

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
                throw new ConstraintViolationException("Default cash register is not configured.");

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                throw new ConstraintViolationException(
                    "Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

            Log.DebugFormat("Trying to close cafe session.");

            // Passing true asks for the cash register for closing. A null token means other cash
            // operations hold the register, so closing stops here rather than waiting.
            using (var cashRegisterLockToken = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (cashRegisterLockToken == null)
                    throw new CafeSessionException(
                        "Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);

                // Orders still mid-payment would leave the session inconsistent. Only a restart
                // resets them, which is what the message tells the user.
                if (Services.CafeSessions.HasAnyOrdersProcessingStatusBeforeSessionClose())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found. To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                // The register lock is already held at this point, so a missing session is treated
                // as an internal inconsistency rather than a user error.
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession == null)
                    throw new InvalidOperationException(
                        "Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");

                var listOfOrders = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);

                if (!string.IsNullOrEmpty(listOfOrders))
                {
                    throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " + listOfOrders + ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // The related entities are collected once and reused at the end, so the data
                // removed is the same set that was locked here.
                var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
                // Stays null when there is nothing to lock. Later code uses the empty
                // locked-objects token in that case, and the finally block skips disposal.
                ILockHolder lockToken = null;
                try
                {
                    // Locks are only requested for a non-empty set. CheckLock throws if any entity
                    // is held elsewhere, and the finally block still releases whatever was
                    // acquired.
                    if (lockables.Length != 0)
                    {
                        lockToken = GetLockSilent(lockables);
                        CheckLock(lockToken);
                    }

                    // Open personal sessions block closing only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE settings. Under any other setting they are left open.
                    if (Services.Users.GetAllPersonalSessions().Any()
                        && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                        throw new CafeSessionException(
                            "Cannot close cafe session because there are open personal sessions which requiring to be closed.");

                    List<ICommonOrderEntity> currentCashOperatorOpenOrders;
                    {
                        var allOpenOrders = GetOrders(false, true).Cast<ICommonOrderEntity>();
                        Func<ICommonOrderEntity, bool> isOwnerOrder;
                        // In tab mode every unreserved New or Bill order counts, whichever
                        // terminal owns it. Otherwise only orders owned by this terminal, or
                        // table-service orders, count. Reserved orders, with a non-empty
                        // ReserveId, never count in either mode.
                        if (Services.Config.Group.Current.IsTabMode)
                        {
                            isOwnerOrder = o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                                       o.ReserveId == Guid.Empty;
                        }
                        else
                        {
                            isOwnerOrder = o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                                       (o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id ||
                                        o.IsTableServiceOrder()) &&
                                       o.ReserveId == Guid.Empty;
                        }

                        currentCashOperatorOpenOrders = allOpenOrders
                            .Where(isOwnerOrder)
                            .ToList();
                    }
                    // Leftover orders either block closing, under CLOSE_ALL, or are carried over.
                    // Carrying them over needs a permission, and that permission depends on
                    // whether any order is already billed.
                    if (currentCashOperatorOpenOrders.Any())
                    {

                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup ==
                        CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                            throw new CafeSessionException(
                                "Cannot close cafe session because there are open orders in New or Bill status.");

                        // If even one order is in Bill status, only the stronger permission is
                        // accepted. With only New orders, either of the two permissions is enough.
                        if (currentCashOperatorOpenOrders.Any(o => o.Status == OrderStatus.BILL))
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        else
                            EditSessionWriter.CheckPermission(user, PermissionsCheckMode.Any,
                                "transfer unclosed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                    }

                    // проверка доставок после чека предоплаты не нужна так как чек предоплаты пробивается за нал, а
                    // нал на сессии считается заранее. На сессии будет конфликт
                    if (Brarovo.Framework.Common.UiDispatcher.Execute(() =>
                            ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(
                            d => d.Status.In(
                                OrderDeliveryCloseInfoStatus.Paid,
                                OrderDeliveryCloseInfoStatus.Prepaid,
                                OrderDeliveryCloseInfoStatus.OutdatedPrepayment))))
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");

                    // A failure while clearing custom data is only logged, so it never stops the
                    // session from closing.
                    try
                    {
                        Services.CustomData.NotifyAndClear();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Could not clear custom data on cafe session closing.", ex);
                    }
                    // Listeners are notified before any cash figures are computed or the X report
                    // is built, so any effect they have on the session is reflected in both.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);

                    Log.Debug("Calculating session cash");
                    // Total cash in the session. It is split below into the amount paid out and
                    // the amount left in the register.
                    var totalSolvency = cafeSession.GetCash();

                    // Passing true here, as in DoZReport, builds the X report for the close.
                    // Opening passes false.
                    var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    // Stays zero when the license module checked below is present. The close
                    // parameters then record no pay-out and the whole total as remaining.
                    decimal payOut = 0.0m;
                    var authData = Services.DataFactory.CreateAuthData(user);
                    if (!Services.License.IsModulePresent(21052601))
                    {
                        Log.Debug("Executing pay out.");
                        payOut = totalSolvency;
                        // payOut goes in as the full total and can come back smaller. The
                        // remainder, totalSolvency - payOut, is what stays in the drawer. For
                        // example, 500 in cash with 120 to be kept gives payOut 380 and remaining
                        // 120.
                        AgentPostResult payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref payOut,
                            cashRegister.GetZeroCashOnClose(), out _, PluginCallerDeterminator.Instance);
                        if (!payOutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}",
                                payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(payOut, totalSolvency - payOut,
                        totalSolvency, authData, user, false);

                    Log.Debug("Closing cafe session.");
                    string errorMessage;
                    // The session is closed only after the pay-out succeeded.
                    // CompletePayOutOnClose runs after a successful close, so a failed close never
                    // fires the pay-out event or prints its cheque.
                    var isSuccess = Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, xReport,
                        out errorMessage, PluginCallerDeterminator.Instance);
                    if (!isSuccess)
                    {
                        Log.ErrorFormat("Failed to close session: {0}", errorMessage);
                        throw new CafeSessionException(
                            "Failed to close cafe session: {0}", errorMessage);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    cafeSession.CompletePayOutOnClose(authData, user, payOut);

                    Log.Debug("Removing session data.");
                    // When nothing was locked, the empty token is passed, so removal works the
                    // same with or without entities.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities, lockToken?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
                finally
                {
                    lockToken?.Dispose();
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCafeSessionByCashRegister // a repeat: OperationServiceInternal.GetCafeSessionByCashRegister is built in OperationServiceInternal.ExternalNotificationNamesAndCafeSessions.cs
        /// <summary>
        /// SingleOrDefault returns null when the register has no session and throws if it has more
        /// than one.
        /// </summary>
        private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            return
                Services.FrontEntities.GetAll<ICafeSession>(
                    s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalCafeSessionCashSum // a repeat: OperationServiceInternal.GetHostTerminalCafeSessionCashSum is built in OperationServiceInternal.PrintersAndCafeSessions.cs
        /// <summary>
        /// Only a session on a local cash register is accepted. For any other register it throws
        /// instead of reading cash.
        /// </summary>
        private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (!cafeSession.CashRegister.IsLocal())
                throw new ConstraintViolationException(
                    $"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");

            return cafeSession.GetCash();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        // Implementation based of agent server tasks executing
        private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
        {
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Openninng cash register session is not supported.");

            CheckCashregisterOperationPermission(user);

            using (var sessionUsing = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (sessionUsing == null)
                    throw new CafeSessionException(
                        "Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);

                var task = new OpenSessionTask(cashRegister.Id, user);
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user, true);
                // A null result from the agent is turned into an exception, so callers always get
                // a converted result or an exception.
                if (result == null)
                    throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");

                return result.ConvertToApi();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Printing Z report is not supported.");

            CheckCashregisterOperationPermission(user);

            using (var sessionUsing = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (sessionUsing == null)
                    throw new CafeSessionException(
                        "Cannot print Z report because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);

                // The X report with true is built inside the register use and handed to the Z
                // report. The 0.0m amount and the false flag are passed as fixed values.
                var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                var task = new ZReportTask(cashRegister.Id, printCashRegisterTape, user);
                var result = Services.CashRegister.DoZReport(cashRegister, task, xReport, user, 0.0m, false);
                if (result == null)
                    throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");

                return result.ConvertToApi();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        /// <summary>
        /// The drawer is opened only while the register use is held. A null use means other cash
        /// operations are blocking the register.
        /// </summary>
        private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);

            using (var sessionUsing = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (sessionUsing == null)
                    throw new CafeSessionException(
                        "Cannot open drawer because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);

                Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        /// <summary>
        /// Reads the drawer state without taking the register, unlike the other cash register
        /// operations here.
        /// </summary>
        private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            return Services.CashRegister.IsDrawerOpened(cashRegister, null);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        // Implementation based of agent server tasks executing
        private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields)
        {
            CheckCashregisterOperationPermission(user);

            // An empty field list returns an empty status at once, without taking the register or
            // calling the device. The permission is still checked first.
            if (statusFields.IsEmpty())
            {
                return new CashRegisterStatus();
            }

            using (var sessionUsing = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (sessionUsing == null)
                    throw new CafeSessionException(
                        "Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);

                var result = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());
                // A successful result of an unexpected type falls through to the same exception as
                // a failed result.
                if (result.Success)
                {
                    if (result is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus cashRegisterStatus)
                    {
                        return cashRegisterStatus.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            using (var sessionUsing = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (sessionUsing == null)
                    throw new CafeSessionException(
                        "Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);

                var result = Services.CashRegister.GetQueryInfo(cashRegister);
                // As with the status query, only a successful result of the expected type is
                // converted. Anything else throws.
                if (result.Success)
                {
                    if (result is Brarovo.Data.QueryInfoResult queryInfoResult)
                    {
                        return queryInfoResult.ConvertToApi();
                    }
                }

                throw GetExternalOperationFailedException(result, $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
            }
        }
#endif

        #endregion
    }
}
