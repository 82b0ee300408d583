/*
 * Prints a receipt slip's document through the controller's print manager. It prints the document
 * as a report when no cash register was given, and as a receipt cheque on that register otherwise.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using IxteMex.Api.UI;

namespace IxteMex.Api.V7Preview3
{
	/// <summary>
	/// Принтер, выводящий слип
	/// </summary>
	internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
	{
		public PluginPrinter(ICashRegister cashRegister)
		{
			this.cashRegister = cashRegister;
		}

		public void Print(ReceiptSlip slip)
		{
			if(slip == null)
				throw new ArgumentNullException(nameof(slip));
			if(slip.Doc == null)
				throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));
			// The arguments are checked before the disposed state, so a null slip still raises
			// ArgumentNullException after disposal.
			if(Disposed)
				throw new ObjectDisposedException(nameof(PluginPrinter));
			if (cashRegister == null)
			{
				Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
			}
			else
			{
				PrinterHelper.ContinueWithStandardPrintContinuation(Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false));
			}
		}
	}
}
