extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Authentication;
using Brarovo.CashServer.Services.Data.Facade;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Security;
using Brarovo.Data;
using Brarovo.Data.Processing;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.BulkCopy;
using Brarovo.Framework.Data;
using Brarovo.Framework.IO;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Controllers;
using IxteMex.Model;
using CashRegisterStatusField = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField;
using CommandExecute = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CommandExecute;
using ChequeSale = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequeSale;
using ICommonOrderEntity = Brarovo.CashServer.Services.Data.Orders.ICommonOrderEntity;
using PluginCallerDeterminator = IxteMex.Api.Common.PluginCallerDeterminator;
using OpenSessionTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask;
using PostResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult;
using CashRegisterStatus = IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus;
using QueryInfoResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult;
using DirectIoResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult;
using CheckFfd12MarkingResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        #region CloseCafeSession
#if REPEAT_OF_OperationServiceInternal_CloseCafeSession // a repeat: OperationServiceInternal.CloseCafeSession is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
        /// <summary>
        /// Closes the cafe session on the default cash register. The checks run in this order:
        /// permission, configuration, personal session, open session, cash register lock, payment
        /// state, entity locks, personal sessions, open orders and deliveries. Only after all of
        /// them pass does it pay out, close the session and remove the session data. Any failed
        /// check throws before anything changes.
        /// </summary>
        void CloseCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

            // Closing is rejected outright in a multi cash register configuration.
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
                throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");

            // Users marked OnlyForPlugins skip the personal session requirement.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);

            var cashRegister = Services.LocalDevices.DefaultCashRegister;

            if (cashRegister == null)
                throw new ConstraintViolationException("Default cash register is not configured.");

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

            Log.DebugFormat("Trying to close cafe session.");
            // The lock is taken in manage mode and held for the whole close. Null means other cash
            // operations hold the cash register.
            using (var cashRegisterLock = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (cashRegisterLock == null)
                {
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // Orders whose payment is still in process must be cleared before closing. The
                // message points to a restart as the way to reset them.
                if (Services.CafeSessions.HasAnyOrdersProcessingStatusBeforeSessionClose())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found. To reset orders to a consistent state and be able to close the " +
                        "cafe session, restart application.");
                }
                
                var cafeSession = Services.CafeSessions[cashRegister];

                // The cash register was locked as having an open session, so a missing session
                // here is treated as an inconsistent state rather than a user error.
                if (cafeSession == null)
                {
                    throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }
                
                var wrongPaymentStatusOrders = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!wrongPaymentStatusOrders.IsNullOrEmpty())
                {
                    throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " +
                                                    wrongPaymentStatusOrders + ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // Locking
                var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                // The related entities are collected once and reused for the data removal at the
                // end, so both steps work on the same set.
                var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();
                ILockHolder lockHolder = null;
                try
                {
                    // No lock is taken when there is nothing to lock. lockHolder then stays null,
                    // and later code must allow for that.
                    if (lockables.Length > 0)
                    {
                        lockHolder = GetLockSilent(lockables);
                        CheckLock(lockHolder);
                    }
                    // Any open personal session blocks the close only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE setting.
                    if (Services.Users.GetAllPersonalSessions().Any()
                        && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }
                    // Open orders block or restrict the close only when all of these hold: the
                    // status is New or Bill, the order is a table service order, belongs to this
                    // terminal, or tab mode is on, and the order has no reserve. Orders with a
                    // reserve are ignored here.
                    var orders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o =>
                        o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                        (o.IsTableServiceOrder() ||
                        o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id|| Services.Config.Group.Current.IsTabMode) &&
                        o.ReserveId == Guid.Empty).ToList();
                    if (orders.Any())
                    {
                        // Under the CLOSE_ALL setting any qualifying open order stops the close,
                        // whatever permissions the user has.
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                            throw new CafeSessionException(
                            "Cannot close cafe session because there are open orders in New or Bill status.");

                        // One billed order is enough to require the stricter permission. When
                        // every open order is New, either of the two permissions is accepted.
                        if (orders.Any(o => o.Status == OrderStatus.BILL))
                        {
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        }
                        else
                        {
                            EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "transfer unclosed orders",
                                new[] {
                                    Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                                    Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS});
                        }

                    }

                    // Deliveries are read through the UI dispatcher. Paid, prepaid or outdated
                    // deliveries stop the close.
                    if (UiDispatcher.Execute(() => ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).
                        Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.PAID, OrderDeliveryCloseInfoStatus.PREPAID, OrderDeliveryCloseInfoStatus.OUTDATED))))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // Failing to clear custom data is logged and does not stop the close.
                    try
                    {
                        Services.CustomData.NotifyAndClear();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Could not clear custom data on cafe session closing.", e);
                    }

                    // Listeners are told about the closing only after every rejection check has
                    // passed, so a rejected close sends no closing notification.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

                    Log.Debug("Calculating session cash");

                    var sessionCash = cafeSession.GetCash();

                    // The X report is built before the pay out and the close, so it reflects the
                    // session as it stands before cash leaves it.
                    var sessionXReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    // This is zero with a scale of one decimal place (0.0). It stays zero when the
                    // licence module check below is true, so no pay out is made and the whole
                    // session cash is passed on as the remainder.
                    var payOutCash = new Decimal(0, 0, 0, false, 1);

                    var authData = Services.DataFactory.CreateAuthData(user);

                    // Without this licence module the pay out is done here. With the module,
                    // payOutCash stays 0.0 and this step is skipped.
                    if (!Services.License.IsModulePresent(21052601))
                    {
                        Log.Debug("Executing pay out.");

                        payOutCash = sessionCash;

                        // payOutCash goes in by ref and may come back changed, so the close
                        // parameters and CompletePayOutOnClose below must read it after this call,
                        // not the earlier sessionCash copy.
                        var agentPostResult = cafeSession.DoPayOutOnClose(authData, user, ref payOutCash, cashRegister.GetZeroCashOnClose(), out var sessionClosed, PluginCallerDeterminator.Instance);

                        // A failed pay out stops the close, and the session is left open.
                        if (!agentPostResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", agentPostResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", agentPostResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");

                    // The remainder is sessionCash minus payOutCash. For example, with 150.0 in
                    // the session and 100.0 paid out, 50.0 is passed on. With no pay out the
                    // remainder equals the whole session cash.
                    var parameters = Services.CafeSessions.GetSessionCloseParameters(payOutCash, sessionCash - payOutCash, sessionCash, authData, user);

                    Log.Debug("Closing cafe session.");

                    string errorMessage;

                    // On failure errorMessage carries the reason. It is logged and rethrown, and
                    // the steps after this one do not run.
                    if (!Services.CafeSessions.CloseActiveCafeSession(parameters, cashRegister, sessionXReport, out errorMessage, PluginCallerDeterminator.Instance))
                    {
                        Log.ErrorFormat("Failed to close session: {0}", errorMessage);

                        throw new CafeSessionException("Failed to close cafe session: {0}", errorMessage);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");

                    // This runs only after CloseActiveCafeSession has succeeded. If the close
                    // fails, the exception above skips it, so no pay out completion is recorded
                    // for a session that is still open.
                    cafeSession.CompletePayOutOnClose(authData, user, payOutCash);

                    Log.Debug("Removing session data.");

                    // Removal gets the tokens of the objects locked above, or an empty token set
                    // when nothing needed locking. It must run while lockHolder is still held,
                    // before the finally block releases it.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, cafeSessionRelatedEntities,
                        lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
                finally
                {
                    // Locks are released on every path, including each rejection thrown inside the
                    // try. Null means nothing was locked, because the lockables list was empty.
                    lockHolder?.Dispose();
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCafeSessionByCashRegister // a repeat: OperationServiceInternal.GetCafeSessionByCashRegister is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
        static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            // SingleOrDefault returns null when no session matches and throws when more than one
            // matches this cash register.
            return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalCafeSessionCashSum // a repeat: OperationServiceInternal.GetHostTerminalCafeSessionCashSum is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
        static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            // Only sessions on a local cash register are accepted.
            if (!cafeSession.CashRegister.IsLocal())
                throw new ConstraintViolationException($"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");

            return cafeSession.GetCash();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Requires the same licence module whose presence turns off the pay out in
        /// CloseCafeSession.
        /// </summary>
        static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
        {
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Openninng cash register session is not supported.");

            CheckCashregisterOperationPermission(user);

            // Each fiscal command below takes a use lock on the cash register first and fails if
            // other cash operations are blocking it. The lock is held until the command returns.
            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var task = new OpenSessionTask(cashRegister.Id, user);
                var result = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user, true);

                // Null means the open session task could not be sent.
                if(result == null) //не смогли отправить задание на открытие смены
                    throw new ExternalOperationFailedException($"Could not open session for cash register with {cashRegister.Id}." );

                return result.ConvertToApi();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.RidesAndCustomData.cs
        static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(21052601))
                throw new InvalidOperationException("Printing Z report is not supported.");
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                // The X report markup is taken before the Z report task and passed along with it.
                var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                var task = new ZReportTask(cashRegister.Id, printCashRegisterTape, user);
                // The last argument passes 0.0 as the amount.
                var result = Services.CashRegister.DoZReport(cashRegister, task, xReport, user, 0.0m);

                if (result == null) //не смогли отправить задание печать z отчета
                    throw new ExternalOperationFailedException($"Could not print Z report for cash register with id {cashRegister.Id}.");

                return result.ConvertToApi();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterOperations.cs
        static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);
            
            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterOperations.cs
        static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            // Unlike the other commands, this reads the drawer state without taking a cash
            // register lock.
            return Services.CashRegister.IsDrawerOpened(cashRegister, null);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterOperations.cs
        static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields)
        {
            CheckCashregisterOperationPermission(user);

            // An empty field list returns an empty status without locking the cash register or
            // querying the device.
            if (statusFields.IsEmpty())
                return new CashRegisterStatus();

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get cash register status because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var result = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());

                // The result must both succeed and be of the expected type. Anything else ends in
                // the exception below.
                if (result.Success)
                {
                    var cashRegisterStatus = result as Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;

                    if (cashRegisterStatus != null)
                        return cashRegisterStatus.ConvertToApi();
                }


                throw new ExternalOperationFailedException($"Couldnt get CashRegisterStatus for cash register with id {cashRegister.Id}.");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterOperations.cs
        static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get queryInfo because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var result = Services.CashRegister.GetQueryInfo(cashRegister);

                if (result.Success)
                {
                    var queryInfoResult = result as Brarovo.Data.QueryInfoResult;

                    if (queryInfoResult != null)
                        return queryInfoResult.ConvertToApi();
                }

                throw new ExternalOperationFailedException($"Couldnt get queryInfoResult for cash register with id {cashRegister.Id}.");
            }
        }
