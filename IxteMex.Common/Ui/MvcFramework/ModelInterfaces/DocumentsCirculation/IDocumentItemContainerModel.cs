/*
 * A container entry beneath a document item in the document tree, with Parent pointing to the
 * owning item. Its container, container amount and inventory mode can be set, while Amount is
 * read-only.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    public interface IDocumentItemContainerModel : IDocumentTreeItemModel, IDisposable
    {
        IDocumentItemModel Parent { get; }
        
        Decimal Amount { get; }

        Decimal ContainerAmount { get; set; }

        InventoryMode ContainerType { get; set; }

        IContainer Container { get; set; }
    }
}
