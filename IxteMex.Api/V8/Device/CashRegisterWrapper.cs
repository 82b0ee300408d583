extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMex.Api.V8.Data;

using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;

namespace IxteMex.Api.V8.Device
{
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
        /// <summary>
        /// Both the base class and this class hold the driver. Null is rejected only after the base
        /// constructor has run.
        /// </summary>
        public CashRegisterWrapper(IRemotableCashRegister cashRegister, Guid deviceId, string factoryCode)
            : base(cashRegister, deviceId, factoryCode)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            this.cashRegister = cashRegister;
        }

        /// <summary>
        /// Prints a receipt through the driver. Each call gets its own progress view and an
        /// operation context.
        /// </summary>
        public CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");
            // The operation id is required because the plugin data context is created from it.
            if (!chequeTask.OperationId.HasValue)
                throw new ArgumentNullException("OperationId");
            // The conversion happens before the view manager and the context are created, so a
            // conversion failure leaves nothing to dispose.
            var apiTask = chequeTask.ConvertToApi();
            // The view manager and the data context live only for the duration of the driver call
            // and are disposed after it, even when it throws.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var apiContext = PluginOperationDataContext.CreateInObsoleteWay(chequeTask.OperationId.Value))
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager, apiContext).ConvertToBrarovo(DeviceId));
        }

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterData // a repeat: CashRegisterWrapper.GetCashRegisterData is built in CashRegisterWrapper.DeviceCommands.cs
        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }
#endif

        public CashRegisterResult DoZReport(Brarovo.CashServer.Services.Data.ICafeSession cafeSession, Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // One projector builds both the session and the cashier for the driver call.
            var projector = new Projector();
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
        }

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterStatus // a repeat: CashRegisterWrapper.GetCashRegisterStatus is built in CashRegisterWrapper.DeviceCommands.cs
        public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
        {
            return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }
#endif

        public CashRegisterResult DoXReport(Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoXReport(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult PrintText(Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // No view manager is created here, so changeProgressBarMessage is never used.
            return SafeExecute(() => cashRegister.PrintText(task.ConvertToApi(), new Projector().CreateFrom(cashier))).ConvertToBrarovo(DeviceId);
        }

        public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoOpenSession(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoPayIn(Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoPayIn(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoPayOut(Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoPayOut(task.ConvertToApi(), new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
        }

        public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                SafeExecute(() => cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager));
        }

#if REPEAT_OF_CashRegisterWrapper_IsDrawerOpened // a repeat: CashRegisterWrapper.IsDrawerOpened is built in CashRegisterWrapper.DeviceCommands.cs
        public CashDrawerResult IsDrawerOpened()
        {
            bool isDrawerOpened = SafeExecute(() => cashRegister.IsDrawerOpened());
            // The driver reports only a flag. The agent id, the current time in Unix milliseconds
            // and the machine name fill in the rest of the result, and the flag is passed in both
            // state positions.
            return new CashDrawerResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                DeviceId,
                isDrawerOpened,
                isDrawerOpened);
        }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayIdle // a repeat: CashRegisterWrapper.CustomerDisplayIdle is built in CashRegisterWrapper.DeviceCommands.cs
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayText // a repeat: CashRegisterWrapper.CustomerDisplayText is built in CashRegisterWrapper.DeviceCommands.cs
        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            // The task is converted outside SafeExecute, so conversion errors are not handled as
            // driver errors.
            var apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }
#endif

        public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
        {
            if (billTask == null)
                throw new ArgumentNullException("billTask");
            var apiTask = billTask.ConvertToApi();
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
        }

#if REPEAT_OF_CashRegisterWrapper_GetQueryInfo // a repeat: CashRegisterWrapper.GetQueryInfo is built in CashRegisterWrapper.DeviceCommands.cs
        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }
#endif

        public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            var apiTask = task.ConvertToApi();
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
                SafeExecute(() =>
                    {
                        // The FFD check runs inside SafeExecute, so an unsupported driver fails
                        // the same way the correction call itself would.
                        if (!cashRegister.IsFfdInterfaceSuppored())
                            throw new NotSupportedException("IFfdCashRegister interface not supported");
                        cashRegister.DoFfd10Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
                    });
        }

        public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            var apiTask = task.ConvertToApi();
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // The driver returns nothing for this correction, so the result is built here.
                // Success is set only after SafeExecute returns from the call.
                var result = new CashRegisterResult();
                SafeExecute(() =>
                {
                    if (!cashRegister.IsFfdInterfaceSuppored())
                        throw new NotSupportedException("IFfdCashRegister interface not supported");
                    cashRegister.DoFfd11Correction(apiTask, new Projector().CreateFrom(cashier), viewManager);
                });
                result.Success = true;
                return result;
            }
        }

        public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // The cashier is projected for every call. DirectIo has no progress view, so the
            // message callback is unused.
            return SafeExecute(() => cashRegister.DirectIo(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId));
        }

#if REPEAT_OF_CashRegisterWrapper_CheckFfd12Marking // a repeat: CashRegisterWrapper.CheckFfd12Marking is built in CashRegisterWrapper.DeviceCommands.cs
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
        {
            return SafeExecute(() =>
            {
                // Marking checks need the FFD interface. Drivers without it get
                // NotSupportedException instead of a call.
                if (!cashRegister.IsFfdInterfaceSuppored())
                    throw new NotSupportedException("IFfdCashRegister interface not supported");

                return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Projector().CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
            });
        }
#endif

        public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
        {
            // This driver model has no call for document fiscal tags, so every request throws.
            throw new NotSupportedException();
        }

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterDriverParameters // a repeat: CashRegisterWrapper.GetCashRegisterDriverParameters is built in CashRegisterWrapper.DeviceCommands.cs
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // Page geometry comes from the default printer settings, not from the driver. Only
            // font widths and capability flags are taken from the driver.
            IPrinterPageSettings printerConstraints = PrinterPageSettings.Default;
            var driverParameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
            // The constant false arguments are fixed here rather than read from the driver.
            // existingDriverParametersId is passed through unchanged, and a null value is allowed.
            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                  DeviceId,
                  driverParameters.Font0Width,
                  driverParameters.Font1Width,
                  driverParameters.Font2Width,
                  printerConstraints.PrintableWidth,
                  printerConstraints.PrintableHeight,
                  printerConstraints.Dpi,
                  printerConstraints.MarginLeft,
                  printerConstraints.MarginRight,
                  printerConstraints.MarginTop,
                  printerConstraints.MarginBottom,
                  driverParameters.CanPrintText,
                  driverParameters.CanPrintBarcode,
                  driverParameters.CanPrintLogo,
                  driverParameters.CanPrintQRCode,
                  false,
                  driverParameters.CanUseFontSizes,
                  driverParameters.ZeroCashOnClose,
                  driverParameters.IsCancellationSupported,
                  driverParameters.IsBillTaskSupported,
                  driverParameters.NeedToCheckBillNumber,
                  driverParameters.IsRegisterStatusSupported,
                  driverParameters.PrintNonFiscalPrepayCheque,
                  driverParameters.PrintDatailedChequeWithPrepay,
                  driverParameters.IsCustomDuplicateCheckSupported,
                  existingDriverParametersId,
                  false,
                  false);
        }
#endif
    }
}
