/*
 * Prints a receipt slip from a plug-in. It checks the slip and disposal state, logs a copy of the
 * markup with its image shortened, and prints as a report when no cash register is set, otherwise
 * as a receipt cheque on that register.
 */
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using log4net;
using System;
using System.Xml.Linq;

namespace IxteMex.Api.V10 {
	internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter {
		private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginPrinter>();

		public PluginPrinter(ICashRegister cashRegister) {
			this.cashRegister = cashRegister;
		}

		public void Print(ReceiptSlip slip)
		{
			if (slip == null)
				throw new ArgumentNullException(nameof(slip));
			if(slip.Doc==null)
				throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));

			if(Disposed)
				throw new ObjectDisposedException(nameof(PluginPrinter));

			// The copy keeps the trimming below out of slip.Doc, which is what the printer
			// receives.
			var docXml = new XElement(slip.Doc);
			var image = docXml.Descendants().FirstOrDefault(a => a.Name.LocalName.Equals("image"));

			if (image != null) {
				// Only the first image element is shortened: if the limit were 100, a
				// 5000-character value is logged as "Trimmed: " plus its first 100 characters, and
				// a shorter value is kept whole after the prefix.
				image.Value = $"Trimmed: {image.Value.Substring(0, Math.Min(image.Value.Length, LogXmlLongMessageLimit))}";
			}

			var serializedDocXml = ServiceFactory.Instance.Serialization.ToXml(docXml);

			// With no cash register, the markup is printed as a report instead of a receipt
			// cheque.
			if (cashRegister == null) {
				PrintManager.Instance.PrintMarkupAsReport(slip.Doc);
				Log.Info($"Print markup as report: {serializedDocXml}");
			} else {
				
				PrinterHelper.ContinueWithStandardPrintContinuation(
					PrintManager.Instance.PrintReceiptCheque(cashRegister, slip.Doc, false), 
					null);
				// The log entry is written after the print call has been issued.
				Log.Info($"Print receipt cheque: {serializedDocXml}");
			}
		}

	}
}
