using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Documents {
    public interface IDocumentBuilder : IEntityBuilder, IDocument {
        IStore DestinationStore { get; set; }
        IUser DestinationCustomer { get; set; }
        IStore SourceStore { get; set; }
        DateTime SavedTime { get; set; }
        string Comment { get; set; }
        IDocumentEntity ToDocument();

        bool IsSentToServer { get; set; }

        IList<IDocumentItemBuilder> Items { get; }
    }

    public interface IDocumentItemBuilder : IEntityBuilder, Data.Orders.IDocumentItem {
        decimal Amount { get; set; }
        IProduct Dish { get; }
        IProductSize ProductSize { get; set; }
        /// <summary>
        /// Get-only here, unlike the settable stores on IDocumentBuilder.
        /// </summary>
        IStore SourceStore { get; }
        IStore DestinationStore { get; }
        IList<IDocumentItemContainer> Containers { get; }
        IMeasuringUnit FixedMeasuringUnit { get; }

        Data.Orders.IDocumentItem ToDocumentItem();
    }
}
