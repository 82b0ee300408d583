extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Users;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexCommon = IxteMex.Common;
using ILockable = Brarovo.CashServer.Services.Data.LockInfo.ILockable;
using Menu = Brarovo.Data.Menu;
using Product = Brarovo.Data.Product;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using System.Xml.Linq;
using Brarovo.Data.Cashdrawers;


namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
  internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>
    /// The dispatcher is resolved from the container on every access, not cached.
    /// </summary>
    private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

    #region Вспомогательные функции

    private static bool IsAllCafeSessionsOpen() => Services.CafeSessions.IsAllCafeSessionsOpen;

    private static bool IsAllCafeSessionsClosed() => Services.CafeSessions.IsAllCafeSessionsClosed;

    private static bool IsMultiCashRegisterConfiguration() => Services.Config.NeedSplitOrderBetweenCashRegisters;

    #endregion
    #region Cash session (вспомогательные функции)

    private static void OpenCafeSession(Brarovo.CashServer.Services.Data.IUser user)
    {
      // проверка прав пользователя
      EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

      // при мультикассовой конфигурации с включенной опцией AllowFiscalGroupOverride открытие кафе сессий не требуется.
      if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
        throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");

      // при открытии кафе-сессии должна быть назначена хоть одна кассовая смена
      if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
        throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);

      // получение кассы
      var cashRegister = Services.LocalDevices.DefaultCashRegister;
      // Every step below needs the default register, so its absence is a configuration constraint
      // and not a device failure.
      if (cashRegister == null)
        throw new ConstraintViolationException("Default cash register is not configured.");

      // Opening twice on the same register is rejected before the manager is acquired.
      if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
        throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);

      // This extra permission is required only when the cafe setup asks for X-report confirmation.
      if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
      {
        // проверка прав пользователя
        EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
      }

      Log.Debug("Trying to open cafe session.");

      // получение менеджера открытия сессии
      using (var manager = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
      {
        // создание менеджера (в случае блокировки всей кассы менеджер будет null)
        if (manager == null)
          throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

        // Start book cash is initialised before the device session is opened and the X report is
        // printed.
        cashRegister.TryInitStartBookCash();
        // открытие кафе сессии на SW версии кассы
        if (!Services.License.IsModulePresent(21052601))
        {
          // The device session is opened here only when module 21052601 is absent. Otherwise the
          // front session opens without this device call.
          var sessionResult = Services.LocalDevices.OpenSession(cashRegister, user);
          if (!sessionResult.Success)
          {
            Log.ErrorFormat("Failed to open session: {0}", sessionResult.Message);
            throw new CafeSessionException("Failed to open session: {0}", sessionResult.Message);
          }
        }

        // печать x-отчета при открытии сессии
        var xmlReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
        // If printing fails, the exception stops the open before any notification or session state
        // is recorded.
        var reportResult = Services.LocalDevices.PrintXReport(cashRegister, xmlReport, user);
        if (!reportResult.Success)
        {
          Log.ErrorFormat("Failed to print X-Report: {0}", reportResult.Message);
          throw new CafeSessionException("Failed to print X-Report: {0}", reportResult.Message);
        }

        Services.FrontEvents.FireXReportPrinted();

        Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);

        // The cafe session is registered last, so the X-report event and the opening notification
        // have already fired. An exception thrown by either of them leaves the session closed.
        Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
      }
    }

