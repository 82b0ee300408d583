/*
 * Ties a container to a decimal amount and an InventoryMode for use inside a document.
 */
using Brarovo.CashServer.Services.Data.Documents;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Упаковка в документе
    /// </summary>
    public interface IDocumentItemContainer
    {
        IContainer Container { get; }

        decimal Amount { get; }

        InventoryMode Mode { get; }
    }
}
