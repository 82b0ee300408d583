/*
 * Adapts the cash server's cheque and shift hooks to a plugin's IRemotableChequeTaskProcessor.
 * Each hook wraps the progress-bar delegate in a PluginViewManager, converts server objects into
 * API form through Projector or ConvertToApi, calls the matching processor method, and disposes
 * the view manager when the call returns or throws. Only the two "before" hooks for cheques and
 * FFD 1.1 corrections read a result back. They merge that result into the caller's own task and
 * extension objects, so the caller sees the changes after return. The hooks after a cheque and
 * after a correction do nothing.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using log4net;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.AgentTasks;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMexApiV10::IxteMex.Api.Data.Device;
    using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
    using IxteMexApiV10::IxteMex.Api.Devices;
    using IxteMex.Api.Devices;
    using IxteMex.Api.Devices.ChequeTaskProcessor;
    using IxteMexApiV10::IxteMex.Api.Exceptions;
    using IxteMex.Api.Ipc;
    using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
    using IxteMexApiV10::IxteMex.Api.UI;
    using IxteMex.Api.V10Preview2.Data;
    using IxteMex.Api.V10Preview2.Extensions;
    using IxteMex.Localization;
    using ChequeTask = Brarovo.Data.ChequeTask;
    using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
    using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
    using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;

    /// <summary>
    /// Реализация обёртки процессора задач для кассовых аппаратов.
    /// </summary>
    internal sealed partial class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
    {
        /// <summary>
        /// Логирование.
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// Площадка плагина.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Processor that every hook forwards to; the constructor rejects null here, so hooks call
        /// it without checking.
        /// </summary>
        private readonly IRemotableChequeTaskProcessor chequeTaskProcessor;

        /// <summary>
        /// Создает экземпляр обертки процессора задач для кассовых аппаратов.
        /// </summary>
        /// <param name="pluginName">Имя плагина.</param>
        /// <param name="chequeTaskProcessor">Процессор задач для кассовых аппаратов.</param>
        /// <param name="log">Логирование.</param>
        /// <param name="plugin">Площадка плагина.</param>
        public ChequeTaskProcessorWrapper(
            string pluginName,
            IRemotableChequeTaskProcessor chequeTaskProcessor,
            ILog log,
            IPluginHost plugin)
        {
            // Null is rejected for the plugin name, the processor and the plugin host; the log is
            // stored as given and is used only when a before-cheque or before-correction result
            // replaces sales or fiscal tags.
            if (pluginName == null)
            {
                throw new ArgumentNullException("pluginName");
            }

            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            this.PluginName = pluginName;
            // Read once from the processor at construction; later reads of IsPrimary return this
            // captured value.
            this.IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
            this.plugin = plugin;
        }

        /// <summary>
        /// Имя плагина.
        /// </summary>
        public string PluginName { get; }

        /// <summary>
        /// Является ли менеджер заданий чеков основным.
        /// </summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// Выполняет действия перед служебным внесением.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="sumToPayIn">Сумма внесения.</param>
        /// <param name="isCloseSession">Признак того, что это внесение при закрытии смены.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforePayIn(ICashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // The using block disposes the view manager even when the processor throws, so the
            // progress-bar hookup does not outlive the call.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // One projector builds the API views of both the device and the cashier for this
                // call; a new projector is made on each call.
                var projector = new Projector();
                this.chequeTaskProcessor.BeforePayIn(
                    projector.CreateFrom(device),
                    sumToPayIn,
                    isCloseSession,
                    projector.CreateFrom(cashier),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия перед служебной выплатой.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="availableSum">Доступная сумма.</param>
        /// <param name="sumToPayOut">Сумма выплаты.</param>
        /// <param name="isCloseSession">Признак того, что это выплата при закрытии смены.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforePayOut(
            ICashRegister device,
            decimal availableSum,
            ref decimal sumToPayOut,
            bool isCloseSession,
            IUser cashier,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                // sumToPayOut is passed by reference, so whatever amount the processor leaves in
                // it is the amount the caller reads after this method returns.
                this.chequeTaskProcessor.BeforePayOut(
                    projector.CreateFrom(device),
                    availableSum,
                    ref sumToPayOut,
                    isCloseSession,
                    projector.CreateFrom(cashier),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия перед выводом чека.
        /// </summary>
        /// <param name="chequeTask">Данные для запроса чека.</param>
        /// <param name="device">Устройство.</param>
        /// <param name="chequeExtensions">Данные для дополнения чека.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforeDoCheckAction(
            ChequeTask chequeTask,
            ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // The task and extensions go to the plugin as converted copies; changes reach the
                // server objects only through the returned result, merged below.
                var chequeActionResult = this.chequeTaskProcessor.BeforeDoChequeAction(
                    chequeTask.ConvertToApi(),
                    new Projector().CreateFrom(device),
                    chequeExtensions.ConvertToApi(),
                    viewManager);

                // A null result means the plugin asks for no changes, and the task and extensions
                // stay exactly as they were.
                if (chequeActionResult == null)
                {
                    return;
                }

                // A null or empty name keeps the server's cashier name, so the plugin can only
                // replace it, never blank it.
                if (!string.IsNullOrEmpty(chequeActionResult.CashierName))
                {
                    chequeTask.CashierName = chequeActionResult.CashierName;
                }

                if (!string.IsNullOrEmpty(chequeActionResult.CustomerTin))
                {
                    // The existing customer details are replaced by a copy that carries the
                    // returned TIN as its code; an empty TIN leaves them untouched.
                    chequeTask.CustomerDetailsInfo = chequeTask.CustomerDetailsInfo.CopyWithNewCode(chequeActionResult.CustomerTin);
                }

                if (chequeActionResult.BeforeCheque != null && chequeActionResult.BeforeCheque.Count > 0)
                {
                    // Returned markup is appended after any lines already in the extensions, not
                    // substituted. For example, one existing line plus two returned lines gives
                    // three lines before the cheque.
                    chequeActionResult.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                }

                if (chequeActionResult.AfterCheque != null && chequeActionResult.AfterCheque.Count > 0)
                {
                    // Same append rule for lines printed after the cheque.
                    chequeActionResult.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                }

                // Any non-null sales list replaces the whole collection, even an empty one. For
                // example, a task with 5 sales and a result with 0 ends with no sales, and the log
                // records "5 items with 0 items".
                if (chequeActionResult.Sales != null)
                {
                    this.log.Info(
                        $"Replacing sales collection of {chequeTask.Sales.Count} items with {chequeActionResult.Sales.Count} items.");
                    chequeTask.Sales.Clear();
                    chequeTask.Sales.AddRange(chequeActionResult.Sales.Select(i => i.ConvertToBrarovo()));
                }

                // The task's FiscalTags may be null, hence the "?? 0" in the log. Any non-null
                // returned collection replaces the task's tags wholesale.
                if (chequeActionResult.FiscalTags != null)
                {
                    this.log.Info(
                        $"Replacing FiscalTags collection of {chequeTask.FiscalTags?.Count ?? 0} items with {chequeActionResult.FiscalTags.Count} items.");
                    chequeTask.FiscalTags = chequeActionResult.FiscalTags.ConvertToBrarovo();
                }
            }
        }

        /// <summary>
        /// Выполняет действия перед Z-отчетом.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="cashRest">Остаток в кассе.</param>
        /// <param name="authUser">Авторизованный пользователь.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforeZReport(
            ICashRegister device,
            decimal cashRest,
            IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            // Report and shift hooks below are one-way: the processor gets projected copies and
            // nothing is read back.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.BeforeZReport(
                    new Projector().CreateFrom(device),
                    cashRest,
                    new Projector().CreateFrom(authUser),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия перед X-отчетом.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="authUser">Авторизованный пользователь.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.BeforeXReport(
                    new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия перед открытием смены.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="authUser">Авторизованный пользователь.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.BeforeOpenSession(
                    new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия перед коррекцией ФФД 1.1. чека.
        /// </summary>
        public void BeforeDoFfd11CorrectionAction(
            Ffd11CorrectionTask correctionTask,
            ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // Same flow as the cheque hook, but the returned data is merged into the
                // correction task. Each step writes a different target, so the order of the steps
                // below does not change the outcome.
                var chequeActionResult = this.chequeTaskProcessor.BeforeDoFfd11CorrectionAction(
                    correctionTask.ConvertToApi(),
                    new Projector().CreateFrom(device),
                    chequeExtensions.ConvertToApi(),
                    viewManager);

                // A null result leaves the correction task and extensions unchanged.
                if (chequeActionResult == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(chequeActionResult.CashierName))
                {
                    correctionTask.CashierName = chequeActionResult.CashierName;
                }

                if (!string.IsNullOrEmpty(chequeActionResult.CustomerTin))
                {
                    // A copy of the correction's customer details with the returned TIN as code;
                    // an empty TIN keeps the current details.
                    correctionTask.CustomerDetailsInfo = correctionTask.CustomerDetailsInfo.CopyWithNewCode(chequeActionResult.CustomerTin);
                }

                // A non-null list, even an empty one, replaces all sales of the correction task.
                if (chequeActionResult.Sales != null)
                {
                    this.log.Info(
                        $"Replacing sales collection of {correctionTask.Sales.Count} items with {chequeActionResult.Sales.Count} items.");
                    correctionTask.Sales.Clear();
                    correctionTask.Sales.AddRange(chequeActionResult.Sales.Select(i => i.ConvertToBrarovo()));
                }

                // Markup lines are appended to the existing extension lines, as in the cheque
                // hook.
                if (chequeActionResult.BeforeCheque != null && chequeActionResult.BeforeCheque.Count > 0)
                {
                    chequeActionResult.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                }

                if (chequeActionResult.AfterCheque != null && chequeActionResult.AfterCheque.Count > 0)
                {
                    chequeActionResult.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                }

                // Tags are replaced wholesale whenever the result carries any collection; a null
                // current collection logs as 0 items.
                if (chequeActionResult.FiscalTags != null)
                {
                    this.log.Info(
                        $"Replacing FiscalTags collection of {correctionTask.FiscalTags?.Count ?? 0} items with {chequeActionResult.FiscalTags.Count} items.");
                    correctionTask.FiscalTags = chequeActionResult.FiscalTags.ConvertToBrarovo();
                }
            }
        }

        /// <summary>
        /// Выполняет действия после Z-отчета.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="result">Результат вывода Z-отчета.</param>
        /// <param name="authUser">Авторизованный пользователь.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void AfterZReport(
            ICashRegister device,
            AgentPostResult result,
            IUser authUser,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // The server's post result is converted to API form so the processor can see how
                // the Z-report ended.
                this.chequeTaskProcessor.AfterZReport(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    new Projector().CreateFrom(authUser),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия после X-отчета.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="result">Результат вывода X-отчета.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.AfterXReport(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия после служебного внесения.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="sum">Сумма внесения.</param>
        /// <param name="result">Результат вывода чека.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.AfterPayIn(
                    new Projector().CreateFrom(device),
                    sum,
                    result.ConvertToApi(),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия после служебной выплаты.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="sum">Сумма вывода.</param>
        /// <param name="result">Результат вывода чека.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.AfterPayOut(
                    new Projector().CreateFrom(device),
                    sum,
                    result.ConvertToApi(),
                    viewManager);
            }
        }

        /// <summary>
        /// Выполняет действия после открытия смены.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="result">Результат вывода чека.</param>
        /// <param name="changeProgressBarMessage">Делегат, устанавливающий сообщение на ProgressBar.</param>
        public void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                this.chequeTaskProcessor.AfterOpenSession(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    viewManager);
            }
        }

        /// <summary>
        /// The preview's cheque task processor has no hook after a cheque (as V10's): a printed
        /// cheque is not passed to the plugin.
        /// </summary>
        public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }

        /// <summary>
        /// Like AfterDoCheckAction, this hook does nothing: the finished correction, its result and
        /// the lock token are not passed to the plugin.
        /// </summary>
        public void AfterDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, AgentPostResult result, ICashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }
    }
}
