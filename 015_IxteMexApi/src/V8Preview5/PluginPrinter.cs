/*
 * Prints a receipt slip's document. It prints a receipt cheque on the cash register given at
 * construction, or a markup report when no register was given.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Cheques;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V8Preview5
{
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;
        }


        /// <exception cref="T:System.ArgumentNullException"><paramref name="slip" /> is <see langword="null" />.</exception>
        /// <exception cref="T:System.ArgumentException"><see cref="T:IxteMex.Api.Data.Cheques.ReceiptSlip.Doc" /> is <see langword="null" />.</exception>
        public void Print(ReceiptSlip slip)
        {
            if (slip == null)
            {
                throw new ArgumentNullException("slip");
            }
            if (slip.Doc == null)
            {
                throw new ArgumentException(String.Format("{0} is null.", nameof(slip.Doc)), "slip");
            }
            // The argument checks run before the disposal check, so a null slip raises
            // ArgumentNullException even when the printer is disposed.
            if (Disposed)
            {
                throw new ObjectDisposedException(typeof(PluginPrinter).Name);
            }
            // The constructor accepts a null register, and a null register selects report printing
            // instead of an error.
            if (cashRegister == null)
            {
                Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
                return;
            }
            // The print call's result goes to ContinueWithStandardPrintContinuation and is not
            // returned to the caller.
            Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false).ContinueWithStandardPrintContinuation();
        }
    }
}
