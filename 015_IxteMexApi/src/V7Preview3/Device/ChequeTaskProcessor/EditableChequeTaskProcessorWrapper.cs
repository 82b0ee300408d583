/*
 * Extends the base hooks with pay-in and pay-out hooks for a processor of the editable kind. Each
 * hook projects the register and cashier, calls the processor inside a per-call view manager, and
 * disposes the view manager afterwards.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview3.Extensions;

namespace IxteMex.Api.V7Preview3.Device.ChequeTaskProcessor
{
    internal sealed class EditableChequeTaskProcessorWrapper : ChequeTaskProcessorWrapper, IEditableChequeTaskProcessorWrapper
    {
        /// <summary>
        /// Holds the same object the base class wraps, typed as the editable interface so that the
        /// pay hooks added here can reach it.
        /// </summary>
        private readonly IEditableChequeTaskProcessor editableChequeTaskProcessor;

        public EditableChequeTaskProcessorWrapper(IEditableChequeTaskProcessor editableChequeTaskProcessor) : base(editableChequeTaskProcessor)
        {
            if (editableChequeTaskProcessor == null)
            {
                throw new ArgumentNullException("editableChequeTaskProcessor");
            }

            this.editableChequeTaskProcessor = editableChequeTaskProcessor;
        }

        public void BeforePayIn(ICashRegister device, ref decimal sum,bool isCloseSession, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.editableChequeTaskProcessor.BeforePayIn(new Data.Projector().CreateFrom(device), sum, isCloseSession,
                    new Data.Projector().CreateFrom(cashier), viewManager);
            }
        }

        public void BeforePayOut(ICashRegister device, ref decimal sum, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.editableChequeTaskProcessor.BeforePayOut(new Data.Projector().CreateFrom(device), sum,
                    new Data.Projector().CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Here a pay-out with the session closed has its own hook, whereas the read-only variant
        /// passes an isCloseSession flag to BeforePayOut instead.
        /// </summary>
        public void BeforePayOutSessionClosed(ICashRegister device, decimal opeationSum, ref decimal estimatedSum, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                // estimatedSum is passed by reference, so any value the processor writes into it
                // is what the caller sees after return; opeationSum goes by value.
                this.editableChequeTaskProcessor.BeforePayOutSessionClosed(new Data.Projector().CreateFrom(device), opeationSum,
                    ref estimatedSum, new Data.Projector().CreateFrom(cashier), viewManager);
            }
        }
    }
}