#endif

        static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, CommandExecute command)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get directIO result because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());

                var result = Services.CashRegister.DirectIo(cashRegister, task, user, null);

                if (result.Success)
                {
                    var directIoResult = result as Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;

                    if (directIoResult != null)
                        return directIoResult.ConvertToApi();
                }

                throw new ExternalOperationFailedException($"Couldnt get directIO for cash register with id {cashRegister.Id}.");
            }
        }
        
#if REPEAT_OF_OperationServiceInternal_CashRegisterStart // a repeat: OperationServiceInternal.CashRegisterStart is built in OperationServiceInternal.CashRegisterOperations.cs
        static void CashRegisterStart(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot start because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                string message;
                // A false result throws with the message returned from Start. The same pattern
                // applies to Stop below.
                var result = Services.Hardware.Start(cashRegister.Id, out message);

                if (!result)
                    throw new ExternalOperationFailedException($"Couldnt start cash register with id {cashRegister.Id}. Error = {message}");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStop // a repeat: OperationServiceInternal.CashRegisterStop is built in OperationServiceInternal.CashRegisterOperations.cs
        static void CashRegisterStop(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot stop because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                string message;
                var result = Services.Hardware.Stop(cashRegister.Id, out message);

                if (!result)
                    throw new ExternalOperationFailedException($"Couldnt stop cash register with id {cashRegister.Id}. Error = {message}");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckFfd12Marking // a repeat: OperationServiceInternal.CheckFfd12Marking is built in OperationServiceInternal.CashRegisterOperations.cs
        static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
        {
            CheckCashregisterOperationPermission(user);

            using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cashRegisterLock == null)
                    throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

                var task = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());

                var result = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);

                if (result.Success)
                {
                    var ffd12MarkingResult = result as Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;

                    if (ffd12MarkingResult != null)
                        return ffd12MarkingResult.ConvertToApi();
                }
                throw new ExternalOperationFailedException($"Could get CheckFfd12Markingresult for cash register with id {cashRegister.Id}.");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckCashregisterOperationPermission // a repeat: OperationServiceInternal.CheckCashregisterOperationPermission is built in OperationServiceInternal.ConstructionAndHost.cs
        /// <summary>
        /// Every fiscal register command here checks this single permission.
        /// </summary>
        static void CheckCashregisterOperationPermission(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }
