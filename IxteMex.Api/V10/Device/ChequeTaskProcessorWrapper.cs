/*
 * Adapts the server's cheque and cash-session hooks to a V10 cheque task processor supplied by a
 * plugin. Each hook turns the server's device, user and task objects into API forms with a
 * Projector or ConvertToApi. It wraps the optional progress callback in a PluginViewManager that
 * is disposed when the call returns, then forwards the call. The before-cheque and
 * before-correction hooks also merge the plugin's result back into the task and cheque extensions
 * the caller passed in, so the caller sees the changes through its own objects. The after hooks
 * forward the posted result, except the two after-cheque hooks, which make no plugin call.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Devices;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using ChequeTask = Brarovo.Data.ChequeTask;
using ChequeSale = IxteMex.Api.Data.Device.Tasks.ChequeSale;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;

namespace IxteMex.Api.V10.Device
{
    internal sealed partial class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
    {
        private readonly ILog log;
        private readonly IPluginHost plugin;
        /// <summary>
        /// The plugin-side processor that every forwarding hook calls; its answers come back as API
        /// types and are turned into server types with ConvertToBrarovo.
        /// </summary>
        private readonly IRemotableChequeTaskProcessor chequeTaskProcessor;

        /// <summary>
        /// Throws ArgumentNullException for a null pluginName, processor or plugin host; IsPrimary
        /// is read from the processor once here and stored, so the wrapper keeps that value for its
        /// whole life.
        /// </summary>
        public ChequeTaskProcessorWrapper(string pluginName, IRemotableChequeTaskProcessor chequeTaskProcessor, ILog log, IPluginHost plugin)
        {
            if (pluginName == null)
                throw new ArgumentNullException("pluginName");
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException("chequeTaskProcessor");
            if (plugin == null)
                throw new ArgumentNullException("plugin");
            PluginName = pluginName;
            IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
            this.plugin = plugin;
        }

        public string PluginName { get; }

        /// <summary>
        /// Snapshot of the processor's IsPrimary taken in the constructor, not a live read.
        /// </summary>
        public bool IsPrimary { get; }

        #region Event handlers

        /// <summary>
        /// Forwards the pay-in amount and the session-close flag unchanged; one Projector builds
        /// both the device and the cashier projections.
        /// </summary>
        public void BeforePayIn(ICashRegister device, decimal sumToPayIn, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // With a null progress callback the plugin receives a null view manager; otherwise the
            // manager is disposed when this block ends, after the plugin call returns, and a using
            // block over null does nothing.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayIn(
                    projector.CreateFrom(device), sumToPayIn, isCloseSession, projector.CreateFrom(cashier),
                    viewManager);
            }
        }

        /// <summary>
        /// sumToPayOut goes to the plugin by ref, so the value the plugin leaves in it becomes the
        /// caller's pay-out amount: if the plugin lowers 500 to 300, the caller's variable reads
        /// 300 after the call.
        /// </summary>
        public void BeforePayOut(ICashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayOut(
                    projector.CreateFrom(device), availableSum, ref sumToPayOut, isCloseSession,
                    projector.CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Sends API forms of the cheque and its extensions to the plugin, then applies the
        /// returned result to the original chequeTask and chequeExtensions; a null result leaves
        /// both as they were.
        /// </summary>
        public void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The plugin receives converted forms of the task and extensions, and its changes
                // reach the server only through the fields of this result, which are merged below.
                var beforeChequeActionResult = chequeTaskProcessor.BeforeDoChequeAction(chequeTask.ConvertToApi(), new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);
                if (beforeChequeActionResult != null)
                {
                    // A null or empty cashier name in the result means no change; only a non-empty
                    // name overwrites the task's cashier.
                    if (!string.IsNullOrEmpty(beforeChequeActionResult.CashierName))
                    {
                        chequeTask.CashierName = beforeChequeActionResult.CashierName;
                    }
                    // A non-empty TIN produces a new customer details object via CopyWithNewCode
                    // on the current one, and that new object is assigned back to the task.
                    if (!string.IsNullOrEmpty(beforeChequeActionResult.CustomerTin))
                    {
                        chequeTask.CustomerDetailsInfo = chequeTask
                            .CustomerDetailsInfo
                            .CopyWithNewCode(beforeChequeActionResult.CustomerTin);
                    }
                    // Markup is appended, not substituted: existing before-cheque lines stay and
                    // the plugin's entries follow in the order returned; a null or empty list adds
                    // nothing.
                    if (beforeChequeActionResult.BeforeCheque != null &&
                        beforeChequeActionResult.BeforeCheque.Count != 0)
                    {
                        beforeChequeActionResult.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    }

                    // Same append rule for the text printed after the cheque.
                    if (beforeChequeActionResult.AfterCheque != null &&
                        beforeChequeActionResult.AfterCheque.Count != 0)
                    {
                        beforeChequeActionResult.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                    }

                    // Unlike the markup, sales are replaced outright whenever the list is
                    // non-null, even if it is empty. For example, a task with 3 sales and a
                    // returned list of 2 ends with just those 2 converted items, and an empty list
                    // leaves the cheque with no sales.
                    if (beforeChequeActionResult.Sales != null)
                    {
                        // Logged before Clear so the old count is still available for the message.
                        log.Info($"Replacing sales collection of {chequeTask.Sales.Count} items with {beforeChequeActionResult.Sales.Count} items.");
                        // Clearing and refilling keeps the same Sales list instance on the task
                        // instead of assigning a new one.
                        chequeTask.Sales.Clear();
                        chequeTask.Sales.AddRange(beforeChequeActionResult.Sales.Select(i => i.ConvertToBrarovo()));
                    }

                    // A non-null FiscalTags collection replaces the task's collection by
                    // assignment. The log uses ?. and ?? because the task may have no collection
                    // yet, which is logged as 0 items.
                    if (beforeChequeActionResult.FiscalTags != null)
                    {
                        log.Info($"Replacing FiscalTags collection of {chequeTask.FiscalTags?.Count ?? 0} items with {beforeChequeActionResult.FiscalTags.Count} items.");
                        chequeTask.FiscalTags = beforeChequeActionResult.FiscalTags.ConvertToBrarovo();
                    }
                }
            }
        }

        /// <summary>
        /// Passes the cash rest figure through unchanged; the device and the user are projected by
        /// two separate Projector instances.
        /// </summary>
        public void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.BeforeZReport(new Projector().CreateFrom(device), cashRest, new Projector().CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Forwards the X report request with projected device and user; nothing comes back from
        /// the plugin.
        /// </summary>
        public void BeforeXReport(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.BeforeXReport(new Projector().CreateFrom(device), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Forwards session opening with projected device and user; nothing comes back from the
        /// plugin.
        /// </summary>
        public void BeforeOpenSession(ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.BeforeOpenSession(new Projector().CreateFrom(device), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Mirrors BeforeDoCheckAction for an FFD 1.1 correction task with the same merge rules: a
        /// non-empty cashier name or TIN overwrites, sales and fiscal tags are replaced when
        /// non-null, and before/after markup is appended.
        /// </summary>
        public void BeforeDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                var beforeChequeActionResult = chequeTaskProcessor.BeforeDoFfd11CorrectionAction(correctionTask.ConvertToApi(), new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);
                if (beforeChequeActionResult != null)
                {
                    if (!string.IsNullOrEmpty(beforeChequeActionResult.CashierName))
                    {
                        correctionTask.CashierName = beforeChequeActionResult.CashierName;
                    }
                    if (!string.IsNullOrEmpty(beforeChequeActionResult.CustomerTin))
                    {
                        correctionTask.CustomerDetailsInfo = correctionTask
                            .CustomerDetailsInfo.CopyWithNewCode(beforeChequeActionResult.CustomerTin);
                    }
                    // Here sales are replaced before the markup is appended; the steps change
                    // different objects, so this order gives the same outcome as in
                    // BeforeDoCheckAction.
                    if (beforeChequeActionResult.Sales != null)
                    {
                        log.Info($"Replacing sales collection of {correctionTask.Sales.Count} items with {beforeChequeActionResult.Sales.Count} items.");
                        correctionTask.Sales.Clear();
                        correctionTask.Sales.AddRange(beforeChequeActionResult.Sales.Select(i => i.ConvertToBrarovo()));
                    }
                    if (beforeChequeActionResult.BeforeCheque != null &&
                        beforeChequeActionResult.BeforeCheque.Count != 0)
                    {
                        beforeChequeActionResult.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    }

                    if (beforeChequeActionResult.AfterCheque != null &&
                        beforeChequeActionResult.AfterCheque.Count != 0)
                    {
                        beforeChequeActionResult.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                    }

                    if (beforeChequeActionResult.FiscalTags != null)
                    {
                        log.Info($"Replacing FiscalTags collection of {correctionTask.FiscalTags?.Count ?? 0} items with {beforeChequeActionResult.FiscalTags.Count} items.");
                        correctionTask.FiscalTags = beforeChequeActionResult.FiscalTags.ConvertToBrarovo();
                    }
                }
            }
        }

        /// <summary>
        /// Converts the server's post result to the API form before handing it over; nothing from
        /// the plugin is read back into the server.
        /// </summary>
        public void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterZReport(new Projector().CreateFrom(device), result.ConvertToApi(), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        /// <summary>
        /// Same shape as AfterZReport but without a user argument.
        /// </summary>
        public void AfterXReport(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterXReport(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Passes the paid-in sum and the converted post result; nothing is read back.
        /// </summary>
        public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterPayIn(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Passes the paid-out sum and the converted post result; nothing is read back.
        /// </summary>
        public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterPayOut(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// Reports the outcome of opening a session to the plugin; nothing is read back.
        /// </summary>
        public void AfterOpenSession(ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                chequeTaskProcessor.AfterOpenSession(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        /// <summary>
        /// V10's cheque task processor has no hook after a cheque (as V9's and the previews'): a printed
        /// cheque is not passed to the plugin, as V8 does not pass FFD 1.1 corrections.
        /// </summary>
        public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }

        /// <summary>
        /// As with AfterDoCheckAction, the correction task, post result, lock token and progress
        /// callback are accepted and dropped; no plugin call is made.
        /// </summary>
        public void AfterDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, AgentPostResult result, ICashRegister device, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // ignore
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Returns null when there is no progress callback; otherwise it returns a
        /// PluginViewManager built on the callback with false as its second argument, which the
        /// calling hook must dispose.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            return changeProgressBarMessage == null ?
                null : new PluginViewManager(changeProgressBarMessage, false);
        }

        #endregion
    }
}
