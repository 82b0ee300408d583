/*
 * Adapts the cash server's cheque-processing hooks to a plugin's remotable cheque task processor.
 * Each hook opens its own PluginViewManager, converts server devices, users, cheques and post
 * results into API form through Projector and the ConvertToApi extensions, forwards the call, and
 * disposes the view manager when the plugin returns or throws. Most hooks only notify the plugin.
 * BeforePayOut lets the plugin change the payout sum through a ref parameter. BeforeDoCheckAction
 * copies the plugin's answer back onto the cheque task and its print extensions. The wrapped
 * processor and its primary flag are fixed when the wrapper is built.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8Preview7.Data;
using IxteMex.Api.V8Preview7.Extensions;
using IxteMex.Api.UI;
using AgentPostResult = Brarovo.Data.AgentPostResult;
using ChequeSale = Brarovo.Data.ChequeSale;
using BrarovoBeforeDoCheckActionResult = IxteMex.Api.Data.Device.BeforeDoCheckActionResult;
using ChequeTask = Brarovo.Data.ChequeTask;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IViewManager = IxteMex.Api.UI.IViewManager;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V8Preview7.Device {
    internal sealed partial class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper {
        /// <summary>
        /// Used only to record when a plugin replaces the sales list of a cheque.
        /// </summary>
        private readonly log4net.ILog log;

        /// <summary>
        /// Plugin name and processor are required. IsPrimary is read once here, so the wrapper
        /// keeps the value the processor reported at construction.
        /// </summary>
        public ChequeTaskProcessorWrapper(
            string pluginName, 
            RemotableChequeTaskProcessor chequeTaskProcessor,
            log4net.ILog log) {

            if (pluginName == null) {
                throw new ArgumentNullException(nameof(pluginName));
            }
            if (chequeTaskProcessor == null) {
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            }

            this.PluginName = pluginName;
            this.IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
            this.log = log;
        }

        public string PluginName { get; }

        public bool IsPrimary { get; }

        public void BeforePayIn(
            ICashRegister device,
            decimal sumToPayIn,
            bool isCloseSession,
            IUser cashier) {

            // The view manager lives only for this one call, and the using block disposes it even
            // when the plugin throws.
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                Projector projector = new Projector();
                chequeTaskProcessor.BeforePayIn(projector.CreateFrom(device), sumToPayIn, isCloseSession, projector.CreateFrom(cashier),
                    viewManager);
            }
        }

        public void BeforePayOut(
            ICashRegister device,
            decimal availableSum,
            ref decimal sumToPayOut,
            bool isCloseSession,
            IUser cashier) {

            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                Projector projector = new Projector();
                // Because sumToPayOut is passed by ref, any value the plugin assigns reaches the
                // caller. For example, the caller asks for 500 and the plugin sets 300, so the
                // caller continues with 300.
                chequeTaskProcessor.BeforePayOut(projector.CreateFrom(device), availableSum, ref sumToPayOut, isCloseSession,
                    projector.CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Lets the plugin edit a cheque before it is printed. The plugin receives converted
        /// copies, and only the fields set in its returned result are written back onto chequeTask
        /// and chequeExtensions.
        /// </summary>
        public void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions) {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay()) {
                BrarovoBeforeDoCheckActionResult result = chequeTaskProcessor.BeforeDoCheckAction(chequeTask.ConvertToApi(),
                    new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);
                // A null result leaves the cheque and its extensions unchanged.
                if (result != null) {
                    // A null or empty name keeps the cashier already on the task.
                    if (!string.IsNullOrEmpty(result.CashierName)) {
                        chequeTask.CashierName = result.CashierName;
                    }
                    if (!string.IsNullOrEmpty(result.CustomerTin)) {
                        chequeTask.CustomerDetailsInfo = chequeTask.CustomerDetailsInfo.CopyWithNewCode(result.CustomerTin);
                    }
                    // Markup from the plugin is appended after any existing BeforeCheque entries,
                    // in the plugin's order, and never replaces them.
                    if (result.BeforeCheque != null && result.BeforeCheque.Count > 0) {
                        result.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    }
                    if (result.AfterCheque != null && result.AfterCheque.Count > 0) {
                        result.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                    }
                    // Any non-null list replaces all sales, including an empty one. If the task
                    // holds 3 sales and the plugin returns 0 items, the cheque is left with no
                    // sales. The log line reads the old count before the assignment.
                    if (result.Sales != null) {
                        this.log.Info($"Replacing sales collection of {chequeTask.Sales.Count} items with {result.Sales.Count} items.");
                        chequeTask.Sales = result.Sales.Select(i => i.ConvertToBrarovo()).ToList();
                    }
                }
            }
        }

        public void BeforeZReport(ICashRegister device, decimal cashRest,
            IUser authUser) {

            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                // A separate Projector is built for each argument. Only its conversion result is
                // passed on.
                chequeTaskProcessor.BeforeZReport(new Projector().CreateFrom(device), cashRest,
                    new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeXReport(ICashRegister device, IUser authUser) {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.BeforeXReport(new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeOpenSession(ICashRegister device,
            IUser authUser) {

            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.BeforeOpenSession(new Projector().CreateFrom(device),
                    new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device) {

            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                // The post result is converted along with the cheque so the plugin sees the
                // outcome of the action it was asked about.
                chequeTaskProcessor.AfterDoCheckAction(chequeTask.ConvertToApi(),
                    result.ConvertToApi(), new Projector().CreateFrom(device), viewManager);
            }
        }

        public void AfterZReport(ICashRegister device, AgentPostResult result,
            IUser authUser) {

            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.AfterZReport(new Projector().CreateFrom(device), result.ConvertToApi(),
                    new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterXReport(ICashRegister device, AgentPostResult result) {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.AfterXReport(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result) {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.AfterPayIn(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result) {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.AfterPayOut(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterOpenSession(ICashRegister device, AgentPostResult result) {
            using (PluginViewManager viewManager = PluginViewManager.CreateInObsoleteWay()) {
                chequeTaskProcessor.AfterOpenSession(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }
    }
}
