using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// The document editor's last choices and options, kept in the local config.
    /// </summary>
    internal sealed class DocumentSettings : IDocumentSettings
    {
        private readonly ISerializableConfigService serializableConfigService;

        public DocumentSettings(ISerializableConfigService serializableConfigService)
        {
            this.serializableConfigService = serializableConfigService;
        }

        private ICashServerConfig Config => serializableConfigService.CashServerConfig;

        private static IServerEntitiesManager ServerEntities => ServiceFactory.Instance.ServerEntities;

        public IConfigurablePaymentType LastSelectedDocumentType => ServerEntities.TryGet<IConfigurablePaymentType>(Config.LastSelectedDocumentTypeId);

        public bool ShowAllProductsInDocumentEditor
        {
            get => Config.ShowAllProductsInDocumentEditor;
            set
            {
                Config.ShowAllProductsInDocumentEditor = value;
                Config.Save();
            }
        }

        public IStore LastSelectedSourceStore => ServerEntities.TryGet<IStore>(Config.LastSelectedSourceStoreId);

        public IStore LastSelectedDestinationStore => ServerEntities.TryGet<IStore>(Config.LastSelectedDestinationStoreId);

        public TimeSpan DocumentsObsolescenceDuration => Config.DocumentsObsolescenceDuration;

        /// <summary>
        /// A choice left empty is kept as Guid.Empty, which finds no entity.
        /// </summary>
        public void SaveDocumentCreationSettings(IConfigurablePaymentType documentType, IStore sourceStore, IStore destinationStore)
        {
            Config.LastSelectedDocumentTypeId = documentType?.Id ?? Guid.Empty;
            Config.LastSelectedSourceStoreId = sourceStore?.Id ?? Guid.Empty;
            Config.LastSelectedDestinationStoreId = destinationStore?.Id ?? Guid.Empty;
            Config.Save();
        }
    }
}
