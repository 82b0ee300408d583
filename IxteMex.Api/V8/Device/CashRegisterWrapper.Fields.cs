extern alias IxteMexApiV8;
using System;

using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;

using BrarovoResults = Brarovo.Data;
using BrarovoTasks = Brarovo.CashServer.Services.Data.AgentTasks;
using ApiResults = IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using ApiTasks = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using ApiSettings = IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
using ServicesExceptions = Brarovo.CashServer.Services.Exceptions;
using BrarovoLib = Brarovo.Framework;

using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.Device
{
  /// <summary>
  /// Exposes a plugin cash register to the host. Every device call goes through SafeExecute, so
  /// calls on one wrapper run one at a time.
  /// </summary>
  internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
  {
    /// <summary>
    /// One lock per wrapper instance. Calls on different devices do not block each other.
    /// </summary>
    private readonly object transactionOperationLock;
    private readonly IRemotableCashRegister cashRegister;

#if OLDER_DOCHEQUE_API // another version of the constructor (no factory code) that nothing calls; the built ones are in CashRegisterWrapper.cs and .DeviceCommands.cs
    public CashRegisterWrapper(RemotableCashRegister cashRegister, Guid deviceId)
      : base(cashRegister, deviceId)
    {
      // The lock is created before the null check. A null register still ends in
      // ArgumentNullException, because the object is never returned.
      transactionOperationLock = new object();
      if (cashRegister == null)
      {
        throw new ArgumentNullException("cashRegister");
      }
      this.cashRegister = cashRegister;
    }
#endif

#if OLDER_DOCHEQUE_API // another version of DoCheque (by an operation data context) that no interface names and nothing calls; the built one is in CashRegisterWrapper.cs
    public BrarovoResults.CashRegisterResult DoCheque(BrarovoResults.ChequeTask chequeTask, Brarovo.CashServer.Services.IOperationDataContext context)
    {
      if (chequeTask == null)
      {
        throw new ArgumentNullException("chequeTask");
      }

      // The task is converted before SafeExecute. A null task or a conversion error therefore
      // surfaces unwrapped and outside the lock.
      ApiTasks.ChequeTask apiTask = chequeTask.ConvertToApi();

      // The view manager and context are disposed when these blocks exit, right after the plugin
      // call returns. A plugin must not use them after DoCheque finishes.
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      using (PluginOperationDataContext apiContext = PluginOperationDataContext.CreateInObsoleteWay(context))
      {
        return SafeExecute(() => this.cashRegister.DoCheque(apiTask, viewManager, apiContext).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterData // a repeat: CashRegisterWrapper.GetCashRegisterData is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult GetCashRegisterData()
    {
      return SafeExecute(() => this.cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoZReport // a repeat: CashRegisterWrapper.DoZReport is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoZReport(Brarovo.CashServer.Services.Data.ICafeSession cafeSession, Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        var projector = new Projector();
        // Conversions here run inside the lambda. A null session, task or cashier therefore fails
        // under the lock and goes through WrapExpectedExceptions.
        return SafeExecute(() => this.cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterStatus // a repeat: CashRegisterWrapper.GetCashRegisterStatus is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
    {
      return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoXReport // a repeat: CashRegisterWrapper.DoXReport is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoXReport(Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        return SafeExecute(() => this.cashRegister.DoXReport(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_PrintText // a repeat: CashRegisterWrapper.PrintText is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult PrintText(Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      return SafeExecute(() => this.cashRegister.PrintText(task.ConvertToApi(), new Projector().CreateFrom(cashier))).ConvertToBrarovo(DeviceId);
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoOpenSession // a repeat: CashRegisterWrapper.DoOpenSession is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoOpenSession(OpenSessionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        return SafeExecute(() => this.cashRegister.DoOpenSession(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoPayIn // a repeat: CashRegisterWrapper.DoPayIn is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoPayIn(Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        return SafeExecute(() => this.cashRegister.DoPayIn(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoPayOut // a repeat: CashRegisterWrapper.DoPayOut is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoPayOut(Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        return SafeExecute(() => this.cashRegister.DoPayOut(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_OpenDrawer // a repeat: CashRegisterWrapper.OpenDrawer is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public void OpenDrawer(Brarovo.CashServer.Services.Data.IUser cashier)
    {
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        SafeExecute(() => this.cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_IsDrawerOpened // a repeat: CashRegisterWrapper.IsDrawerOpened is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashDrawerResult IsDrawerOpened()
    {
      // Only the drawer query is serialized and wrapped. The result is then built locally from
      // config and machine data.
      bool opened = SafeExecute(() => this.cashRegister.IsDrawerOpened());
      return new BrarovoResults.CashDrawerResult(
        Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig.AgentId,
        DateTimeOffset.Now.ToUnixTimeMilliseconds(),
        Environment.MachineName,
        null,
        true,
        null,
        false,
        DeviceId,
        opened,
        opened
        );
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayIdle // a repeat: CashRegisterWrapper.CustomerDisplayIdle is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public void CustomerDisplayIdle(TimeSpan timeToIdle)
    {
      SafeExecute(() => this.cashRegister.CustomerDisplayIdle(timeToIdle));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayText // a repeat: CashRegisterWrapper.CustomerDisplayText is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public void CustomerDisplayText(Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
    {
      if (task == null)
      {
        throw new ArgumentNullException("task");
      }

      // The task is converted outside the lock, so the plugin call is the only work that waits on
      // it.
      ApiTasks.CustomerDisplayTextTask apiTask = task.ConvertToApi();
      SafeExecute(() => this.cashRegister.CustomerDisplayText(apiTask));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoBillCheque // a repeat: CashRegisterWrapper.DoBillCheque is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public BrarovoResults.CashRegisterResult DoBillCheque(BillTask billTask)
    {
      if (billTask == null)
      {
        throw new ArgumentNullException("billTask");
      }

      ApiTasks.BillTask apiTask = billTask.ConvertToApi();
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        return SafeExecute(() => this.cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_GetQueryInfo // a repeat: CashRegisterWrapper.GetQueryInfo is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public QueryInfoResult GetQueryInfo()
    {
      return SafeExecute(() => this.cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoFfd10Correction // a repeat: CashRegisterWrapper.DoFfd10Correction is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public void DoFfd10Correction(Ffd10CorrectionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      if (task == null)
      {
        throw new ArgumentNullException("task");
      }

      ApiTasks.Ffd10CorrectionTask apiTask = task.ConvertToApi();
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        SafeExecute(() => 
          {
            // The support check runs inside SafeExecute. A missing interface therefore passes
            // through the same exception handling as a plugin error, and it is raised before the
            // plugin sees the task.
            if (!this.cashRegister.IsFfdInterfaceSuppored())
            {
              throw new System.NotSupportedException("IFfdCashRegister interface not supported");
            }
            this.cashRegister.DoFfd10Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
          }
        );
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DoFfd11Correction // a repeat: CashRegisterWrapper.DoFfd11Correction is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public void DoFfd11Correction(Ffd11CorrectionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      if (task == null)
      {
        throw new ArgumentNullException("task");
      }

      ApiTasks.Ffd11CorrectionTask apiTask = task.ConvertToApi();
      using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay())
      {
        SafeExecute(() => 
          {
            if (!this.cashRegister.IsFfdInterfaceSuppored())
            {
              throw new System.NotSupportedException("IFfdCashRegister interface not supported");
            }
            this.cashRegister.DoFfd11Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
          }
        );
      }
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_DirectIo // a repeat: CashRegisterWrapper.DirectIo is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public DirectIoResult DirectIo(DirectIoTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      return SafeExecute(() => this.cashRegister.DirectIo(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId));
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_CheckFfd12Marking // a repeat: CashRegisterWrapper.CheckFfd12Marking is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, Brarovo.CashServer.Services.Data.IUser cashier)
    {
      return SafeExecute(
        () =>
        {
          if (!cashRegister.IsFfdInterfaceSuppored())
          {
            throw new System.NotSupportedException("IFfdCashRegister interface not supported");
          }
          // Unlike the correction methods, the task is converted inside the lambda. A null task
          // therefore fails under the lock.
          return this.cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
        }
      );
    }
#endif

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterDriverParameters // a repeat: CashRegisterWrapper.GetCashRegisterDriverParameters is built in CashRegisterWrapper.DeviceCommands.cs
    /// <inheritdoc />
    public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
    {
      // Only the plugin call is locked. Mapping to host parameters happens after the lock is
      // released.
      ApiSettings.CashRegisterDriverParameters apiData = SafeExecute(() => this.cashRegister.GetCashRegisterDriverParameters());

      return Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
        DeviceId,
        apiData.Font0Width,
        apiData.Font1Width,
        apiData.Font2Width,
        apiData.CanPrintText,
        apiData.ZeroCashOnClose,
        apiData.CanPrintBarcode,
        apiData.CanPrintLogo,
        apiData.CanPrintQRCode,
        apiData.CanUseFontSizes,
        apiData.IsCancellationSupported,
        apiData.IsBillTaskSupported,
        apiData.NeedToCheckBillNumber,
        apiData.IsRegisterStatusSupported,
        apiData.PrintNonFiscalPrepayCheque,
        apiData.PrintDatailedChequeWithPrepay,
        apiData.IsCustomDuplicateCheckSupported,
        existingDriverParametersId);
    }
#endif

    /// <summary>
    /// Базовый метод вызова любых методов на пользовательском устройстве с мягкой обработкой исключений и блокировками
    /// </summary>
#if REPEAT_OF_CashRegisterWrapper_SafeExecute // a repeat: SafeExecute is DeviceWrapper's (protected, with its own lock)
    private T SafeExecute<T>(Func<T> func)
    {
      // The lock is taken inside WrapExpectedExceptions, so it is released before any exception is
      // handled. While a plugin waits, for example on a view shown through the view manager, other
      // calls on this device block.
      return WrapExpectedExceptions(() =>
        {
          lock (transactionOperationLock)
          {
            return func();
          }
        });
    }
#endif

    /// <summary>
    /// Базовый метод вызова любых методов на пользовательском устройстве с мягкой обработкой исключений и блокировками
    /// </summary>
#if REPEAT_OF_CashRegisterWrapper_SafeExecute // a repeat: SafeExecute is DeviceWrapper's (protected, with its own lock)
    private void SafeExecute(Action action)
    {
      // Same as the generic overload, for calls with no result.
      WrapExpectedExceptions(() =>
      {
        lock (transactionOperationLock)
        {
          action();
        }
      });
    }
#endif
  }
}
