extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Device
{
    using System;

    using Data;

    using Extensions;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.AgentTasks;
    using Brarovo.CashServer.Services.Data.Device;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.Data;
    using IxteMex.Api.Devices;
    using IxteMexApiV9::IxteMex.Api.Devices;
    using IxteMex.Api.Ipc;
    using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
    using IxteMexApiV9::IxteMex.Api.UI;

    using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
    using IUser = Brarovo.CashServer.Services.Data.IUser;

    /// <summary>
    /// <see cref="ICashRegisterWrapper"/>
    /// </summary>
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, ICashRegisterWrapper
    {
#if REPEAT_OF_CashRegisterWrapper_ctor // a repeat: the CashRegisterWrapper constructor is built in CashRegisterWrapper.RemotableCashRegister.cs
        public CashRegisterWrapper(IRemotableCashRegister cashRegister, Guid deviceId, string factoryCode, IPluginHost plugin)
            : base(cashRegister, deviceId, factoryCode)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            this.cashRegister = cashRegister;
            this.plugin = plugin;
        }
#endif

        #region ICashRegisterWrapper

        /// <inheritdoc/>
        public CashRegisterResult DoCheque(ChequeTask chequeTask, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            #region Checks
            // Checks run before any view manager or context is created, so bad input never opens
            // plugin scopes.
            if (chequeTask == null)
            {
                throw new ArgumentNullException("chequeTask");
            }

            // The operation id is required because it seeds the plugin operation data context
            // below.
            if (!chequeTask.OperationId.HasValue)
            {
                throw new ArgumentNullException("OperationId");
            }

            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            #endregion

            // Converted before the scopes open, so a conversion failure is thrown directly rather
            // than passing through SafeExecute.
            var apiTask = chequeTask.ConvertToApi();

            // The view manager, data context and operation service stay open for the whole plugin
            // call and are disposed in reverse order afterwards, even when it fails.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var apiContext = PluginOperationDataContext.CreateInObsoleteWay(chequeTask.OperationId.Value))
            using (var operationService = new OperationServiceInternal(plugin, ExtensionPoints.DoCheque, token, false))
            {
                // The operation service and data context are not passed in; they only need to be
                // open while the plugin runs.
                return SafeExecute(() => cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterData // a repeat: CashRegisterWrapper.GetCashRegisterData is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() => cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }
#endif

        /// <inheritdoc/>
        public CashRegisterResult DoZReport(ICafeSession cafeSession, Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // A new projector per call projects the session and cashier into API objects for
                // the plugin.
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DoZReport(projector.CreateFrom(cafeSession), task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

#if REPEAT_OF_CashRegisterWrapper_GetCashRegisterStatus // a repeat: CashRegisterWrapper.GetCashRegisterStatus is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
        {
            return SafeExecute(() => cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }
#endif

        /// <inheritdoc/>
        public CashRegisterResult DoXReport(Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DoXReport(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public CashRegisterResult PrintText(Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.PrintText(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DoOpenSession(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public CashRegisterResult DoPayIn(Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DoPayIn(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public CashRegisterResult DoPayOut(Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DoPayOut(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public void OpenDrawer(IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                SafeExecute(() => cashRegister.OpenDrawer(projector.CreateFrom(cashier), viewManager));
            }
        }

#if REPEAT_OF_CashRegisterWrapper_IsDrawerOpened // a repeat: CashRegisterWrapper.IsDrawerOpened is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public CashDrawerResult IsDrawerOpened()
        {
            // Drawer state comes through SafeExecute, so plugin failures are handled the same way
            // as other device calls.
            var result = SafeExecute(() => cashRegister.IsDrawerOpened());
            // The timestamp is taken after the device answers, in local time with offset, and sent
            // as Unix milliseconds.
            var currentTimeZoned = DateTimeOffset.Now;

            // The same drawer flag fills both state arguments of the result, stamped with this
            // agent and machine name.
            return new CashDrawerResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, currentTimeZoned.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, DeviceId, result, result);
        }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayIdle // a repeat: CashRegisterWrapper.CustomerDisplayIdle is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }
#endif

#if REPEAT_OF_CashRegisterWrapper_CustomerDisplayText // a repeat: CashRegisterWrapper.CustomerDisplayText is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public void CustomerDisplayText(Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
        {
            // Only this display call checks its task for null; other task-taking methods pass it
            // straight to conversion.
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // Conversion happens outside SafeExecute, so its exceptions reach the caller
            // unchanged.
            var apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }
#endif

        /// <inheritdoc/>
        public CashRegisterResult DoBillCheque(BillTask billTask, Action<string> changeProgressBarMessage)
        {
            if (billTask == null)
            {
                throw new ArgumentNullException("billTask");
            }

            // Converted outside SafeExecute, so a conversion failure is not turned into a device
            // result.
            var apiTask = billTask.ConvertToApi();

            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

#if REPEAT_OF_CashRegisterWrapper_GetQueryInfo // a repeat: CashRegisterWrapper.GetQueryInfo is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() => cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }
#endif

        /// <inheritdoc/>
        public void DoFfd10Correction(Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            var apiTask = task.ConvertToApi();

            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                SafeExecute(
                    () =>
                    {
                        // The FFD capability check runs inside SafeExecute, so an unsupported
                        // register is reported like any other device failure.
                        if (!cashRegister.IsFfdInterfaceSuppored())
                        {
                            throw new NotSupportedException(@"IFfdCashRegister interface not supported");
                        }

                        var projector = new Projector();
                        cashRegister.DoFfd10Correction(apiTask, projector.CreateFrom(cashier), viewManager);
                    });
            }
        }

        /// <inheritdoc/>
        public CashRegisterResult DoFfd11Correction(Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // As with the FFD 1.0 path, conversion runs before the view manager opens.
            var apiTask = task.ConvertToApi();

            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                return SafeExecute(() =>
                {
                    // The FFD 1.1 correction needs the same FFD interface as the 1.0 correction.
                    if (!cashRegister.IsFfdInterfaceSuppored())
                    {
                        throw new NotSupportedException(@"IFfdCashRegister interface not supported");
                    }

                    var projector = new Projector();
                    return cashRegister.DoFfd11Correction(apiTask, projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId);
                });
            }
        }

        /// <inheritdoc/>
        public DirectIoResult DirectIo(DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                return SafeExecute(() => cashRegister.DirectIo(task.ConvertToApi(), projector.CreateFrom(cashier), viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <inheritdoc/>
        public override AgentPostResult SearchSettings(AgentTask task)
        {
            // Unlike the other operations, these two overrides are not wrapped in SafeExecute, so
            // unsupported interfaces and wrong task types throw to the caller.
            if (!cashRegister.IsAutoSearchCashRegister())
            {
                throw new NotSupportedException("Interface IAutosearchDevice not supported");
            }

            // Only autosearch settings tasks are accepted; any other AgentTask subtype is
            // rejected.
            var apiTask = task as AutosearchDeviceSettingsTask;
            if (apiTask == null)
            {
                throw new ArgumentException(@"Task is not autosearch device settings task");
            }

            var devAutosearchData = cashRegister.SearchSettings(apiTask.ConvertToApi());

            // A task with no device id produces a result for Guid.Empty.
            return devAutosearchData.ConvertToBrarovo(task.DeviceId.GetValueOrDefault());
        }

        /// <inheritdoc/>
        public override AgentPostResult ConfigureSettings(AgentTask task)
        {
            if (!cashRegister.IsAutoSearchCashRegister())
            {
                throw new NotSupportedException("Interface IAutosearchDevice not supported");
            }

            // Only configure-settings tasks are accepted here.
            var apiTask = task as ConfigureDeviceSettingsTask;
            if (apiTask == null)
            {
                throw new ArgumentException(@"Task is not configure device settings task");
            }

            var devAutosearchData = cashRegister.ConfigureSettings(apiTask.ConvertToApi());

            return devAutosearchData.ConvertToBrarovo(task.DeviceId.GetValueOrDefault());
        }

#if REPEAT_OF_CashRegisterWrapper_CheckFfd12Marking // a repeat: CashRegisterWrapper.CheckFfd12Marking is built in CashRegisterWrapper.RemotableCashRegister.cs
        /// <inheritdoc/>
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, IUser cashier)
        {
            return SafeExecute(() =>
            {
                // Marking checks need the FFD interface; the check runs inside SafeExecute.
                if (!cashRegister.IsFfdInterfaceSuppored())
                {
                    throw new NotSupportedException(@"IFfdCashRegister interface not supported");
                }

                var projector = new Projector();
                return cashRegister.CheckFfd12Marking(task.ConvertToApi(), projector.CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
            });
        }
#endif

        /// <inheritdoc/>
        public FiscalTagsResult GetDocumentFiscalTags(GetFiscalTagsTask task, IUser cashier)
        {
            return SafeExecute(() =>
            {
                // Reading fiscal tags also needs the FFD interface.
                if (!cashRegister.IsFfdInterfaceSuppored())
                {
                    throw new NotSupportedException(@"IFfdCashRegister interface not supported");
                }

                var projector = new Projector();
                return cashRegister.GetDocumentFiscalTags(task.ConvertToApi(), projector.CreateFrom(cashier)).ConvertToBrarovo(DeviceId);
            });
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Unwrapped variants of the public calls, running the plugin without SafeExecute.
        /// </summary>
        private CashRegisterResult getCashRegisterDataNonSyncAction()
        {
            var result = cashRegister.GetCashRegisterData();
            return result.ConvertToBrarovo(DeviceId);
        }

        private bool isDrawerOpenedNonSyncAction()
        {
            return cashRegister.IsDrawerOpened();
        }

        private QueryInfoResult getQueryInfoNonSyncAction()
        {
            return cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId);
        }
        #endregion
    }
}