#endif
        #endregion

        #region StopList

#if REPEAT_OF_OperationServiceInternal_GetStopListProductsRemainingAmounts // a repeat: OperationServiceInternal.GetStopListProductsRemainingAmounts is built in OperationServiceInternal.StopListAndStreets.cs
        static Dictionary<ProductAndSize, decimal> GetStopListProductsRemainingAmounts()
        {
            var projector = new V8.Data.Projector();
            // Products and sizes are converted to API objects. A null size stays null, so entries
            // without a size map to a null ProductSize.
            return Services.StopList.GetStopList()
                .ToDictionary(x => new ProductAndSize(
                    projector.CreateFrom(x.Key.Product), 
                    x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)
                    ), x => x.Value.Amount);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsStopListProductSellingRestricted // a repeat: OperationServiceInternal.IsStopListProductSellingRestricted is built in OperationServiceInternal.StopListAndStreets.cs
        static bool IsStopListProductSellingRestricted(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize)
        {
            // Checks with a quantity of 1, which asks whether even a single unit is restricted.
            return Services.StopList.IsInStopList(product, productSize, 1);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ClearStopList // a repeat: OperationServiceInternal.ClearStopList is built in OperationServiceInternal.StopListAndStreets.cs
        static void ClearStopList(IUser user)
        {
	        // Clearing the stop list requires the menu editing permission. Removing a single
	        // product requires the same permission.
	        EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.ClearStopList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveProductFromStopList // a repeat: OperationServiceInternal.RemoveProductFromStopList is built in OperationServiceInternal.StopListAndStreets.cs
        static void RemoveProductFromStopList(IUser user, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize)
        {
	        EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Services.StopList.RemoveProductFromStopList(product, productSize);
        }
#endif
        #endregion
    }
}
