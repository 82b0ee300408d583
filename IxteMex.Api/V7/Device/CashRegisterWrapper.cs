extern alias IxteMexApiV7;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data.AgentTasks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using ChequeTask = Brarovo.Data.ChequeTask;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V7.Device
{
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements must be documented", Justification = "False positive")]
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        private readonly ICashRegister cashRegister;
#endif

        /// <summary>
        /// The base wrapper receives the same driver, and this typed reference is kept for the cash
        /// register calls.
        /// </summary>
#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        public CashRegisterWrapper(ICashRegister cashRegister, Guid deviceId) : base(cashRegister, deviceId)
        {
            // Checked here so a missing driver fails at construction rather than at the first
            // device call.
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            this.cashRegister = cashRegister;
        }
#endif

        public CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            // Converted before the view manager is created, so a conversion failure throws without
            // opening a plugin view and outside SafeExecute.
            var apiTask = chequeTask.ConvertToApi();
            // The view manager relays plugin progress text to the supplied callback and is
            // disposed when the driver call returns or throws.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }
#endif

        public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // One projector converts both the session and the cashier into plugin form for the
                // same call.
                var projector = new Projector();
                // Of the Z report task, only the tape-printing flag is passed on to the driver.
                return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession),
                    projector.CreateFrom(cashier),
                    task.PrintCashRegisterTape, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
        {
            return SafeExecute(
                () => cashRegister.GetCashRegisterStatus(task.StatusFields.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CashRegisterResult DoXReport(XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // Nothing from the X report task is passed to the driver; only the cashier and the
                // view manager are.
                return SafeExecute(
                    () => cashRegister.DoXReport(new Projector().CreateFrom(cashier), viewManager).ConvertToBrarovo(
                        DeviceId));
            }
        }

        public CashRegisterResult PrintText(PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // PrintText always reports success once SafeExecute returns; no result is taken from
            // the driver, so the caller learns of a failure only through whatever SafeExecute does
            // with it.
            SafeExecute(() =>
            {
                cashRegister.PrintText(task.Text);

                return;
            });

            return new CashRegisterResult {Success = true};
        }

        public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // The driver call yields no result, so success is reported once SafeExecute
                // returns.
                SafeExecute(() =>
                {
                    cashRegister.DoOpenSession(new Projector().CreateFrom(cashier), viewManager);

                    return;
                });
            }

            // Returned after the view manager has been disposed, so the plugin's progress view is
            // finished before the caller sees the result.
            return new CashRegisterResult {Success = true};
        }

        public CashRegisterResult DoPayIn(PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // The amount is passed unchanged; the driver decides how a zero or negative sum is
                // handled.
                return SafeExecute(
                    () => cashRegister.DoPayIn(task.Sum, new Projector().CreateFrom(cashier), viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public CashRegisterResult DoPayOut(PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                return SafeExecute(
                    () => cashRegister.DoPayOut(task.Sum, new Projector().CreateFrom(cashier), viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                SafeExecute(() =>
                {
                    cashRegister.OpenDrawer(new Projector().CreateFrom(cashier), viewManager);

                    return;
                });
            }
        }

#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        public CashDrawerResult IsDrawerOpened()
        {
            var result = SafeExecute(() => cashRegister.IsDrawerOpened());

            // The same drawer flag fills both of the last two constructor arguments; the agent id,
            // the current time in Unix milliseconds and the machine name identify where and when
            // the answer came from.
            return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false,
                DeviceId, result, result);
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() =>
            {
                cashRegister.CustomerDisplayIdle(timeToIdle);

                return;
            });
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Converted outside SafeExecute, so a conversion error reaches the caller directly
            // instead of being handled as a driver failure.
            var apiTask = task.ConvertToApi();

            SafeExecute(() =>
            {
                cashRegister.CustomerDisplayText(apiTask);

                return;
            });
        }
#endif

        public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
        {
            if (billTask == null)
                throw new ArgumentNullException(nameof(billTask));

            // As with receipts, the bill is converted before any plugin view is opened.
            var apiTask = billTask.ConvertToApi();
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }
#endif

        public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // ReSharper disable once RedundantNameQualifier
            IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.CorrectionTask apiTask = task.ConvertToApi();

            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                SafeExecute(() =>
                {
                    cashRegister.DoCorrection(apiTask, viewManager);
                    return;
                });
            }
        }

        /// <summary>
        /// Only FFD 1.0 corrections are forwarded to the driver; FFD 1.1 corrections are rejected
        /// before reaching it.
        /// </summary>
        public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            throw new NotSupportedException();
        }

        public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return SafeExecute(() => cashRegister.DirectIo(task.Command.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
        {
            return SafeExecute(
                () => cashRegister.CheckFfd12Marking(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Fiscal tags of printed documents cannot be read through this driver interface.
        /// </summary>
        public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
        {
            throw new NotSupportedException();
        }

#if REPEAT_OF_CashRegisterWrapper
        // a repeat: the built copy stands in Device/CashRegisterWrapper.ArgumentOverloads.cs
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // Page geometry always comes from the default page settings, not from the driver; only
            // font widths and capability flags are taken from the plugin.
            IPrinterPageSettings pageSettings = global::Brarovo.Data.PrinterPageSettings.Default;
            // The driver parameters are read once here and every field below comes from this
            // single snapshot.
            var crDriverParameters = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
            return ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                DeviceId,
                crDriverParameters.Font0Width,
                crDriverParameters.Font1Width,
                crDriverParameters.Font2Width,
                pageSettings.PrintableWidth,
                pageSettings.PrintableHeight,
                pageSettings.Dpi,
                pageSettings.MarginLeft,
                pageSettings.MarginRight,
                pageSettings.MarginTop,
                pageSettings.MarginBottom,
                crDriverParameters.CanPrintText,
                crDriverParameters.CanPrintBarcode,
                crDriverParameters.CanPrintLogo,
                crDriverParameters.CanPrintQRCode,
                false,
                crDriverParameters.CanUseFontSizes,
                crDriverParameters.ZeroCashOnClose,
                crDriverParameters.IsCancellationSupported,
                crDriverParameters.IsBillTaskSupported,
                crDriverParameters.NeedToCheckBillNumber,
                crDriverParameters.IsRegisterStatusSupported,
                crDriverParameters.PrintNonFiscalPrepayCheque,
                crDriverParameters.PrintDatailedChequeWithPrepay,
                false,
                existingDriverParametersId, false, false);
        }
#endif
    }
}
