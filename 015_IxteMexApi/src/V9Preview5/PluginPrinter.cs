/*
 * Prints a receipt slip's XML markup, either on a cash register or, when none was supplied, as a
 * report through the shared print manager. The document is logged after its first image element is
 * shortened. Print checks the arguments and the disposal state first. It then builds the log text
 * from a copy of the markup and chooses the print path by whether the constructor received a cash
 * register.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.Print.Xml;
using IxteMex.Common.Ui.Core;
using CoreServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V9Preview5
{
    /// <summary>
    /// Обертка над методами печати чека на ККМ в API.
    /// </summary>
    internal sealed partial class PluginPrinter : DisconnectableMarshalByRefObject, IReceiptPrinter
    {
        public PluginPrinter(ICashRegister cashRegister)
        {
            // Null is accepted here; it later sends Print down the report path.
            this.cashRegister = cashRegister;
        }

        /// <inheritdoc />
        public void Print(ReceiptSlip slip)
        {
            // Проверяем входные параметры
            if (slip == null)
                throw new ArgumentNullException(nameof(slip));
            if (slip.Doc == null)
                throw new ArgumentException($"{nameof(slip.Doc)} is null.", nameof(slip));

            // Необходимые проверки
            if (Disposed)
                throw new ObjectDisposedException(nameof(PluginPrinter));

            // Почитаем документ и обрежем бинарку, чтобы не переполнять лог
            var toLog = new XElement(slip.Doc);
            // Only the first element whose local name is "image" is trimmed, whatever its
            // namespace; the copy made above leaves slip.Doc whole for printing.
            var image = toLog.Descendants().FirstOrDefault(a => a.Name.LocalName.Equals("image"));
            if (image != null)
            {
                // Math.Min keeps Substring in range when the value is shorter than the limit, e.g.
                // a 10-character value against a limit of 100 is kept whole behind the prefix.
                image.Value = $"Trimmed: {image.Value.Substring(0, Math.Min(image.Value.Length, LogXmlLongMessageLimit))}";
            }
            var xml = CoreServiceFactory.Instance.Serialization.ToXml(toLog);

            if (this.cashRegister == null)
            {
                // This path returns before the cheque path, so the report is logged only after it
                // was printed.
                PrintManager.Instance.PrintMarkupAsReport(slip.Doc);
                Log.Info($"Print markup as report: {xml}");
                return;
            }

            // Logging comes after this call, so an exception thrown here leaves the document
            // unlogged.
            PrinterHelper.ContinueWithStandardPrintContinuation(
                PrintManager.Instance.PrintReceiptCheque(this.cashRegister, slip.Doc, false));

            Log.Info($"Print receipt cheque: {xml}");
        }

        private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginPrinter>();
    }
}
