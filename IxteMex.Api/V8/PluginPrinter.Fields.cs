using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8
{
    internal sealed partial class PluginPrinter
    {
        /// <summary>
        /// How many characters of a document's image the print log keeps (V10's value).
        /// </summary>
        private const int LogXmlLongMessageLimit = 100;

        /// <summary>
        /// The register receipts go to; null prints the markup as a report.
        /// </summary>
        private readonly ICashRegister cashRegister;
    }
}
