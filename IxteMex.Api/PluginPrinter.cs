/*
 * Plugins of API V4, V5 and V6 can print a markup document through this one remotable object. Each
 * version's Print unwraps the slip's XML and passes it to a shared Print. That method sends it to
 * the print manager either as a report or as a receipt cheque on the given cash register.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Xml.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Controllers.Core;
using IxteMex.Common.Core;

namespace IxteMex.Api
{
    internal sealed class PluginPrinter : MarshalByRefObject, IDisposable, IPluginPrinter, IxteMexApiV4::IxteMex.Api.V4.IReceiptPrinter, IxteMexApiV5::IxteMex.Api.V5.IReceiptPrinter, IxteMexApiV6::IxteMex.Api.V6.IReceiptPrinter
    {
        // with an infinite initial lease time
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        private readonly ICashRegister cashRegister;
        private bool disposed;

        /// <summary>
        /// cashRegister may be null; Print then prints the markup as a report instead of a receipt
        /// cheque.
        /// </summary>
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;
        }

        void IxteMexApiV4::IxteMex.Api.V4.IReceiptPrinter.Print(IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.ReceiptSlip slip)
        {
            Print(slip.Doc);
        }

        void IxteMexApiV5::IxteMex.Api.V5.IReceiptPrinter.Print(IxteMexApiV5::IxteMex.Api.V5.Data.Cheques.ReceiptSlip slip)
        {
            Print(slip.Doc);
        }

        void IxteMexApiV6::IxteMex.Api.V6.IReceiptPrinter.Print(IxteMexApiV6::IxteMex.Api.Data.Cheques.ReceiptSlip slip)
        {
            Print(slip.Doc);
        }

        private void Print(XElement doc)
        {
            // A null document throws ArgumentNullException even after disposal, since it is
            // checked first.
            if (doc == null) throw new ArgumentNullException("doc");
            if (disposed) throw new ObjectDisposedException("PluginPrinter");

            if (cashRegister == null)
            {
                Controller.PrintManager.PrintMarkupAsReport(doc);
            }
            else
            {
                // The receipt goes to this register, and ContinueWithStandardPrintContinuation is
                // attached to the result of PrintReceiptCheque.
                Controller.PrintManager.PrintReceiptCheque(cashRegister, doc).
                          ContinueWithStandardPrintContinuation();
            }
        }

        /// <summary>
        /// See <see cref="IDisposable.Dispose"/>().
        /// </summary>
        public void Dispose()
        {
            // Only the flag changes; later Print calls throw ObjectDisposedException.
            disposed = true;
        }
    }
}
