/*
 * Lets an add-on print a receipt slip's document, either through a given cash register or, when
 * none was supplied, as a report through the shared print manager.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Common.Core;
using IxteMex.Api.Print;
using System;

namespace IxteMex.Api.V7
{
	using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
	internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
	{
		private readonly ICashRegister cashRegister;

		/// <summary>
		/// A null cash register is accepted here and makes Print take the report path.
		/// </summary>
		public PluginPrinter(ICashRegister cashRegister)
		{
			this.cashRegister = cashRegister;
		}

		public void Print(ReceiptSlip slip)
		{
			if (slip == null)
			{
				throw new ArgumentNullException(nameof(slip));
			}

			if (slip.Doc == null)
				throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));

			// Checked only after the arguments, so a null slip or document still throws an
			// argument exception even once disposed.
			if (Disposed)
				throw new ObjectDisposedException("PluginPrinter");
			if (cashRegister == null)
				PrintManager.Instance.PrintMarkupAsReport(slip.Doc);
			else
				PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.Instance.PrintReceiptCheque(cashRegister, slip.Doc, false));
		}
	}
}
