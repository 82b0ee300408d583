extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Device
{
    /// <summary>
    /// Провайдер обработки чеков.
    /// </summary>
    internal sealed partial class ChequeTaskProcessorWrapper : IxteMex.Api.Devices.ChequeTaskProcessor.IChequeTaskProcessorWrapper
    {
        private readonly log4net.ILog log;
        private readonly global::IxteMex.Api.Ipc.IPluginHost plugin;
        private readonly IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableChequeTaskProcessor chequeTaskProcessor;

        /// <summary>
        /// Wraps a plugin's cheque task processor: every hook converts internal data to the plugin
        /// API form, calls the plugin, and for the pre-fiscalisation hooks writes the plugin's
        /// answer back into the internal task.
        /// </summary>
        public ChequeTaskProcessorWrapper(
            string pluginName,
            IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableChequeTaskProcessor chequeTaskProcessor,
            log4net.ILog log,
            IxteMex.Api.Ipc.IPluginHost plugin)
        {
            // Plugin name, processor and host must be non-null; the log is not checked, so a null
            // log only fails later when BeforeDoCheckAction or the correction hook has something
            // to report.
            if (pluginName == null)
            {
                throw new System.ArgumentNullException(nameof(pluginName));
            }

            if (chequeTaskProcessor == null)
            {
                throw new System.ArgumentNullException(nameof(chequeTaskProcessor));
            }

            if (plugin == null)
            {
                throw new System.ArgumentNullException(nameof(plugin));
            }

            this.PluginName = pluginName;
            // IsPrimary is read once here and cached, so a plugin changing it later has no effect
            // on this wrapper.
            this.IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
            this.plugin = plugin;
        }

        /// <summary>
        /// Наименование плагина.
        /// </summary>
        public string PluginName { get; }

        /// <summary>
        /// Признак, используется ли устройство как основное.
        /// </summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// Операция перед функцией <see cref="IxteMex.Api.V*.Devices.IPaymentSystem.PayIn"/>.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="sumToPayIn">Сумма пополнения.</param>
        /// <param name="isCloseSession">Фискализация закрытия смены.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void BeforePayIn(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal sumToPayIn,
            bool isCloseSession,
            Brarovo.CashServer.Services.Data.IUser cashier,
            System.Action<string> changeProgressBarMessage)
        {
            // Each hook gets its own view manager over the progress-bar delegate, and it is
            // disposed as soon as the plugin call returns, so the plugin cannot keep showing
            // messages after the hook ends.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // A fresh projector per call; projected objects are not shared between hooks.
                var projector = new Data.Projector();
                chequeTaskProcessor.BeforePayIn(projector.CreateFrom(device), sumToPayIn, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Операция перед функцией <see cref="IxteMex.Api.V*.Devices.IPaymentSystem.PayOut"/>.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="availableSum">Доступная к выгрузке сумма.</param>
        /// <param name="sumToPayOut">Сумма выгрузки.</param>
        /// <param name="isCloseSession">Фискализация закрытия смены.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void BeforePayOut(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal availableSum,
            ref decimal sumToPayOut,
            bool isCloseSession,
            Brarovo.CashServer.Services.Data.IUser cashier,
            System.Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                // sumToPayOut is passed by reference, so the plugin may change the amount to be
                // paid out and the caller sees the new value after this returns.
                chequeTaskProcessor.BeforePayOut(projector.CreateFrom(device), availableSum, ref sumToPayOut, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Операция перед операцией фискализации.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="chequeTask">Таск чека.</param>
        /// <param name="device">ФР.</param>
        /// <param name="chequeExtensions">Данные расширений.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в Прогресс Бар.</param>
        public void BeforeDoCheckAction(Brarovo.Data.ChequeTask chequeTask, Brarovo.CashServer.Services.Data.ICashRegister device, Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions chequeExtensions, System.Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // The plugin receives converted copies of the task and extensions; nothing it
                // changes on those copies reaches the internal objects. Only the returned result
                // is applied below.
                IxteMexApiV9::IxteMex.Api.Data.Device.BeforeDoChequeActionResult result = this.chequeTaskProcessor.BeforeDoChequeAction(
                    ChequeTaskExtensions.ConvertToApi(chequeTask),
                    new Data.Projector().CreateFrom(device),
                    chequeExtensions.ConvertToApi(),
                    viewManager);
                // A null result means the plugin wants no changes, and the task is left as it was.
                if (result != null)
                {
                    // An empty or null cashier name from the plugin keeps the current one; the
                    // plugin cannot clear it.
                    if (!string.IsNullOrEmpty(result.CashierName))
                    {
                        chequeTask.CashierName = result.CashierName;
                    }

                    if (!string.IsNullOrEmpty(result.CustomerTin))
                    {
                        // The customer details are replaced with a copy carrying the new TIN
                        // rather than edited in place.
                        chequeTask.CustomerDetailsInfo = chequeTask.CustomerDetailsInfo.CopyWithNewCode(result.CustomerTin);
                    }

                    if (result.BeforeCheque != null && result.BeforeCheque.Any())
                    {
                        // Markup from the plugin is appended to the existing extension blocks, not
                        // put in their place, so several plugins can each add their own text.
                        result.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    }

                    if (result.AfterCheque != null && result.AfterCheque.Any())
                    {
                        result.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                    }

                    // Sales are replaced as a whole, not merged. An empty non-null list removes
                    // every sale from the cheque, while null keeps the existing sales.
                    if (result.Sales != null)
                    {
                        // The log records both counts so that a plugin that drops or adds
                        // positions can be traced.
                        log.Info($"Replacing sales collection of {chequeTask.Sales.Count} items with {result.Sales.Count} items.");
                        chequeTask.Sales.Clear();
                        chequeTask.Sales.AddRange(result.Sales.Select(i => i.ConvertToBrarovo()));
                    }

                    // Fiscal tags follow the same rule as sales: null keeps them, any other list
                    // replaces them. The current list may itself be null, which is why its count
                    // falls back to 0 in the log message.
                    if (result.FiscalTags != null)
                    {
                        this.log.Info(
                            $"Replacing FiscalTags collection of {chequeTask.FiscalTags?.Count ?? 0} items with {result.FiscalTags.Count} items.");
                        chequeTask.FiscalTags = result.FiscalTags.ConvertToBrarovo();
                    }
                }
            }
        }

        /// <summary>
        /// Операция перед операцией проведения Z-Отчета.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="cashRest">Остаток денег в кассе.</param>
        /// <param name="authUser"> Пользователь, которым была совершена авторизация на кассе. Если при Z-Отчете происходит разлогинивание, будет равен null.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void BeforeZReport(Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal cashRest,
            Brarovo.CashServer.Services.Data.IUser authUser,
            System.Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                // authUser may be null when the report logs the user out; the projection is called
                // with it anyway.
                chequeTaskProcessor.BeforeZReport(projector.CreateFrom(device), cashRest, projector.CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Операция перед операцией проведения X-Отчета.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="authUser"> Пользователь, которым была совершена авторизация на кассе. Если при X-Отчете происходит разлогинивание, будет равен null.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void BeforeXReport(Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.CashServer.Services.Data.IUser authUser,
            System.Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.BeforeXReport(projector.CreateFrom(device), projector.CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Операция перед операцией открытия смены (по поводу 'при необходимости выполняется сразу для всех ФР' см. описание вызова метода IChequeTaskProcessor.IsPrimary).
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="authUser">Пользователь, которым была совершена авторизация в кассе. Будет равен <см see="null">null</см>, если при операции происходит смена текущего пользователя.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void BeforeOpenSession(Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.CashServer.Services.Data.IUser authUser,
            System.Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.BeforeOpenSession(projector.CreateFrom(device), projector.CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Операция перед операцией фискализации чека коррекции по заказу на оплату согласно ФФД 1.1.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="correctionTask">Таск чека коррекции по заказу на оплату согласно ФФД 1.1.</param>
        /// <param name="device">ФР.</param>
        /// <param name="chequeExtensions">Данные расширений.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в Прогресс Бар.</param>
        public void BeforeDoFfd11CorrectionAction(
            Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask correctionTask,
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions chequeExtensions,
            System.Action<string> changeProgressBarMessage)
        {
            // Unlike the other hooks, this one checks its task argument.
            if (correctionTask == null)
            {
                throw new System.ArgumentNullException(nameof(correctionTask));
            }

            // The plugin is called for every correction task, as V10's wrapper calls its own (002's
            // ChequeTaskProcessorHelper, which would pick the tasks by operation kind, is not built).
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var result = this.chequeTaskProcessor.BeforeDoFfd11CorrectionOnPaymentOrderAction(
                    correctionTask.ConvertToApi(),
                    new Data.Projector().CreateFrom(device),
                    viewManager);
                if (result != null)
                {
                    // The result rules for cashier, TIN and sales are the same as in
                    // BeforeDoCheckAction. Correction results carry no extension markup or fiscal
                    // tags, so those are not applied here.
                    if (!string.IsNullOrEmpty(result.CashierName))
                    {
                        correctionTask.CashierName = result.CashierName;
                    }

                    if (!string.IsNullOrEmpty(result.CustomerTin))
                    {
                        correctionTask.CustomerDetailsInfo = correctionTask.CustomerDetailsInfo.CopyWithNewCode(result.CustomerTin);
                    }

                    if (result.Sales != null)
                    {
                        this.log.Info(
                            $"Replacing sales collection of {correctionTask.Sales.Count} items with {result.Sales.Count} items.");
                        correctionTask.Sales.Clear();
                        correctionTask.Sales.AddRange(result.Sales.Select(i => i.ConvertToBrarovo()));
                    }
                }
            }
        }

        /// <summary>
        /// Операция после операции проведения Z-Отчета.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="result">Результат выполнения задачи.</param>
        /// <param name="authUser"> Пользователь, которым была совершена авторизация на кассе. Если при Z-Отчете происходит разлогинивание, будет равен null.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void AfterZReport(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.Data.AgentPostResult result,
            Brarovo.CashServer.Services.Data.IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                // The outcome of the operation is passed to the plugin only for its information;
                // the after-hooks read nothing back from it.
                chequeTaskProcessor.AfterZReport(projector.CreateFrom(device), result.ConvertToApi(), projector.CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Операция после операции проведения X-Отчета.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="result">Результат выполнения задачи.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void AfterXReport(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.Data.AgentPostResult result,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.AfterXReport(projector.CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Операция после операции фискализации внесения.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="sum">Сумма.</param>
        /// <param name="result">Результат выполнения задачи.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void AfterPayIn(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal sum,
            Brarovo.Data.AgentPostResult result,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.AfterPayIn(projector.CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Операция после операции фискализации выемки.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="sum">Сумма.</param>
        /// <param name="result">Результат выполнения задачи.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void AfterPayOut(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            decimal sum,
            Brarovo.Data.AgentPostResult result,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.AfterPayOut(projector.CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Операция после операции открытия смены.
        /// При необходимости, выполняется сразу для всех ФР, на которых будем производиться операция.
        /// </summary>
        /// <param name="device">ФР.</param>
        /// <param name="result">Результат выполнения задачи.</param>
        /// <param name="changeProgressBarMessage">Делегат отображения сообщения в область сообщения о прогрессе.</param>
        public void AfterOpenSession(
            Brarovo.CashServer.Services.Data.ICashRegister device,
            Brarovo.Data.AgentPostResult result,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Data.Projector();
                chequeTaskProcessor.AfterOpenSession(projector.CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// V9's cheque task processor has no hook after the cheque is printed, so the printed cheque
        /// is not passed to the plugin (as V10 does).
        /// </summary>
        public void AfterDoCheckAction(Brarovo.Data.ChequeTask chequeTask, Brarovo.Data.AgentPostResult result, Brarovo.CashServer.Services.Data.ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }

        /// <summary>
        /// FFD 1.1 corrections are not passed to the plugin after printing either.
        /// </summary>
        public void AfterDoFfd11CorrectionAction(Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask correctionTask, Brarovo.Data.AgentPostResult result, Brarovo.CashServer.Services.Data.ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }
    }
}
