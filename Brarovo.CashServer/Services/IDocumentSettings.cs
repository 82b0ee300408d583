/*
 * Declares document editor settings: the last selected document type and stores, a switch for
 * showing all products, and an obsolescence duration for documents.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    public interface IDocumentSettings
    {
        IConfigurablePaymentType LastSelectedDocumentType { get; }

        bool ShowAllProductsInDocumentEditor { get; set; }

        IStore LastSelectedSourceStore { get; }

        IStore LastSelectedDestinationStore { get; }

        TimeSpan DocumentsObsolescenceDuration { get; }

        /// <summary>
        /// The last-selected properties are read-only, so this call is how the three choices get
        /// stored together.
        /// </summary>
        void SaveDocumentCreationSettings(
            IConfigurablePaymentType documentType,
            IStore sourceStore,
            IStore destinationStore);
    }
}
