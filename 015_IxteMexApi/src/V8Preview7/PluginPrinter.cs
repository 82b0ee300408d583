/*
 * Prints a receipt slip's markup through the print manager: as a report when no cash register was
 * given, or as a receipt cheque on that register. The slip and the disposal state are checked
 * first, so bad input is neither logged nor printed. A copy of the markup is logged after printing
 * is requested, with an oversized image value shortened so the log stays small.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.Printing;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using System.Xml.Linq;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Printing;

namespace IxteMex.Api.V8Preview7
{
    /// <summary>
    /// Позволяет печатать на чековом принтере.
    /// </summary>
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        static PluginPrinter()
        {
            // The logger is created once for the type and shared by all instances.
            Log = LogFactory.Instance.GetLogger<PluginPrinter>();
        }

        public PluginPrinter(ICashRegister cashRegister)
        {
            // The register may be null, in which case Print uses the report path.
            this.cashRegister = cashRegister;
        }


        /// <summary>
        /// Печатает.
        /// </summary>
        /// <param name="slip">Информация для печати.</param>
        public void Print([NotNull] ReceiptSlip slip)
        {
            if (slip == null)
            {
                throw new ArgumentNullException("slip");
            }
            if (slip.Doc == null)
            {
                throw new ArgumentException(string.Format("{0} is null.", slip.Doc), "slip");
            }
            if (Disposed)
            {
                throw new ObjectDisposedException("PluginPrinter");
            }

            // The copy is what gets trimmed, so slip.Doc reaches the printer unchanged.
            var logPrintContent = new XElement(slip.Doc);
            // Only the first element named image in any namespace is found, so other image
            // elements are logged in full.
            var image = logPrintContent.Descendants().FirstOrDefault(a => a.Name.LocalName.Equals("image"));
            if (image != null && image.Value.Length > LogXmlLongMessageLimit)
            {
                // A value longer than the limit keeps its first LogXmlLongMessageLimit characters
                // after the prefix.
                image.Value = "Trimmed: " + image.Value.Substring(0, LogXmlLongMessageLimit);
            }
            var logMessage = ServiceFactory.Instance.Serialization.ToXml(logPrintContent);
            if (cashRegister == null)
            {
                Controller.PrintManager.PrintMarkupAsReport(slip.Doc);
                Log.Info($"Print markup as report: {logMessage}");
            }
            else
            {
                Controller.PrintManager.PrintReceiptCheque(cashRegister, slip.Doc, false).ContinueWithStandardPrintContinuation();
                Log.Info($"Print receipt cheque: {logMessage}");
            }
        }
    }
}
