/*
 * Prints a plugin's receipt markup, either as a receipt cheque on the given cash register or, when
 * none was given, as a report. It logs the markup after printing.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
    sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter {
        static readonly log4net.ILog Log = Brarovo.Framework.Common.ILoggingFactoryExtensions.GetLogger<PluginPrinter>(LogFactory.Instance);
        private const int LogXmlLongMessageLimit = 100;

        readonly ICashRegister cashRegister;

        public PluginPrinter(ICashRegister cashRegister) {
            this.cashRegister = cashRegister;
        }

        public void Print(ReceiptSlip slip) {
            if (slip == null) {
                throw new ArgumentNullException("slip");
            }

            if (slip.Doc == null) {
                throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));
            }

            // Argument checks come first, so a null slip is reported even on a disposed printer.
            if (Disposed) {
                throw new ObjectDisposedException(nameof(PluginPrinter));
            }

            // Выбираем тег с изображением
            var element = new XElement(slip.Doc);

            // Only the first image element in document order is shortened, and only in the element
            // built for logging; for example, a 5000-character image value becomes "Trimmed: "
            // plus its first 100 characters.
            XElement imageElement = element.Descendants().FirstOrDefault(a => a.Name.LocalName.Equals("image"));
            if (imageElement != null && imageElement.Value.Length > LogXmlLongMessageLimit) {
                imageElement.Value = $"Trimmed: {imageElement.Value.Substring(0, LogXmlLongMessageLimit)}";
            }

            var debugXml = Brarovo.CashServer.Services.ServiceFactory.Instance.Serialization.ToXml(element);

            if (cashRegister == null) {
                // The untrimmed slip.Doc is what gets printed; the log line is written only after
                // the print call returns without throwing.
                PrintManager.Instance.PrintMarkupAsReport(slip.Doc);

                Log.Info($"Print markup as report: {debugXml}");
                return;
            }

            // The original markup goes to the cash register here as well, and the log line follows
            // the call.
            PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.Instance.PrintReceiptCheque(cashRegister, slip.Doc, false), null);

            Log.Info($"Print receipt cheque: {debugXml}");
        }
    }
}
