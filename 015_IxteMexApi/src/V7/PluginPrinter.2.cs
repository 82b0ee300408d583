/*
 * Prints the markup document carried by a receipt slip: as a report when the printer was built
 * without a cash register, otherwise as a receipt cheque on that register. The slip, its document
 * and the disposal state are checked before any print call, so a failed check prints nothing.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;

namespace IxteMex.Api.V7
{
    /// <summary>
    /// Реализация <see cref="IReceiptPrinter"/>.
    /// </summary>
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        public PluginPrinter(ICashRegister cashRegister)
        {
            this.cashRegister = cashRegister;
        }

        /// <summary>
        /// Печатает <see cref="ReceiptSlip.Doc"/>.
        /// </summary>
        public void Print(ReceiptSlip slip)
        {
            if (slip == null) throw new ArgumentNullException(nameof(slip));
            if (slip.Doc == null) throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));
            if (Disposed) throw new ObjectDisposedException(nameof(PluginPrinter));

            // The constructor accepts a null register without complaint, and that null selects the
            // report path instead of failing here.
            if (cashRegister == null)
            {
                Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
            }
            else
            {
                // The receipt path passes false to the cheque call and hands its result to the
                // standard print continuation with a null argument.
                Controller.PrintManager
                    .PrintReceiptCheque(cashRegister, slip.Doc, false)
                    .ContinueWithStandardPrintContinuation(null);
            }
        }
    }
}
