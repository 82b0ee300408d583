extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10
{
    // It serves V9's plug-ins as well: V9's printer (IReceiptPrinter of that contract) is this one.
    internal sealed partial class PluginPrinter : IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter
    {
        /// <summary>
        /// How many characters of a document's image the print log keeps.
        /// </summary>
        private const int LogXmlLongMessageLimit = 100;

        /// <summary>
        /// The register receipts go to; null prints the markup as a report.
        /// </summary>
        private readonly ICashRegister cashRegister;
    }
}
