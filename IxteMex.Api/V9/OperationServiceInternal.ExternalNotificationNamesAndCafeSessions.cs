extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using IxteMex.Model;
using Permission = Brarovo.Data.Permission;
using IUser = IxteMexApiV9::IxteMex.Api.Data.Security.IUser;
using ITable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;
using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using CashRegisterStatusField = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	/// <summary>
	/// Внутренний необработанный сервис операций API.
	/// </summary>
	internal sealed partial class OperationServiceInternal: Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        IReadOnlyList<string> IOperationServiceInternal.GetAllExternalNotificationsNames()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAllExternalNotificationsNames operation", plugin.Name);
                return GetAllExternalNotificationsNames();
            }
        }

        private static IReadOnlyList<string> GetAllExternalNotificationsNames() =>
            IxteMex.Api.Common.ServiceProviderFactory.ExternalNotifications.GetAllNotificationsNames();


#if REPEAT_OF_OperationServiceInternal_AddEgaisMarkEventForCocktailsVolume // another version: IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume (the contract's form, the alc codes with their fortress) is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
		void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume((string ean ,string cookTechMapTheoreticalProductId, DateTime dateProcessed) egaisUnsealProductData, int? volume, IUser user, IRestaurantSection section)
		{
            if (user == null)
                throw new ArgumentNullException("user");

            // Only the default operation service may call this. Any non-zero extension point means
            // a notification handler's service, and the call is rejected with that value appended
            // to the message.
            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.{extensionPoint}");
            // The user and section are resolved to their sources before PreventDisposing, so a
            // lookup failure throws before the call is logged. A null section stays null.
            var userSource = GetUserSource(user);
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation",
                    plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, volume, userSource, sectionSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAlcoholMarkingPluginNomenclature // a repeat: OperationServiceInternal.GetAlcoholMarkingPluginNomenclature is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
		IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
		{
            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.{extensionPoint}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation",
                    plugin.Name);
                return GetAlcoholMarkingPluginNomenclature();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddEventToProcessProductDatasIntoClosed // a repeat: OperationServiceInternal.AddEventToProcessProductDatasIntoClosed is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productGlobalId, int? productAmount, string productMark, string productGTIN, decimal productPrice)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            if (productDatas == null)
                throw new ArgumentNullException("productDatas");

            if (fsRarId == null)
                throw new ArgumentNullException("fsRarId");

            if (user == null)
                throw new ArgumentNullException("user");

            if (cashRegisterNumber == null)
                throw new ArgumentNullException("cashRegisterNumber");

            if (shift == null)
                throw new ArgumentNullException("shift");

            if (chequeNumber == null)
                throw new ArgumentNullException("chequeNumber");


            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.{extensionPoint}");
            // All six arguments are checked before the extension point check. A null argument is
            // reported even when it comes from a notification handler's service.
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation",
                    plugin.Name);
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTables // a repeat: OperationServiceInternal.GetTables is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
            using (PreventDisposing())
            {
                var projector = new Projector();

                // A single projector is shared across all tables in this call, and the list is
                // materialised inside PreventDisposing.
                return GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        private static bool IsAllCafeSessionsClosed()
        {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        private static bool IsMultiCashRegisterConfiguration()
        {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        private static void OpenCafeSession(Brarovo.CashServer.Services.Data.IUser user)
        {
            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);
            // The check reads the fiscal group override flag, not
            // IsMultiCashRegisterConfiguration, which reads NeedSplitOrderBetweenCashRegisters.
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
                throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
            // Users flagged OnlyForPlugins skip the personal session requirement. Everyone else
            // must have an open personal session.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);

            var cashRegister = Services.LocalDevices.DefaultCashRegister ??
                  throw new ConstraintViolationException("Default cash register is not configured.");
            
            if(Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            
            
            // The X report permission is checked only when the cafe setup demands confirmation,
            // and it is checked before any lock is taken.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            
            Log.Debug("Trying to open cafe session.");
            // The false argument marks an opening. CloseCafeSession passes true. A null lock means
            // other cash operations hold the register.
            using (var cashRegisterLock = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                // The fiscal session is opened here only when the license module is absent. When
                // it is present, OpenCashRegisterSession is the entry point instead and refuses to
                // run otherwise.
                if (!Services.License.IsModulePresent(21052601))
                {
                    var openSessionResult = Services.LocalDevices.OpenSession(cashRegister, user, null);
                    if (!openSessionResult.Success)
                    {
                        Log.ErrorFormat("Failed to open session: {0}", openSessionResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", openSessionResult.Message);
                    }

                }
                // false selects the X report form used for opening. The Z path and closing pass
                // true.
                var xReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var printXReportResult = Services.LocalDevices.PrintXReport(cashRegister, xReport, user, null);
                if (!printXReportResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report: {0}", printXReportResult.Message);
                    throw new CafeSessionException(
                        "Failed to print X-Report: {0}", printXReportResult.Message);
                }
                // The X report printed event and the plugin notification both fire before the
                // session is recorded as open. An exception from either leaves the session closed.
                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);
                // The same user is passed as both the opening and the acting user. No objects are
                // locked, so the empty token is used.
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        private void CloseCafeSession(Brarovo.CashServer.Services.Data.IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
                throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);

            var cashRegister =  Services.LocalDevices.DefaultCashRegister ??
                  throw new ConstraintViolationException("Default cash register is not configured.");

            if(!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

            Log.DebugFormat("Trying to close cafe session.");
            using (var cashRegisterLock = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

                // A non-null list means orders are still mid-payment, so closing is refused. An
                // empty list is not null and would still stop the close.
                var ordersInProccesingStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                if (ordersInProccesingStatus != null)
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found: " +
                        ordersInProccesingStatus.ToLogString() +
                        ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
                
                // The cash register lock is already held, so a missing session here breaks an
                // internal invariant rather than a user precondition. That is why it throws
                // InvalidOperationException and not CafeSessionException.
                var cafeSession = Services.CafeSessions[cashRegister] ??
                                  throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");

                var ordersWithWrongPaymentStatus = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!ordersWithWrongPaymentStatus.IsNullOrEmpty())
                    throw new CafeSessionException(
                        $"Cannot close cafe session. Closed orders with wrong payment status are found: {ordersWithWrongPaymentStatus}. Orders should be returned properly then the cafe session will be able to be closed.");
       
                var relatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var res = relatedEntities.GetLockables().ToArray();

                // The lock is taken only when there is something to lock; with no lockables the
                // token is null, CheckLock is skipped and removal below gets
                // LockedObjectsTokenExtensions.Empty instead.
                using (var lockToken = res.Length == 0 ? null : GetLockSilent(res))
                {
                    if (res.Length != 0)
                        CheckLock(lockToken);

                    if (Services.Users.GetAllPersonalSessions().Any() &&
                        Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");

                    // Only NEW and BILL orders without a reserve are counted. They must be table
                    // service orders, orders owned by this terminal, or any order when the group
                    // is in tab mode.
                    var allUnclosedBillOrders = GetOrders(false, true)
                        .Cast<ICommonOrderEntity>()
                        .Where(o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                                    (o.IsTableServiceOrder() ||
                                     o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id ||
                                     Services.Config.Group.Current.IsTabMode) &&
                             o.ReserveId == Guid.Empty)
                        .ToList();
                    if (allUnclosedBillOrders.Any())
                    {
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                            throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");

                            // Billed orders need the stricter permission. Unbilled-only sets
                            // accept either of the two permissions.
                            if (allUnclosedBillOrders.Any(o => o.Status == OrderStatus.BILL))
                                EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders",
                                    Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                            else
                                EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "transfer unclosed orders",
                                    Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                    }

                    // The delivery model is queried on the UI dispatcher thread. Outdated, prepaid
                    // or paid deliveries block the close.
                    if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d =>
                            d.Status.In(IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Outdated, IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Prepaid, IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus.Paid))))
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");

                    // Plugins are notified before any money is moved. An exception thrown from
                    // here stops the close before the pay out.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);
                    Log.Debug("Calculating session cash");
                    var cash = cafeSession.GetCash();
                    // The X report markup is built before the pay out and the close, so it
                    // reflects the session while it is still open. It is passed to
                    // CloseActiveCafeSession below.
                    var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                    // paidOut stays 0 when the license module is present, so the session close
                    // parameters below record the full cash as remaining (cash - 0). Without the
                    // module it starts at the session cash and DoPayOutOnClose may lower it by
                    // ref. For example, with cash 500 and 300 paid out, 200 remains.
                    var paidOut = 0.0m;
                    var authData = Services.DataFactory.CreateAuthData(user);
                    if (!Services.License.IsModulePresent(21052601))
                    {
                        Log.Debug("Executing pay out.");
                        paidOut = cash;
                        var payOutFlag = false;
                        var payoutResult = cafeSession.DoPayOutOnClose(
                            authData,
                            user,
                            ref paidOut,
                            cashRegister.GetZeroCashOnClose(), out payOutFlag,
                            IxteMex.Api.Common.PluginCallerDeterminator.Instance, null);

                        if (!payoutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", payoutResult.Message);
                            throw new CafeSessionException(
                                "Failed execute pay out: {0}", payoutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    // The order is paid, remaining, then total. The remainder is derived here, so
                    // paidOut must already hold the value DoPayOutOnClose returned.
                    var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(
                        paidOut,
                        cash - paidOut, cash, 
                        authData,
                        user, false);

                    Log.Debug("Closing cafe session.");
                    if (!Services.CafeSessions.CloseActiveCafeSession(
                            sessionCloseParameters,
                            cashRegister,
                            xReport, out var message, 
                            IxteMex.Api.Common.PluginCallerDeterminator.Instance,
                            false))
                    {
                        Log.ErrorFormat("Failed to close session: {0}", message);
                        throw new CafeSessionException("Failed to close cafe session: {0}", message);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // This runs only after CloseActiveCafeSession has succeeded. If the close
                    // fails, the exception above means the pay out is never completed.
                    cafeSession.CompletePayOutOnClose(
                        authData,
                        user,
                        paidOut);

                    Log.Debug("Removing session data.");
                    // Related data is removed last, while both the cash register lock and the
                    // entity lock are still held. The objects that were collected and locked
                    // earlier are the ones passed here.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, relatedEntities,
                        lockToken?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
            }
        }

        private static Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            // SingleOrDefault throws if more than one session shares the cash register id, and
            // returns null when there are none.
            return Services.FrontEntities.GetAll((Func<Brarovo.CashServer.Services.Data.ICafeSession, bool>) (s => s.CashRegister.Id == cashRegister.Id))
                .SingleOrDefault();
        }

        private static decimal GetHostTerminalCafeSessionCashSum(Brarovo.CashServer.Services.Data.ICafeSession cafeSession)
        {
            // Cash is summed only for sessions on a local cash register. A remote one is rejected
            // with its number and name.
            if (!cafeSession.CashRegister.IsLocal())
                throw new ConstraintViolationException(
                    $"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");

            return cafeSession.GetCash();
        }

        private static PostResult OpenCashRegisterSession(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
        {
            // This is the inverse of the gate in OpenCafeSession. It is allowed only when the
            // license module is present.
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Openninng cash register session is not supported.");

            CheckCashregisterOperationPermission(user);

            // TryUseCafeSession, unlike TryManageCafeSession, is the shared use path taken by the
            // drawer, status, data and report operations.
            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var task = new OpenSessionTask(cashRegister.Id, user);
                var taskResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user);
                // A null task result is turned into an exception, so callers never receive a null
                // PostResult.
                if (taskResult == null)
                    throw new ExternalOperationFailedException(string.Format("Cannot open session for cash register with {0}.", cashRegister.Id));

                return taskResult.ConvertToApi();
            }
        }

        private static PostResult DoZReport(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister,
            bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Printing Z report is not supported.");

            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                // true selects the closing form of the report, which is used here as the Z report
                // markup. The pay out amount passed below is always zero.
                var zReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                var task = new Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask(cashRegister.Id, printCashRegisterTape, user);
                var taskResult = Services.CashRegister.DoZReport(cashRegister, task, zReport, user, 0.0m,
                    IxteMex.Api.Common.PluginCallerDeterminator.Instance, false);
                if (taskResult == null)
                    throw new ExternalOperationFailedException(string.Format("Cannot print Z report for cash register with id {0}.", cashRegister.Id));

                return taskResult.ConvertToApi();
            }
        }

        private static void CashRegisterOpenDrawer(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);
            
            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
            }
        }
        
        private static bool CashRegisterDrawerIsOpened(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            // The drawer state is read without taking the cash register lock, unlike opening the
            // drawer.
            return Services.CashRegister.IsDrawerOpened(cashRegister, null);
        }

        private static PostResult GetCashRegisterData(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get cash register data because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var result = Services.CashRegister.GetCashRegisterData(cashRegister, user);
                if (result.Success) return result.ConvertToApi();

                throw GetExternalOperationFailedException(result,
                    $"Cannot get data for cash register with id {cashRegister.Id}");
            }
        }

        private static CashRegisterStatus GetCashRegisterStatus(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister,
            IReadOnlyList<CashRegisterStatusField> statusFields)
        {
            CheckCashregisterOperationPermission(user);

            // An empty field list returns an empty status after the permission check, without
            // locking the register or querying the device.
            if (statusFields.IsEmpty())
                return new CashRegisterStatus();

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var taskResult =
                    Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());

                // The result must both succeed and be the device CashRegisterStatus type.
                // Otherwise, including a successful result of another type, it is reported as a
                // failure.
                if (taskResult.Success && taskResult is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus status)
                    return status.ConvertToApi();

                throw GetExternalOperationFailedException(taskResult,
                    $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
            }
        }
    }
}
