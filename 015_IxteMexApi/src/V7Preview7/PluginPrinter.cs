/*
 * Prints receipt slips for plugins: with no cash register it prints the document as a report,
 * otherwise it prints it as a receipt cheque on that register and hands the result to the standard
 * print continuation.
 */
using System;

using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Common.Core;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V7Preview7
{
    /// <summary>
    /// Класс, представляющий плагин-принтер.
    /// </summary>
    sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;
        }

        #region IReceiptPrinter Members

        public void Print(ReceiptSlip slip)
        {
            // Arguments are checked before the disposed state, so a null slip or document is
            // reported even on a disposed printer.
            if (null == slip) throw new ArgumentNullException("slip");
            if (null == slip.Doc)
                throw new ArgumentException(string.Format("{0} is null.", "slip.Doc"), "slip");

            if (Disposed)
                throw new ObjectDisposedException("PluginPrinter");

            if (null == cashRegister)
            {
                Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
            }
            else
            {
                PrinterHelper.ContinueWithStandardPrintContinuation(Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false));
            }
        }

        #endregion
    }
}
