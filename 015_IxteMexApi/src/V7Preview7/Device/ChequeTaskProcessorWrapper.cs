/*
 * Adapts server-side cheque and cash-register events to a plugin's cheque task processor, passing
 * each hook straight through. Every method converts server data into the plugin API form, with
 * Projector for devices and users and ConvertToApi for tasks, extensions and results, and then
 * calls the matching processor method. A plugin view manager is created for each call and disposed
 * as soon as that call returns, so no view state outlives a single hook. Only BeforeDoCheckAction
 * and BeforePayOut carry data back to the caller, through the returned result and the ref amount.
 */
using System;
using System.Linq;
using qs = Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.V7Preview7.Data;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal sealed partial class ChequeTaskProcessorWrapper : IxteMex.Api.Devices.ChequeTaskProcessor.IChequeTaskProcessorWrapper
    {
        /// <summary>
        /// Both arguments are required. IsPrimary is read once here, so the wrapper keeps that
        /// value even if the processor's own flag changes later.
        /// </summary>
        public ChequeTaskProcessorWrapper(string pluginName, IxteMex.Api.Devices.IChequeTaskProcessor chequeTaskProcessor)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
            if (chequeTaskProcessor == null) throw new ArgumentNullException(nameof(chequeTaskProcessor));

            PluginName = pluginName;
            IsPrimary = chequeTaskProcessor.IsPrimary;
            this.chequeTaskProcessor = chequeTaskProcessor;
        }

        public string PluginName { get; }
        public bool IsPrimary { get; }

        public void BeforePayIn(qs.ICashRegister device, decimal sumToPayIn, bool isCloseSession, qs.IUser cashier)
        {
            // The using block ties the view manager's lifetime to this one plugin call, and it is
            // disposed even if the plugin throws.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                var projector = new Projector();
                chequeTaskProcessor.BeforePayIn(projector.CreateFrom(device), sumToPayIn, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }

        }

        public void BeforePayOut(qs.ICashRegister device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, qs.IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                var projector = new Projector();
                // sumToPayOut is passed by ref through to the plugin, so any amount the plugin
                // sets becomes the caller's value once this returns. For example, 500 lowered to
                // 300 by the plugin leaves the caller with 300.
                chequeTaskProcessor.BeforePayOut(projector.CreateFrom(device), availableSum, ref sumToPayOut, isCloseSession, projector.CreateFrom(cashier), viewManager);
            }
        }

        public void BeforeDoCheckAction(ChequeTask chequeTask, qs.ICashRegister device, qs.CashRegisterChequeExtensions chequeExtensions)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                Api.Data.Device.BeforeDoCheckActionResult beforeDoCheckActionResult = chequeTaskProcessor.BeforeDoCheckAction(chequeTask.ConvertToApi(), new Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);

                // A null result means the plugin asks for no changes, and the task and extensions
                // are left as they were.
                if (beforeDoCheckActionResult != null)
                {
                    // The cashier name is replaced only by a non-empty value; null or empty keeps
                    // the task's current name.
                    if (!string.IsNullOrEmpty(beforeDoCheckActionResult.CashierName))
                    {
                        chequeTask.CashierName = beforeDoCheckActionResult.CashierName;
                    }


                    // Plugin markup is appended after whatever BeforeCheque already holds, in the
                    // plugin's order, and a null or empty list adds nothing.
                    if (beforeDoCheckActionResult.BeforeCheque != null && beforeDoCheckActionResult.BeforeCheque.Count > 0)
                    {
                        beforeDoCheckActionResult.BeforeCheque.ForEach(d =>
                        {
                            chequeExtensions.BeforeCheque.Add(d.Markup);
                        });
                    }
                    // AfterCheque is extended the same way, so with two existing entries and one
                    // returned, the list ends with three.
                    if (beforeDoCheckActionResult.AfterCheque != null && beforeDoCheckActionResult.AfterCheque.Count > 0)
                    {
                        beforeDoCheckActionResult.AfterCheque.ForEach(d =>
                        {
                            chequeExtensions.AfterCheque.Add(d.Markup);
                        });
                    }
                }
            }
        }

        public void BeforeZReport(qs.ICashRegister device, decimal cashRest, qs.IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // cashRest is handed over unchanged; only the device and the authorising user need
                // projecting.
                chequeTaskProcessor.BeforeZReport(new Projector().CreateFrom(device), cashRest, new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeXReport(qs.ICashRegister device, qs.IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                chequeTaskProcessor.BeforeXReport(new Projector().CreateFrom(device), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeOpenSession(qs.ICashRegister device, qs.IUser authUser)
        {
        }

        public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, qs.ICashRegister device)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // After-hooks only report to the plugin: it gets the converted result, and the
                // call's outcome is not used here.
                chequeTaskProcessor.AfterDoCheckAction(chequeTask.ConvertToApi(), result.ConvertToApi(), new Projector().CreateFrom(device), viewManager);
            }
        }

        public void AfterZReport(qs.ICashRegister device, AgentPostResult result, qs.IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                chequeTaskProcessor.AfterZReport(new Projector().CreateFrom(device), result.ConvertToApi(), new Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterXReport(qs.ICashRegister device, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                chequeTaskProcessor.AfterXReport(new Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayIn(qs.ICashRegister device, decimal sum, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                chequeTaskProcessor.AfterPayIn(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayOut(qs.ICashRegister device, decimal sum, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                chequeTaskProcessor.AfterPayOut(new Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterOpenSession(qs.ICashRegister device, AgentPostResult result)
        {
        }
    }
}
