/*
 * Adds pay-in and pay-out hooks for a processor that only observes amounts. The sum and the
 * close-session flag go to the processor by value and nothing is read back, so the caller's amount
 * stays as it was.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.UI;
using IxteMex.Api.V7Preview3.Extensions;

namespace IxteMex.Api.V7Preview3.Device.ChequeTaskProcessor
{
    internal sealed class ReadonlyChequeTaskProcessorWrapper : ChequeTaskProcessorWrapper, IReadonlyChequeTaskProcessorWrapper
    {
        /// <summary>
        /// The same instance as the base processor, kept under its read-only interface for the two
        /// pay hooks.
        /// </summary>
        private readonly IReadonlyChequeTaskProcessor readonlyChequeTaskProcessor;

        public ReadonlyChequeTaskProcessorWrapper(IReadonlyChequeTaskProcessor readonlyChequeTaskProcessor) : base(readonlyChequeTaskProcessor)
        {
            if (readonlyChequeTaskProcessor == null)
            {
                throw new ArgumentNullException("readonlyChequeTaskProcessor");
            }

            this.readonlyChequeTaskProcessor = readonlyChequeTaskProcessor;
        }

        public void BeforePayIn(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.readonlyChequeTaskProcessor.BeforePayIn(new Data.Projector().CreateFrom(device), sum, isCloseSession,
                    new Data.Projector().CreateFrom(cashier), viewManager);
            }
        }

        /// <summary>
        /// Unlike the editable variant, pay-out here carries isCloseSession rather than having a
        /// separate session-closed hook.
        /// </summary>
        public void BeforePayOut(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier)
        {
            using (var viewManager = PluginViewManager.CreateInObsoleteWay())
            {
                this.readonlyChequeTaskProcessor.BeforePayOut(new Data.Projector().CreateFrom(device), sum, isCloseSession,
                    new Data.Projector().CreateFrom(cashier), viewManager);
            }
        }
    }
}
