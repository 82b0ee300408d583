/*
 * Lets a plugin print a receipt slip: Print checks the slip and its document, refuses once the
 * printer is disposed, and then prints the document either as a report or as a receipt cheque on
 * the cash register given at construction.
 */
using System;
using Brarovo.Data;
using Brarovo.Driver.Printing;
using Brarovo.Framework.Printing;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Api.V7;
using IxteMex.Common.Core;
using IxteMex.Common.Data;
using IxteMex.Controllers.Core;

namespace IxteMex.Api.V8Preview1
{
  /// <summary>
  /// Класс, реализующий <see cref="IReceiptPrinter"/> для плагинов
  /// </summary>
  internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
  {
    public PluginPrinter(CashServer.Services.Data.ICashRegister cashRegister)
    {
      // The register may be null; Print then prints the document as a report.
      this.cashRegister = cashRegister;
    }

    /// <inheritdoc />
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

      // Argument checks come first, so a disposed printer still reports a null slip as an argument
      // error.
      if (Disposed)
      {
        throw new ObjectDisposedException("PluginPrinter");
      }

      if (cashRegister == null)
      {
        // With a register, the document goes to PrintReceiptCheque instead, and the standard print
        // continuation is attached to that result.
        Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
      }
      else
        PrinterHelper.ContinueWithStandardPrintContinuation(
          Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false), null);      
    }
  }
}
