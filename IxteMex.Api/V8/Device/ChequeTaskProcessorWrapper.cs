/*
 * Adapts the host's cheque-task hook interface to a remotable plugin processor from the V8 plugin
 * API. Each Before/After hook converts host devices, users, tasks and results to API objects
 * through Projector or ConvertToApi. It wraps the progress-message callback in a PluginViewManager
 * that is disposed as soon as the plugin returns, then forwards the call. Only BeforeDoCheckAction
 * applies plugin output back to the host task and cheque extensions, and BeforePayOut lets the
 * plugin change the payout amount by reference. The FFD 1.1 correction hooks never reach the
 * plugin.
 */
extern alias IxteMexApiV8;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using log4net;

namespace IxteMex.Api.V8.Device
{
    internal sealed partial class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
    {
        /// <summary>
        /// Every hook forwards to this processor; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IRemotableChequeTaskProcessor chequeTaskProcessor;
        /// <summary>
        /// The log is not null-checked; it is used only when BeforeDoCheckAction replaces sales and
        /// when AfterDoCheckAction ignores a UI-in-background error.
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// A null pluginName or chequeTaskProcessor throws ArgumentNullException before any field
        /// is set, so a constructed wrapper always has both.
        /// </summary>
        public ChequeTaskProcessorWrapper(string pluginName,
            IRemotableChequeTaskProcessor chequeTaskProcessor,
            ILog log)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
            if (chequeTaskProcessor == null) throw new ArgumentNullException(nameof(chequeTaskProcessor));
            PluginName = pluginName;
            // IsPrimary is read from the processor once here and cached, so later reads of the
            // property do not call the plugin.
            IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
        }

        public string PluginName { get; }

        public bool IsPrimary { get; }

        public void BeforePayIn(ICashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // A new PluginViewManager is created for each hook call and disposed when the plugin
            // returns, so the plugin's view access lasts only for this one call.
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayIn(
                    projector.CreateFrom(device),
                    sumToPayIn,
                    isCloseSession,
                    projector.CreateFrom(cashier),
                    pluginViewManager);
            }
        }

        /// <summary>
        /// sumToPayOut is passed by reference to the plugin, so the caller sees whatever value the
        /// plugin leaves in it. For example, with availableSum 1000 and sumToPayOut 800, a plugin
        /// that sets 500 makes the caller pay out 500.
        /// </summary>
        public void BeforePayOut(ICashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayOut(
                    projector.CreateFrom(device),
                    availableSum,
                    ref sumToPayOut,
                    isCloseSession,
                    projector.CreateFrom(cashier),
                    pluginViewManager);
            }
        }

        public void BeforeDoCheckAction(
            Brarovo.Data.ChequeTask chequeTask,
            ICashRegister device,
            CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // The plugin receives API conversions of the task and extensions, and the host
                // objects are then updated from the returned result below.
                var result = chequeTaskProcessor
                    .BeforeDoCheckAction(
                        chequeTask.ConvertToApi(),
                        new Projector().CreateFrom(device),
                        chequeExtensions.ConvertToApi(),
                        viewManager
                    );

                // A null result leaves the task and extensions exactly as they were.
                if (result != null)
                {
                    // A null or empty CashierName from the plugin keeps the task's existing
                    // cashier name.
                    if (!string.IsNullOrEmpty(result.CashierName))
                    {
                        chequeTask.CashierName = result.CashierName;
                    }
                    if (!string.IsNullOrEmpty(result.CustomerTin))
                    {
                        // The task's CustomerDetailsInfo is replaced by the value CopyWithNewCode
                        // returns, built from the plugin's TIN.
                        chequeTask.CustomerDetailsInfo = chequeTask.CustomerDetailsInfo.CopyWithNewCode(result.CustomerTin);
                    }
                    // A null or empty list is skipped. Otherwise each item's Markup is appended
                    // after any markup already in the extensions, so nothing existing is removed.
                    if (result.BeforeCheque?.Count > 0)
                    {
                        result.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    }
                    if (result.AfterCheque?.Count > 0)
                    {
                        result.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                    }
                    // Any non-null Sales list replaces the task's sales entirely, even an empty
                    // one. For example, a task with 3 sales and a result with 0 items logs "3
                    // items with 0 items" and ends with no sales. A null list leaves the sales
                    // untouched.
                    if (result.Sales != null)
                    {
                        log.Info($"Replacing sales collection of {chequeTask.Sales.Count} items with {result.Sales.Count} items.");
                        // The sales are cleared before the converted items are added, so the
                        // converted items become the task's only sales and are not merged with the
                        // old ones.
                        chequeTask.Sales.Clear();
                        chequeTask.Sales.AddRange(result.Sales.Select(i => i.ConvertToBrarovo()));
                    }
                }
            }
        }

        /// <summary>
        /// Passes the cash remaining before the Z report to the plugin. A separate Projector is
        /// created for each converted argument.
        /// </summary>
        public void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.BeforeZReport(
                    new Projector().CreateFrom(device),
                    cashRest,
                    new Projector().CreateFrom(authUser),
                    pluginViewManager);
            }
        }

        public void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.BeforeXReport(
                    new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser),
                    pluginViewManager);
            }
        }

        public void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.BeforeOpenSession(
                    new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser),
                    pluginViewManager);
            }
        }

        /// <summary>
        /// A no-op: the plugin is not called for FFD 1.1 corrections, and the attribute silences
        /// the unused-parameter warning.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public void BeforeDoFfd11CorrectionAction(Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask correctionTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            // ignore
        }

        /// <summary>
        /// Reports the posted cheque result to the plugin. Nothing the plugin returns is applied
        /// back to the task.
        /// </summary>
        public void AfterDoCheckAction(Brarovo.Data.ChequeTask chequeTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                try
                {
                    chequeTaskProcessor.AfterDoCheckAction(
                        chequeTask.ConvertToApi(),
                        result.ConvertToApi(),
                        new Projector().CreateFrom(device),
                        pluginViewManager);
                }
                catch (InvalidOperationException ex)
                {
                    // Only an InvalidOperationException whose message contains this exact phrase
                    // is logged as a warning and swallowed. Any other InvalidOperationException,
                    // and every other exception type, still reaches the caller.
                    if (ex.Message.Contains("It is background operation"))
                    {
                        log.Warn($"Plugin {PluginName} tried to show UI during background operation, ignoring: {ex.Message}", ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the Z-report outcome together with the authenticated user; the other After
        /// hooks below follow the same convert-and-forward pattern.
        /// </summary>
        public void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.AfterZReport(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    new Projector().CreateFrom(authUser),
                    pluginViewManager);
            }
        }

        public void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.AfterXReport(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    pluginViewManager);
            }
        }

        public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.AfterPayIn(
                    new Projector().CreateFrom(device),
                    sum,
                    result.ConvertToApi(),
                    pluginViewManager);
            }
        }

        public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.AfterPayOut(
                    new Projector().CreateFrom(device),
                    sum,
                    result.ConvertToApi(),
                    pluginViewManager);
            }
        }

        public void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                chequeTaskProcessor.AfterOpenSession(
                    new Projector().CreateFrom(device),
                    result.ConvertToApi(),
                    pluginViewManager);
            }
        }

        /// <summary>
        /// A no-op like BeforeDoFfd11CorrectionAction; the correction result is not passed to the
        /// plugin.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public void AfterDoFfd11CorrectionAction(Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask correctionTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }

    }
}
