/*
 * Adapts a cheque task processor plugin to the cash server's interface. Each hook converts the
 * server's cheque task, register, user or post result into API objects and calls the matching
 * method on the wrapped processor. A view manager is created just for that call and disposed
 * afterwards. Only BeforeDoCheckAction reads anything back: it copies a non-empty cashier name
 * onto the cheque task and appends returned document markup to the cheque extensions. The other
 * hooks ignore what the processor does. The Editable and Readonly subclasses add pay-in and
 * pay-out hooks on top of these.
 */
#region

using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview3.Extensions;
using PrintDocument = IxteMex.Api.Data.Print.Document;

#endregion

namespace IxteMex.Api.V7Preview3.Device.ChequeTaskProcessor
{
	internal class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
    {
        /// <summary>
        /// Set once in the constructor and checked for null there, so the hook methods call it
        /// without further checks.
        /// </summary>
        private readonly IChequeTaskProcessor chequeTaskProcessor;

        public ChequeTaskProcessorWrapper(IChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            this.chequeTaskProcessor = chequeTaskProcessor;
        }

        public void BeforeDoCheckAction(ChequeTask chequeTask, ICashRegister device, CashRegisterChequeExtensions chequeExtensions)
        {
            // A fresh view manager is made for each call and disposed by the using block as soon
            // as the processor returns, so it is only valid during that call.
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                var beforeDoCheckActionResult = this.chequeTaskProcessor.BeforeDoCheckAction(chequeTask.ConvertToApi(),
                    new Data.Projector().CreateFrom(device), chequeExtensions.ConvertToApi(), viewManager);
                // A null result means the processor asked for no changes, and the task and
                // extensions are left as they were.
                if (beforeDoCheckActionResult != null)
                {
                    // A null or empty name keeps the cashier already on the task; only a non-empty
                    // name replaces it.
                    if (!string.IsNullOrEmpty(beforeDoCheckActionResult.CashierName))
                        chequeTask.CashierName = beforeDoCheckActionResult.CashierName;
                    // Markup is appended after any entries the extensions already hold, in the
                    // order the processor returned the documents. For example, two existing
                    // entries plus three returned documents give five. The null check prevents a
                    // call on a missing list; the count check only skips an empty loop.
                    if (beforeDoCheckActionResult.BeforeCheque != null && beforeDoCheckActionResult.BeforeCheque.Count > 0)
                        beforeDoCheckActionResult.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
                    if (beforeDoCheckActionResult.AfterCheque != null && beforeDoCheckActionResult.AfterCheque.Count > 0)
                        beforeDoCheckActionResult.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
                }
            }
        }

        public void BeforeZReport(ICashRegister device, decimal cashRest, IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.BeforeZReport(new Data.Projector().CreateFrom(device), cashRest, new Data.Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void BeforeXReport(ICashRegister device, IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.BeforeXReport(new Data.Projector().CreateFrom(device), new Data.Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, ICashRegister device)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // The post result is converted and passed in, but nothing is read back, so the
                // after-hooks only notify the processor.
                this.chequeTaskProcessor.AfterDoCheckAction(chequeTask.ConvertToApi(), result.ConvertToApi(),
                    new Data.Projector().CreateFrom(device), viewManager);
            }
        }

        public void AfterZReport(ICashRegister device, AgentPostResult result, IUser authUser)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.AfterZReport(new Data.Projector().CreateFrom(device), result.ConvertToApi(),
                    new Data.Projector().CreateFrom(authUser), viewManager);
            }
        }

        public void AfterXReport(ICashRegister device, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.AfterXReport(new Data.Projector().CreateFrom(device), result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayIn(ICashRegister device, decimal sum, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.AfterPayIn(new Data.Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }

        public void AfterPayOut(ICashRegister device, decimal sum, AgentPostResult result)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.chequeTaskProcessor.AfterPayOut(new Data.Projector().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
            }
        }
    }
}
