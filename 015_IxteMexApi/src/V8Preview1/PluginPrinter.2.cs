/*
 * Prints a receipt slip's document through the plugin API. Print rejects a null slip, a null
 * document and a disposed printer, in that order. It then sends the document to the cash register
 * given at construction, or to plain report printing when no register was given.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.CashServerUtils;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;

namespace IxteMex.Api.V8Preview1
{
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        /// <summary>
        /// The register may be null. Print checks it on each call to choose the print path, so a
        /// printer built without one only prints reports.
        /// </summary>
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;
        }

        public void Print(ReceiptSlip slip)
        {
            if (slip == null)
                throw new ArgumentNullException("slip");
            if (slip.Doc == null)
                throw new ArgumentException($"{nameof(slip.Doc)} is null.", "slip");

            if (Disposed)
            {
                throw new ObjectDisposedException("PluginPrinter");
            }


            // A null register prints the document as a report. Otherwise it is printed as a
            // receipt cheque on that register, with the standard print continuation attached to
            // the returned task.
            if (cashRegister == null)
            {
                Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
            }
            else
            {
                Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false).ContinueWithStandardPrintContinuation();   
            }
        }
    }
}