#if REPEAT_OF_OperationServiceInternal_CloseCafeSession // a repeat: OperationServiceInternal.CloseCafeSession is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
    private void CloseCafeSession(Brarovo.CashServer.Services.Data.IUser user)
    {
      // проверка прав пользователя
      EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

      // при мультикассовой конфигурации с включенной опцией AllowFiscalGroupOverride закрытие кафе сессий не требуется.
      if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
        throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");

      // при закрытии кафе-сессии должна быть назначена хоть одна кассовая смена
      if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
        throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);

      // получение кассы
      var cashRegister = Services.LocalDevices.DefaultCashRegister;
      if (cashRegister == null)
        throw new ConstraintViolationException("Default cash register is not configured.");

      // Closing a register with no open session is rejected before the manager is acquired.
      if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
        throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);

      Log.DebugFormat("Trying to close cafe session.");

      // получение менеджера закрытия сессии
      using (var manager = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
      {
        // создание менеджера (в случае блокировки всей кассы менеджер будет null)
        if (manager == null)
          throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

        var ordersInProcessingStatusBeforeSessionClose = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
        // A null result means no order has a payment still in processing. Any non-null list, even
        // an empty one, blocks the close.
        if (ordersInProcessingStatusBeforeSessionClose != null)
          throw new CafeSessionException($"Cannot close cafe session. Orders with payment in process are found: {ordersInProcessingStatusBeforeSessionClose.ToLogString()}. " +
                                         "To reset orders to a consistent state and be able to close the cafe session, restart application.");

        // - свежая сессия из фронта
        var cafeSession = Services.CafeSessions[cashRegister];
        // TryManageCafeSession gave a manager, but the session can still be missing from the
        // lookup. That case is reported as an inconsistent state, not as a constraint.
        if (cafeSession == null)
          throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");

        var ordersWithWrongPaymentStatusBeforeSessionClose = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
        // Unlike the check above, a null list and an empty list both let the close continue.
        if (!ordersWithWrongPaymentStatusBeforeSessionClose.IsNullOrEmpty())
          throw new CafeSessionException($"Cannot close cafe session. Closed orders with wrong payment status are found: {ordersWithWrongPaymentStatusBeforeSessionClose}. " +
                                         "Orders should be returned properly then the cafe session will be able to be closed.");

        // блокировка сущностей, связанных с кафе-сессией
        var relatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
        var lockables = relatedEntities.GetLockables().ToArray();
        ILockHolder lockHolder = null;

        try
        {
          // Locking is skipped when the session has no related lockables. lockHolder then stays
          // null, and removal further down gets the empty token.
          if (lockables.Length > 0)
          {
            lockHolder = GetLockSilent(lockables);
            CheckLock(lockHolder);
          }

          // проверка наличия открытых смен
          if (Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
          {
            throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
          }

          // проверка открытых заказов
          var currentFrontOrders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o => o.Status.In(OrderStatus.New, OrderStatus.Bill)
                                                                                    && (o.IsTableServiceOrder()
                                                                                        || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id
                                                                                        || Services.Config.Group.Current.IsTabMode)
                                                                                    && o.ReserveId == Guid.Empty).ToList();
          if (currentFrontOrders.Any())
          {
            // With the CLOSE_ALL setup, any open New or Bill order blocks the close whatever the
            // user's permissions. Under any other setup the permission checks below decide.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
              throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
            // A single billed order is enough to require the stricter permission. If every open
            // order is unbilled, either of the two permissions is accepted.
            if (currentFrontOrders.Any(o => o.Status == OrderStatus.Bill))
            {
              EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
            }
            else
            {
              EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
            }
          }

          // The delivery query runs on the main thread through the dispatcher. Its result is a
          // plain bool, so no model object escapes that thread.
          if (MainThreadDispatcher.Execute(() => IxteMexCommon.MvcFramework.ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id)
             .Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid, OrderDeliveryCloseInfoStatus.OutdatedDelivery))))
          {
            throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
          }

          Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);

          Log.Debug("Calculating session cash");
          var sessionCash = cafeSession.GetCash();

          // The report markup is built before the payout and the close, so it reflects the session
          // while it is still open.
          var report = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
          decimal cashPayOut = 0.0m;
          var authData = Services.DataFactory.CreateAuthData(user);

          // закрытие сессии на SW версии кассы
          if (!Services.License.IsModulePresent(21052601))
          {
            Log.Debug("Executing pay out.");
            cashPayOut = sessionCash;
            var operationCanceled = false;
            // cashPayOut goes in as the full session cash and comes back by ref as the amount
            // actually paid out. A result that is not Success stops the close before any session
            // state changes. The value of operationCanceled is not read afterwards.
            var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref cashPayOut, cashRegister.GetZeroCashOnClose(), ref operationCanceled, PluginCallerDeterminator.Instance);
            if (!payOutResult.Success)
            {
              Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
              throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
            }
          }

          Log.Debug("Creating session close parameters.");
          // Paid out plus retained always equals the session cash: sessionCash - cashPayOut is
          // what stays in the drawer. For example, with 1500.00 of session cash and a payout of
          // 1200.00, 300.00 is retained. When module 21052601 is present no payout runs, so
          // cashPayOut stays 0 and the whole sum counts as retained.
          var closeParams = Services.CafeSessions.GetSessionCloseParameters(cashPayOut, sessionCash - cashPayOut, sessionCash, authData, user, false);
          Log.Debug("Closing cafe session.");
          string warnings;
          // закрытие открытой кафе-сессии
          if (!Services.CafeSessions.CloseActiveCafeSession(closeParams, cashRegister, report, out warnings, PluginCallerDeterminator.Instance))
          {
            Log.ErrorFormat("Failed to close session: {0}", warnings);
            throw new CafeSessionException("Failed to close cafe session: {0}", warnings);
          }

          Log.Debug("Firing whole pay out event and printing cheque.");
          // This runs only after CloseActiveCafeSession has succeeded, so the payout completion is
          // never recorded for a session that failed to close. It runs even when no payout was
          // made, with an amount of 0.
          cafeSession.CompletePayOutOnClose(authData, user, cashPayOut);

          // The carried-over cash is the same retained amount passed to the close parameters. It
          // is stored only for registers that report IsOfdSupported.
          if (cashRegister.IsOfdSupported)
            cashRegister.AddOrUpdateStartBookCash(sessionCash - cashPayOut);

          Log.Debug("Removing session data.");
          // This runs last, under the same locks, so related data is removed only after the
          // session is closed and the payout is completed.
          Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, relatedEntities,
                                                             lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
        }
        finally
        {
          // Locks taken on the related entities are released on every path, including each
          // CafeSessionException thrown inside the try block.
          lockHolder?.Dispose();
        }
      }
    }
