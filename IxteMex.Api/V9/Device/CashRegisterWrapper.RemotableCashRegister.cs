extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary> Обёртка над кассовым аппаратом плагина <see cref="IxteMexApiV9::IxteMex.Api.RemotingHelpers.RemotableCashRegister"/>. </summary>
    internal sealed partial class CashRegisterWrapper : DeviceWrapper, IxteMex.Api.Devices.ICashRegisterWrapper
    {
        private readonly IxteMexApiV9::IxteMex.Api.RemotingHelpers.RemotableCashRegister cashRegister;
        private readonly Ipc.IPluginHost plugin;

        public CashRegisterWrapper(IxteMexApiV9::IxteMex.Api.RemotingHelpers.RemotableCashRegister cashRegister, Guid deviceId, string factoryCode, Ipc.IPluginHost plugin) : base(cashRegister, deviceId, factoryCode)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));

            this.cashRegister = cashRegister;
            this.plugin = plugin;
        }

        /// <summary>
        /// Declared but never taken in any method of this class, so calls into the cash register
        /// are not serialized by it.
        /// </summary>
        private readonly object transactionOperationLock = new object();

        /// <summary> Проводит в кассовом аппарате чек. </summary>
        /// <param name="chequeTask"> Задача на печать чека. </param>
        /// <param name="operation"> Длительная операция. </param>
        /// <param name="token"> Токен для блокировки заблокированных объектов. </param>
        /// <returns> Результат обработки задачи. </returns>
        public Brarovo.Data.CashRegisterResult DoCheque(Brarovo.Data.ChequeTask chequeTask, Brarovo.CashServer.Services.Data.LongRunningOperations.ILongRunningOperation operation, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            if (token == null)
                throw new ArgumentNullException(nameof(token));

            // The task is converted before any plugin resources are created, so a conversion
            // failure leaves no view manager, data context or operation service to dispose.
            var apiTask = chequeTask.ConvertToApi();

            // The three usings are disposed in reverse order once the call returns or throws, so
            // the operation service ends before the data context and the view manager.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            using (var apiContext = PluginOperationDataContext.CreateInObsoleteWay(operation.Id))
            using (var operationService = new OperationServiceInternal(plugin, ExtensionPoints.DoCheque, token, false))
            {
                // Conversion of the plugin's result to the Brarovo type runs inside SafeExecute,
                // so a failure while converting is handled the same way as a failure in the
                // plugin.
                return SafeExecute(() =>
                    cashRegister.DoCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Получить информацию о кассовом аппарате
        /// </summary>
        public Brarovo.Data.CashRegisterResult GetCashRegisterData()
        {
            return SafeExecute(() =>
                    cashRegister.GetCashRegisterData().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Провести Z-отчет
        /// </summary>
        /// <param name="cafeSession">Кафсесссия</param>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
        public Brarovo.Data.CashRegisterResult DoZReport(Brarovo.CashServer.Services.Data.ICafeSession cafeSession, ZReportTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // One projector serves both the session and the cashier projections of this call.
                var projector = new Data.Projector();
                return SafeExecute(() =>
                    cashRegister.DoZReport(projector.CreateFrom(cafeSession),
                        task.ConvertToApi(), projector.CreateFrom(cashier),
                        viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Проверить готовность кассового аппарата.
        /// </summary>
        /// <param name="task">Задача</param>
        /// <returns>Результат выполнения</returns>
        public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask task)
        {
            return SafeExecute(() =>
                    cashRegister.GetCashRegisterStatus(task.ConvertToApi()).ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Провести X-отчет
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
        public Brarovo.Data.CashRegisterResult DoXReport(XReportTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoXReport(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier),
                        viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Печать текста на кассе
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
#if REPEAT_OF_CashRegisterWrapper_PrintText // a repeat: PrintText(task, cashier, changeProgressBarMessage), the form ICashRegisterWrapper declares, is built in CashRegisterWrapper.cs
        public Brarovo.Data.CashRegisterResult PrintText(PrintTextTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            // Unlike the other methods, the result is converted outside SafeExecute, so a
            // conversion failure here is not handled by it.
            return SafeExecute(() =>
                    cashRegister.PrintText(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier)))
                .ConvertToBrarovo(DeviceId);
        }
#endif

        /// <summary>
        /// Выполняет открытие смены
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
        public Brarovo.Data.CashRegisterResult DoOpenSession(OpenSessionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoOpenSession(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier),
                        viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Выполняет внесение
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
        public Brarovo.Data.CashRegisterResult DoPayIn(PayInTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoPayIn(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier),
                        viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Выполняет выплату
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        /// <returns>Результат выполнения задачи</returns>
        public Brarovo.Data.CashRegisterResult DoPayOut(PayOutTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() =>
                    cashRegister.DoPayOut(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier),
                        viewManager)
                        .ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Открывает лоток кассовой машины
        /// </summary>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
        public void OpenDrawer(Brarovo.CashServer.Services.Data.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() => cashRegister.OpenDrawer(new Data.Projector().CreateFrom(cashier),
                    viewManager));
            }
        }

        /// <summary>
        /// Определяет открыт ли лоток кассовой машины
        /// </summary>
        public Brarovo.Data.CashDrawerResult IsDrawerOpened()
        {
            // Only the drawer state comes from the plugin; every other field of the result is
            // filled in locally.
            var value = SafeExecute(() => cashRegister.IsDrawerOpened());
            // The state is passed twice, into both of the last two arguments, so those two fields
            // always agree. The time is the local clock in Unix milliseconds, and the agent id and
            // machine name describe this host, not the device.
            return new Brarovo.Data.CashDrawerResult(
                Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                default(Guid?),
                true,
                default(string),
                false,
                DeviceId,
                value,
                value);
        }

        /// <summary>
        /// Отображает текст-заставку на дисплее покупателя
        /// </summary>
        /// <param name="timeToIdle">Ожидаемый период неактивности</param>
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            SafeExecute(() => cashRegister.CustomerDisplayIdle(timeToIdle));
        }

        /// <summary>
        /// Отображает указанный текст на дисплее покупателя
        /// </summary>
        /// <param name="task">Задача, содержащая отображаемый текст</param>
        public void CustomerDisplayText(Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Converted outside SafeExecute, so a conversion error reaches the caller directly
            // rather than through the wrapper's error handling.
            var apiTask = task.ConvertToApi();
            SafeExecute(() => cashRegister.CustomerDisplayText(apiTask));
        }

        public Brarovo.Data.CashRegisterResult DoBillCheque(BillTask billTask)
        {
            if (billTask == null)
                throw new ArgumentNullException(nameof(billTask));

            // Converted before the view manager is created, so a conversion failure leaves nothing
            // to dispose.
            var apiTask = billTask.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                return SafeExecute(() => cashRegister.DoBillCheque(apiTask, viewManager).ConvertToBrarovo(DeviceId));
            }
        }

        /// <summary>
        /// Проверить отложенное задание
        /// </summary>
        /// <returns>Результат проверки</returns>
        public Brarovo.Data.QueryInfoResult GetQueryInfo()
        {
            return SafeExecute(() =>
                cashRegister.GetQueryInfo().ConvertToBrarovo(DeviceId));
        }

        /// <summary>
        /// Провести коррекцию чека (ФФД 1.0)
        /// </summary>
        /// <param name="task">Задание</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3.</param>
        public void DoFfd10Correction(Ffd10CorrectionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // The task is converted before the interface check, so a task that cannot be converted
            // fails even on a register without the FFD interface.
            var apiTask = task.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() =>
                {
                    // The support check runs inside SafeExecute, so the NotSupportedException is
                    // handled like a plugin failure. Registers without the FFD interface fail here
                    // before any correction is sent.
                    if (!cashRegister.IsFfdInterfaceSuppored())
                        throw new NotSupportedException("IFfdCashRegister interface not supported");

                    cashRegister.DoFfd10Correction(apiTask, new Data.Projector().CreateFrom(cashier), viewManager);
                });
            }
        }

        /// <summary>
        /// Провести коррекцию чека (ФФД 1.1)
        /// </summary>
        /// <param name="task">Задание</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3.</param>
        public void DoFfd11Correction(Ffd11CorrectionTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var apiTask = task.ConvertToApi();

            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                SafeExecute(() =>
                {
                    // Same check as the FFD 1.0 correction: without the FFD interface nothing is
                    // sent to the register.
                    if (!cashRegister.IsFfdInterfaceSuppored())
                        throw new NotSupportedException("IFfdCashRegister interface not supported");

                    cashRegister.DoFfd11Correction(apiTask, new Data.Projector().CreateFrom(cashier), viewManager);
                });
            }
        }

        /// <summary>
        /// Прямой ввод-вывод в кассовый аппарат
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который провел. Может быть null с версии 10.3</param>
#if REPEAT_OF_CashRegisterWrapper_DirectIo // a repeat: DirectIo(task, cashier, changeProgressBarMessage), the form ICashRegisterWrapper declares, is built in CashRegisterWrapper.cs
        public DirectIoResult DirectIo(DirectIoTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            return SafeExecute(() =>
                cashRegister.DirectIo(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier))
                    .ConvertToBrarovo(DeviceId));
        }
#endif

        /// <summary>
        /// Проверить наличие и статус кода маркировки в кассовом аппарате (ФФД 1.2)
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="cashier">Кассир, который выполнил. Может быть null с версии 10.3.</param>
        public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            return SafeExecute(() =>
            {
                // The task is converted only after the check, so an unsupported register fails
                // before conversion is attempted.
                if (!cashRegister.IsFfdInterfaceSuppored())
                    throw new NotSupportedException("IFfdCashRegister interface not supported");

                return cashRegister.CheckFfd12Marking(task.ConvertToApi(), new Data.Projector().CreateFrom(cashier))
                    .ConvertToBrarovo(DeviceId);
            });
        }

        /// <param name="existingDriverParametersId"> Может быть null, тогда будет сгенерирован новый id. </param>
        public ICashRegisterDriverParameters GetCashRegisterDriverParameters(Guid? existingDriverParametersId)
        {
            // The plugin reports only the capabilities; the device id and the parameters id are
            // supplied here. Passing a null id makes the factory generate a new one; a non-null id
            // keeps the existing record's identity.
            var p = SafeExecute(() => cashRegister.GetCashRegisterDriverParameters());
            return Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateCashRegisterDriverParameters(
                DeviceId, p.Font0Width, p.Font1Width, p.Font2Width, p.PageWidth, p.PageHeight, p.Dpi,
                p.MarginLeft, p.MarginRight, p.MarginTop, p.MarginBottom,
                p.CanPrintText, p.CanPrintBarcode, p.CanPrintLogo, p.CanPrintQRCode, p.CanPrintImage, p.CanUseFontSizes,
                p.ZeroCashOnClose, p.IsCancellationSupported, p.IsBillTaskSupported, p.NeedToCheckBillNumber,
                p.IsRegisterStatusSupported, p.PrintNonFiscalPrepayCheque, p.PrintDatailedChequeWithPrepay,
                p.IsCustomDuplicateCheckSupported, existingDriverParametersId,
                p.IsBuyChequeSupported, p.IsMultipleMarkingCodesPerUnitSupported);
        }
    }
}
