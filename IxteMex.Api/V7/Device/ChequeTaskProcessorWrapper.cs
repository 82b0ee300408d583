/*
 * Adapts a plugin's V7 cheque task processor so the host can call it before and after cash
 * operations: pay-in, pay-out, cheque printing, and X and Z reports. Each hook converts host
 * objects to API form with Projector or ConvertToApi. It then opens a PluginViewManager over the
 * progress-bar callback for the length of the plugin call and disposes it when the call ends. Only
 * BeforeDoCheckAction copies plugin output back into host objects: the cashier name, extra markup
 * blocks and replacement sales lines. The session-open and correction hooks do nothing, and
 * AfterDoCheckAction ignores one kind of UI error raised in background work.
 */
extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.UI;

using IxteMex.Api.V7.Extensions;
using CashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using ChequeTaskProcessor = IxteMex.Api.Devices.ChequeTaskProcessor;
using FfdTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using Projector = IxteMex.Api.V7.Data.Projector;
using User = Brarovo.CashServer.Services.Data.IUser;
using Brarovo.Data;
using System.Linq;

namespace IxteMex.Api.V7.Device
{
    internal sealed class ChequeTaskProcessorWrapper : IxteMex.Api.Devices.ChequeTaskProcessor.IChequeTaskProcessorWrapper
    {
        private readonly IxteMexApiV7::IxteMex.Api.Devices.IChequeTaskProcessor chequeTaskProcessor;
        private readonly log4net.ILog log;

        /// <summary>
        /// pluginName and the processor are required; log is stored without a check and is used
        /// only by BeforeDoCheckAction and AfterDoCheckAction.
        /// </summary>
        public ChequeTaskProcessorWrapper(string pluginName, IxteMexApiV7::IxteMex.Api.Devices.IChequeTaskProcessor chequeTaskProcessor, log4net.ILog log)
        {
            if (pluginName == null)
                throw new ArgumentNullException("pluginName");
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");
            PluginName = pluginName;
            // IsPrimary is read once here, so the wrapper keeps the value the processor reported
            // at construction.
            IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
        }

        public string PluginName { get; }

        public bool IsPrimary { get; }

        public void BeforePayIn(CashRegister device, decimal sumToPayIn, bool isCloseSession, User cashier, Action<string> changeProgressBarMessage)
        {
            // The view manager exists only while the plugin call runs; the using block disposes it
            // whether the call returns or throws.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayIn(projector.CreateFrom(device), sumToPayIn, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// sumToPayOut is passed by ref straight through to the plugin, so any amount the plugin
        /// writes is what the host caller sees afterwards.
        /// </summary>
        public void BeforePayOut(CashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, User cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayOut(projector.CreateFrom(device), availableSum, ref sumToPayOut, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }
        }

        public void BeforeDoCheckAction(Brarovo.Data.ChequeTask chequeTask, CashRegister device,
            CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // The plugin receives converted forms of the task and extensions, and the fields
                // below are written back by hand from its result.
                var result = chequeTaskProcessor.BeforeDoCheckAction(chequeTask.ConvertToApi(), new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);
                // A null result means the plugin asks for no changes, and the task and extensions
                // stay as they were.
                if (result != null)
                {
                    // A null or empty name keeps the task's current cashier.
                    if (!string.IsNullOrEmpty(result.CashierName))
                    {
                        chequeTask.CashierName = result.CashierName;
                    }

                    // Only each entry's Markup is kept, and it is appended after any blocks
                    // already in chequeExtensions.
                    if (result.BeforeCheque != null && result.BeforeCheque.Any())
                        result.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));

                    if (result.AfterCheque != null && result.AfterCheque.Any())
                        result.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));


                    // Any non-null Sales list replaces the whole collection, and an empty list
                    // clears it. For example, a task with 3 sales and a result with 2 logs "3
                    // items with 2 items" and ends with the 2 converted items.
                    if (result.Sales != null)
                    {
                        log.Info($"Replacing sales collection of { chequeTask.Sales.Count } items with { result.Sales.Count } items.");
                        chequeTask.Sales.Clear();
                        chequeTask.Sales.AddRange(result.Sales.Select(i => i.ConvertToBrarovo()));
                    }
                }
            }
        }

        public void BeforeZReport(CashRegister device, decimal cashRest, User authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                // Device and user are projected the same way as in the pay-in hooks, but each with
                // its own new Projector.
                chequeTaskProcessor.BeforeZReport(new Projector().CreateFrom(device), cashRest, new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeXReport(CashRegister device, User authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                chequeTaskProcessor.BeforeXReport(new Projector().CreateFrom(device), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Nothing is forwarded here or in BeforeDoFfd11CorrectionAction, so the plugin never sees
        /// session opening or correction tasks beforehand.
        /// </summary>
        public void BeforeOpenSession(CashRegister device, User authUser, Action<string> changeProgressBarMessage)
        {
        }

        public void BeforeDoFfd11CorrectionAction(FfdTask correctionTask, CashRegister device, CashRegisterChequeExtensions chequeExtensions,
            Action<string> changeProgressBarMessage)
        {
        }

        public void AfterDoCheckAction(Brarovo.Data.ChequeTask chequeTask, Brarovo.Data.AgentPostResult result,
            CashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                try
                {
                    // The plugin is notified after the cheque has been processed, with the agent's
                    // post result converted to API form.
                    chequeTaskProcessor.AfterDoCheckAction(chequeTask.ConvertToApi(), result.ConvertToApi(), new Projector().CreateFrom(device), viewManager);
                }
                catch (InvalidOperationException ioe)
                {
                    // The check matches on the message text. Any other InvalidOperationException
                    // is rethrown with its stack intact, as is any other exception type.
                    if (ioe.Message.Contains("It is background operation"))
                    {
                        log.Warn($"Plugin {PluginName} tried to show UI during background operation, ignoring: {ioe.Message}", ioe);
                        // Returning here still disposes the view manager through the using block.
                        return;
                    }
                    throw;
                }
            }
        }

        public void AfterZReport(CashRegister device, Brarovo.Data.AgentPostResult result, User authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterZReport(new Projector().CreateFrom(device), result.ConvertToApi(), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterXReport(CashRegister device, Brarovo.Data.AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterXReport(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayIn(CashRegister device, decimal sum, Brarovo.Data.AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterPayIn(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayOut(CashRegister device, decimal sum, Brarovo.Data.AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterPayOut(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Like AfterDoFfd11CorrectionAction below, this hook is empty, so the plugin is not told
        /// about session opening or corrections.
        /// </summary>
        public void AfterOpenSession(CashRegister device, Brarovo.Data.AgentPostResult result, Action<string> changeProgressBarMessage)
        {
        }

        public void AfterDoFfd11CorrectionAction(FfdTask correctionTask, Brarovo.Data.AgentPostResult result, CashRegister device, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token,
           Action<string> changeProgressBarMessage)
        {
        }
    }
}