#endif
    #endregion
    #region CashRegister (вспомогательные функции)

#if REPEAT_OF_OperationServiceInternal_GetCafeSessionByCashRegister // a repeat: OperationServiceInternal.GetCafeSessionByCashRegister is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
    private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
    {
      // SingleOrDefault returns null when the register has no cafe session. It throws if more than
      // one session matches the same register id.
      return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalCafeSessionCashSum // a repeat: OperationServiceInternal.GetHostTerminalCafeSessionCashSum is built in OperationServiceInternal.CashRegisterAndStopListHelpers.cs
    private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
    {
      // The cash sum is available only for a session whose register is local. Any other session
      // raises a constraint violation.
      if (!cafeSession.CashRegister.IsLocal())
        throw new ConstraintViolationException(string.Format("Cafe session #{0} (CashRegister {1} #{2}) is not local.",
          cafeSession.Number, cafeSession.CashRegister.Name, cafeSession.CashRegister.Number));

      return cafeSession.GetCash();
    }
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.RidesAndCustomData.cs
    private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult OpenCashRegisterSession(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
    {
      // This path exists only when module 21052601 is present, which is the opposite of the
      // condition for the inline device open inside OpenCafeSession.
      if (!Services.License.IsModulePresent(21052601))
        throw new InvalidOperationException("Opening cash register session is not supported.");

      CheckCashregisterOperationPermission(user);

      var task = new OpenSessionTask(cashRegister.Id, user)
      {
        OperationKind = 10,
      };

      var openSessionRequestResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, task, user);

      // A null result from the cash register service is turned into an external failure. A
      // non-null result is returned as converted, whether it succeeded or not.
      if (openSessionRequestResult == null)
        throw new ExternalOperationFailedException(string.Format("Could not open session for cash register with {0}.", cashRegister.Id));

      return openSessionRequestResult.ConvertToApi();
    }
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.RidesAndCustomData.cs
    private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult DoZReport(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
    {
      if (!Services.License.IsModulePresent(21052601))
        throw new InvalidOperationException("Printing Z report is not supported.");

      CheckCashregisterOperationPermission(user);

      // The register is used through a TryUseCafeSession manager. A null manager means other cash
      // operations hold the register, so no report is built.
      using (var manager = Services.CafeSessions.TryUseCafeSession(cashRegister))
      {
        if (manager == null)
          throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

        XElement report = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

        var task = new ZReportTask(cashRegister.Id, printCashRegisterTape, user)
        {
          OperationKind = 7,
        };

        // The amount is passed as 0, so no payout accompanies the Z report made here.
        var doZResult = Services.CashRegister.DoZReport(cashRegister, task, report, user, 0.0m, PluginCallerDeterminator.Instance);

        if (doZResult == null)
          throw new ExternalOperationFailedException(string.Format("Could not print Z report for cash register with id {0}.", cashRegister.Id));

        return doZResult.ConvertToApi();
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterOperations.cs
    private static void CashRegisterOpenDrawer(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister, Boolean ignoreSuspending)
    {
      CheckCashregisterOperationPermission(user);

      try
      {
        // Among the linked drawers, the one with the lowest Rank that is present and not deleted
        // is chosen. Only when none qualifies does the register's own drawer open.
        var cashDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)?.CashDrawer;
        if (cashDrawer != null)
        {
          Services.CashDrawers.OpenDrawer(cashDrawer);
        }
        else
        {
          // ignoreSuspending applies only to this fallback. A separate cash drawer device is
          // opened without it.
          Services.CashRegister.OpenDrawer(cashRegister, ignoreSuspending: ignoreSuspending);
        }
      }
      catch(FrontConnectionException ex)
      {
        Log.Warn($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}", ex);
        throw new ExternalOperationFailedException($"CashRegisterOpenDrawer failed for cashRegister.Id={cashRegister.Id}: {ex.Message}");
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterOperations.cs
    private static Boolean CashRegisterDrawerIsOpened(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
    {
      CheckCashregisterOperationPermission(user);
      Log.Info($"CashRegisterDrawerIsOpened: cashRegister.Id={cashRegister.Id} name={cashRegister.Name}");

      try
      {
        var cashDrawer = cashRegister.CashDrawers.OrderBy(e => e.Rank).FirstOrDefault(e => e.CashDrawer != null && !e.CashDrawer.Deleted)?.CashDrawer;
        if (cashDrawer != null)
        {
          var checkResult = Services.CashDrawers.CheckIsDrawerOpened(cashDrawer);
          // The drawer counts as open only when the check succeeded, returned a CashDrawerResult,
          // reported healthy, and reported opened. Any other outcome reads as closed.
          return checkResult.Success && checkResult is CashDrawerResult drawerResult && drawerResult.Health && drawerResult.IsOpened;
        }
        return Services.CashRegister.IsDrawerOpened(cashRegister);
      }
      catch (FrontConnectionException ex)
      {
        Log.Warn($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}", ex);
        throw new ExternalOperationFailedException($"CashRegisterDrawerIsOpened failed for cashRegister.Id={cashRegister.Id}: {ex.Message}");
      }
    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterOperations.cs
    private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus GetCashRegisterStatus(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister, IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields)
    {
      CheckCashregisterOperationPermission(user);

      // An empty field list returns a default status without contacting the device. The permission
      // check has still run.
      if (statusFields.IsEmpty())
      {
        return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus();
      }

      var statusResult = Services.CashRegister.GetCashRegisterStatus(
        cashRegister,
        user,
        statusFields.Select(f => f.ConvertToBrarovo()).ToList());

      // A successful result of an unexpected type falls through and is reported as a failure, just
      // like an unsuccessful one.
      if (statusResult.Success)
      {
        if (statusResult is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus availableStatus)
        {
          return availableStatus.ConvertToApi();
        }
      }
      throw new ExternalOperationFailedException(string.Format("Couldnt get CashRegisterStatus for cash register with id {0}.", cashRegister.Id));
    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterOperations.cs
    private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult GetQueryInfo(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister)
    {
      CheckCashregisterOperationPermission(user);

      var queryInfoResult = Services.CashRegister.GetQueryInfo(cashRegister);

      // A successful result is accepted only when it is a QueryInfoResult. Otherwise the call
      // fails.
      if (queryInfoResult.Success)
      {
        if (queryInfoResult is Brarovo.Data.QueryInfoResult info)
        {
          return info.ConvertToApi();
        }
      }
      throw new ExternalOperationFailedException(string.Format("Couldnt get queryInfoResult for cash register with id {0}.", cashRegister.Id));
    }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDirectIO // a repeat: OperationServiceInternal.CashRegisterDirectIO is built in OperationServiceInternal.CashRegisterOperations.cs
    private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult CashRegisterDirectIO(Brarovo.CashServer.Services.Data.IUser user, ICashRegister cashRegister, IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CommandExecute command)
    {
      CheckCashregisterOperationPermission(user);

      var task = new DirectIoTask(cashRegister.Id, user, command.ConvertToBrarovo());

      var ioResult = Services.CashRegister.DirectIo(cashRegister, task, user);

      // A successful result is accepted only when it is a DirectIoResult. Otherwise the call
      // fails.
      if (ioResult.Success)
      {
        if (ioResult is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult directIO)
        {
          return directIO.ConvertToApi();
        }
      }
      throw new ExternalOperationFailedException(string.Format("Couldnt get directIO for cash register with id {0}.", cashRegister.Id));
    }
#endif

    #endregion
  }
}
