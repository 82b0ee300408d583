/*
 * Prints a plugin-supplied slip and logs its markup. After checking the slip and the disposal
 * state, it takes a copy of the document and trims the first image element's text for logging. The
 * original slip.Doc is what actually gets printed. With no cash register, the markup is printed as
 * a report. Otherwise it is sent as a receipt cheque with the standard print continuation.
 */
extern alias IxteMexApiV10;
using System.Linq;
using Brarovo.Framework.Common;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using IxteMexApiV10::IxteMex.Api.Data.Cheques;
using IxteMex.Api.Print;
using IxteMex.Api.Extensions;
using IxteMex.Common.Core;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Печатающий объект плагина.
    /// </summary>
    internal sealed class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginPrinter>();

        /// <summary>How many characters of a slip's image the log keeps (as V10's).</summary>
        private const int LogXmlLongMessageLimit = 100;

        /// <summary>
        /// May be null, which switches Print to report mode.
        /// </summary>
        private readonly ICashRegister cashRegister;

        public PluginPrinter(ICashRegister cashRegister) {
            this.cashRegister = cashRegister;
        }

        public void Print(ReceiptSlip slip) {
            if (slip == null) {
                throw new System.ArgumentNullException(nameof(slip));
            }

            if (slip.Doc == null) {
                throw new System.ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));
            }

            // Disposed comes from the base class, so calls after disconnection fail.
            if (Disposed) {
                throw new System.ObjectDisposedException(nameof(PluginPrinter));
            }

            // The XElement copy constructor makes a deep copy, so trimming below changes only the
            // logged text, never the printed document.
            var document = new System.Xml.Linq.XElement(slip.Doc);
            var image = document.Descendants()
                .FirstOrDefault(a => a.Name.LocalName.Equals("image"));
            // Only the first image element is checked. A 250-character value is logged as
            // "Trimmed: " plus its first 100 characters, while a 100-character value stays whole.
            if (image != null && image.Value.Length > LogXmlLongMessageLimit) {
                image.Value = "Trimmed: " + image.Value.Substring(0, LogXmlLongMessageLimit);
            }

            // This serialized copy is used only in the log messages.
            var curDocument = ServiceFactory.Instance.Serialization.ToXml(document);

            if (cashRegister == null) {
                // In report mode the document is logged after printing is started.
                PrintManager.Instance.PrintMarkupAsReport(slip.Doc);
                Log.Info($"Print markup as report: {curDocument}");
                return;
            }

            var task = PrintManager.Instance.PrintReceiptCheque(cashRegister, slip.Doc, false);
            // Attaches the standard continuation to the print task. The log line follows without
            // waiting for printing to finish.
            PrinterHelper.ContinueWithStandardPrintContinuation(task);
            Log.Info($"Print receipt cheque: {curDocument}");
        }
    }
}
