/*
 * Builds stock documents at a cash terminal (internal transfers, production, write-offs, outgoing
 * invoices, transformations and incoming inventories), sends them to the back-office server and
 * prints them. Init must run before the service is used: it fills the permission tables, picks a
 * fallback cooking place, and on the main cash starts a once-a-minute purge of old documents that
 * were already sent. ConvertDocumentProcessor turns a server processor into a local DocumentType
 * plus store, customer and type settings, and CreateDocument and CreateDocumentItem hand out
 * builders for those documents. SendToServer splits a document by its source and destination
 * stores, locks and saves the parts, queues their server forms for upload, and prints them. The
 * ConvertTo* helpers map a document and its item containers onto server document classes, with
 * amounts in measuring units and, for invoices, prices and VAT taken from the price list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Xml.Linq;

using JetBrains.Annotations;

using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.EntityBuilders.Documents;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;

using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IxteMex.Localization.Resources;

using Account = Brarovo.CashServer.Data.Account;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;
using ProductSize = Brarovo.CashServer.Data.ProductSize;
using User = Brarovo.CashServer.Data.User;
using IDocumentService = Brarovo.CashServer.Services.Data.IDocumentService;
using IContainer = Brarovo.CashServer.Services.Data.IContainer;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class DocumentService : ServiceBase, IDocumentService
    {
        /// <summary>
        /// Injected collaborators, set once in the constructor. The constructor does no other work;
        /// everything that reads them starts in Init or in the public methods.
        /// </summary>
        private readonly ICashServer cashServer;
        private readonly IMainCashService mainCashService;
        private readonly IMainCashInfoService mainCashInfoService;
        private readonly IConfigService configService;
        private readonly IEntitiesManager entitiesManager;
        private readonly ILocalDevicesService localDevices;
        private readonly IPriceListService priceListService;
        private readonly ILockService lockService;

        /// <summary>
        /// Resource key of the format string that GetRmsDocumentComment fills with the terminal's
        /// friendly name, its computer name, the document's saved date and the document number, in
        /// that order.
        /// </summary>
        private const string RmsDocumentCommentFormatResourceId = "DocumentCreatedAtTerminalAtDate";

        /// <summary>
        /// Filled by AddPermissionsFor during Init and keyed first by document type, then by
        /// action. Only the six types registered in Init are present, so a lookup for Sale,
        /// IncomingReturnedInvoice or Unknown, or any lookup before Init, throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<DocumentType, IDictionary<DocumentAction, Permission>> permissionsTable = new Dictionary<DocumentType, IDictionary<DocumentAction, Permission>>();
        /// <summary>
        /// Holds three permissions for each registered type, so it has 18 entries after Init
        /// registers six types.
        /// </summary>
        private readonly List<Permission> allActionsPermissions = new List<Permission>();
        /// <summary>
        /// Holds one create permission for each registered type, which gives six after Init.
        /// </summary>
        private readonly List<Permission> createAndEditPermissions = new List<Permission>();

        /// <summary>
        /// Fallback cooking place for CreateDocumentItem when a product's cooking place type is not
        /// configured. It stays null before Init, and also after Init when the terminal has no
        /// section and the server has no non-deleted section.
        /// </summary>
        private IRestaurantSection cookingPlaceByTerminal;
        /// <summary>
        /// Starts as Disposable.Empty, so Dispose does no harm on a terminal that is not the main
        /// cash or when Init never ran.
        /// </summary>
        private IDisposable subscriptions = Disposable.Empty;

        public DocumentService(ICashServer cashServer, IMainCashService mainCashService, IMainCashInfoService mainCashInfoService, IConfigService configService, IEntitiesManager entitiesManager, ILocalDevicesService localDevicesService, IPriceListService priceListService, ILockService lockService, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.cashServer = cashServer;
            this.mainCashService = mainCashService;
            this.mainCashInfoService = mainCashInfoService;
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.localDevices = localDevicesService;
            this.priceListService = priceListService;
            this.lockService = lockService;
        }

        /// <summary>
        /// Must run exactly once before use. A second call would make permissionsTable.Add throw on
        /// the duplicate key for the first type.
        /// </summary>
        public void Init()
        {
            // Sale and IncomingReturnedInvoice are not registered here, so GetPermissionFor has no
            // entry for them.
            AddPermissionsFor(DocumentType.InternalTransfer);
            AddPermissionsFor(DocumentType.Production);
            AddPermissionsFor(DocumentType.Writeoff);
            AddPermissionsFor(DocumentType.OutgoingInvoice);
            AddPermissionsFor(DocumentType.Transformation);
            AddPermissionsFor(DocumentType.IncomingInventory);

            // Only the main cash runs the purge of outdated documents. Other terminals keep their
            // saved documents until something else deletes them.
            if (mainCashService.IsMainCash)
            {
                // On each minute tick the threshold is the tick time minus the configured
                // obsolescence duration. For example, a tick at 12:30 with a two-hour duration
                // gives 10:30, and every front document that was sent to the server and saved
                // before 10:30 is selected. ToArray fixes the set, so the lock and the delete act
                // on the same documents. Empty batches are dropped, so no lock is taken on a
                // minute with nothing to delete.
                subscriptions = Ticker.Instance.CreateMinuteElapsedObservable()
                    .Select(signalTime => signalTime - configService.DocumentSettings.DocumentsObsolescenceDuration)
                    .Select(time => entitiesManager.FrontEntities.GetAll<IDocumentEntity>().Where(doc => IsDocumentOutdated(doc, time)))
                    .Select(documents => documents.ToArray())
                    .Where(documents => documents.Length != 0)
                    .Subscribe(TryDeleteDocuments);
            }

            // Prefers the section bound to the local terminal and otherwise takes the first
            // non-deleted section on the server.
            cookingPlaceByTerminal = localDevices.GetSectionForLocalTerminal()
                                     ?? entitiesManager.ServerEntities.GetAllNotDeleted<IRestaurantSection>().FirstOrDefault();
        }

        /// <summary>
        /// Stops only the purge subscription. The permission tables and the cooking place are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            subscriptions.Dispose();
        }

        /// <summary>
        /// Looked up with the processor's exact runtime type from GetType. A type missing from this
        /// map, including a subclass of one listed here, raises KeyNotFoundException, and
        /// ConvertDocumentProcessor turns that into Unknown.
        /// </summary>
        private static readonly IDictionary<Type, DocumentType> DocumentProcessorToDocumentType = new Dictionary<Type, DocumentType>
        {
            {typeof(SalesDocumentProcessor), DocumentType.Sale},
            {typeof(InternalTransferProcessor), DocumentType.InternalTransfer},
            {typeof(OutgoingInvoiceDocumentProcessor), DocumentType.OutgoingInvoice},
            {typeof(WriteoffDocumentProcessor), DocumentType.Writeoff},
            {typeof(ProductionDocumentProcessor), DocumentType.Production},
            {typeof(IncomingInventoryDocumentProcessor), DocumentType.IncomingInventory},
            {typeof(TransformationDocumentProcessor), DocumentType.Transformation},
            {typeof(IncomingReturnedInvoiceProcessor), DocumentType.IncomingReturnedInvoice}
        };

        /// <summary>
        /// Sets every out parameter on every path that returns. A null processor or cache throws
        /// ArgumentNullException. Any exception inside the try ends in Unknown with NotApplicable
        /// store and customer settings and null type settings; such exceptions include an unmapped
        /// type, a failed entity lookup, or a settings constructor rejecting a null account or
        /// product.
        /// </summary>
        public DocumentType ConvertDocumentProcessor(DocumentProcessor documentProcessor,
            IDeserializationContext entitiesCache,
            bool isDeletedDocumentType,
            out IStoreSelectionSettings sourceStoreSelectionSettings,
            out IStoreSelectionSettings destinationStoreSelectionSettings,
            out ICustomerSelectionSettings destinationCustomerSelectionSettings,
            out IDocumentTypeSettings documentTypeSettings)
        {
            // These checks sit outside the try, so a null argument reaches the caller instead of
            // being reported as Unknown.
            if (documentProcessor == null) {
                throw new ArgumentNullException(nameof(documentProcessor));
            }
            if (entitiesCache == null) {
                throw new ArgumentNullException(nameof(entitiesCache));
            }

            try {
                // An unmapped processor type throws KeyNotFoundException here. The catch below
                // turns that into Unknown with empty settings.
                DocumentType documentType = DocumentProcessorToDocumentType[documentProcessor.GetType()];
                switch (documentType) {
                    // A transfer needs both a source and a destination store. It has no customer
                    // selection and no type-specific settings.
                    case DocumentType.InternalTransfer: {
                            var productionDocumentProcessor = (InternalTransferProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, productionDocumentProcessor.FromProductCookingPlaceType, productionDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, productionDocumentProcessor.ToProductCookingPlaceType, productionDocumentProcessor.ToStores);
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = null;
                            
                            return documentType;
                        }
                    // Production has the same shape as a transfer: source and destination stores,
                    // with no customer and no type settings.
                    case DocumentType.Production: {
                            var productionDocumentProcessor = (ProductionDocumentProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, productionDocumentProcessor.FromProductCookingPlaceType, productionDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, productionDocumentProcessor.ToProductCookingPlaceType, productionDocumentProcessor.ToStores);
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = null;
                            
                            return documentType;
                        }
                    // A write-off has only a source store. Its settings carry the resolved server
                    // account, and WriteoffDocumentTypeSettings throws on a null account, so the
                    // catch returns Unknown in that case.
                    case DocumentType.Writeoff: {
                            var writeoffDocumentProcessor = (WriteoffDocumentProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, writeoffDocumentProcessor.FromProductCookingPlaceType, writeoffDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings();
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = new WriteoffDocumentTypeSettings(entitiesCache.GetServerEntityFor<Account, Brarovo.Data.Account>(writeoffDocumentProcessor.Account));
                            
                            return documentType;
                        }
                    // An outgoing invoice takes no destination store, only a source. Its customers
                    // come from the processor's price categories, its customer list and its
                    // predefined-list flag. Either account in its settings may be null, because
                    // those are resolved with the IfNotNull lookup.
                    case DocumentType.OutgoingInvoice: {
                            var outgoingInvoiceDocumentProcessor = (OutgoingInvoiceDocumentProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, outgoingInvoiceDocumentProcessor.FromProductCookingPlaceType, outgoingInvoiceDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings();
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings(entitiesCache, outgoingInvoiceDocumentProcessor.ToPriceCategories, outgoingInvoiceDocumentProcessor.ToCustomers, outgoingInvoiceDocumentProcessor.ToPredefinedCustomersList);
                            documentTypeSettings = new OutgoingInvoiceDocumentTypeSettings(outgoingInvoiceDocumentProcessor.AccountTo, outgoingInvoiceDocumentProcessor.RevenueAccount, entitiesCache);

                            return documentType;
                        }
                    // A transformation moves stock between two stores. Its settings hold the
                    // resulting product, and a null product makes the settings constructor throw,
                    // which the catch turns into Unknown.
                    case DocumentType.Transformation: {
                            var transformationDocumentProcessor = (TransformationDocumentProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, transformationDocumentProcessor.FromProductCookingPlaceType, transformationDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, transformationDocumentProcessor.ToProductCookingPlaceType, transformationDocumentProcessor.ToStores);
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = new TransformationDocumentTypeSettings(entitiesCache, transformationDocumentProcessor.Product);

                            return documentType;
                        }
                    // Incoming inventory has only a source store, with no customer and no type
                    // settings.
                    case DocumentType.IncomingInventory: {
                            var outgoingInvoiceDocumentProcessor = (IncomingInventoryDocumentProcessor)documentProcessor;

                            sourceStoreSelectionSettings = new StoreSelectionSettings(entitiesCache, outgoingInvoiceDocumentProcessor.FromProductCookingPlaceType, outgoingInvoiceDocumentProcessor.FromStores);
                            destinationStoreSelectionSettings = new StoreSelectionSettings();
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = null;

                            return documentType;
                        }
                    // Обработка таких типов документов не предусмотрена.
                    // Их появление — аномалия.
                    case DocumentType.IncomingReturnedInvoice:
                    // These keep their real type but get empty settings. CreateDocumentInternal
                    // accepts them, but ConvertToServerDocument has no case for them and throws
                    // NotSupportedException.
                    case DocumentType.Sale: {
                            sourceStoreSelectionSettings = new StoreSelectionSettings();
                            destinationStoreSelectionSettings = new StoreSelectionSettings();
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = null;

                            return documentType;
                        }
                    // Every value now in the map has its own case above, so only a type added to
                    // the map without a case here reaches this branch.
                    default: {
                            sourceStoreSelectionSettings = new StoreSelectionSettings();
                            destinationStoreSelectionSettings = new StoreSelectionSettings();
                            destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                            documentTypeSettings = null;
                            
                            return DocumentType.Unknown;
                        }
                }
            }
            catch (Exception e) {
                // For processors of deleted document types a failure is expected, so it is not
                // logged. The result is still Unknown.
                if (!isDeletedDocumentType) {
                    Log.Error("Error occured while converting from DocumentProcessor", e);
                }
                sourceStoreSelectionSettings = new StoreSelectionSettings();
                destinationStoreSelectionSettings = new StoreSelectionSettings();
                destinationCustomerSelectionSettings = new CustomerSelectionSettings();
                documentTypeSettings = null;
                return DocumentType.Unknown;
            }
        }

        private sealed partial class StoreSelectionSettings : IStoreSelectionSettings
        {
            /// <summary>
            /// NotApplicable for the parameterless constructor; otherwise FromCookingPlaceType or
            /// FromList, chosen from the processor's flag.
            /// </summary>
            private readonly StoreSelectionMode selectionMode;
            /// <summary>
            /// Left null by the parameterless constructor and by a null store list, so Stores can
            /// return null. CustomerSelectionSettings replaces null with an empty list instead.
            /// </summary>
            private readonly List<IStore> stores;

            public StoreSelectionSettings()
            {
                selectionMode = StoreSelectionMode.NotApplicable;
            }

            /// <summary>
            /// The store is the one of the product's cooking place type when the processor says so;
            /// otherwise it is picked from the processor's stores.
            /// </summary>
            public StoreSelectionSettings(IDeserializationContext entitiesCache, bool fromProductCookingPlaceType, IEnumerable<Brarovo.Data.Store> stores)
            {
                selectionMode = fromProductCookingPlaceType ? StoreSelectionMode.FromCookingPlaceType : StoreSelectionMode.FromList;
                // Each raw server store is resolved through the deserialization cache into this
                // server's Store entity. The list is built once here and keeps the processor's
                // order.
                this.stores = stores?.Select(store => (IStore)entitiesCache.GetServerEntityFor<Brarovo.CashServer.Data.Entities.CashServerEntities.Store, Brarovo.Data.Store>(store)).ToList();
            }

            public StoreSelectionMode SelectionMode => selectionMode;

            /// <summary>
            /// Returns the list itself typed as read-only. It is null in NotApplicable mode or when
            /// the processor sent no stores.
            /// </summary>
            public IReadOnlyCollection<IStore> Stores => stores;
        }

        private sealed partial class CustomerSelectionSettings : ICustomerSelectionSettings
        {
            /// <summary>
            /// NotApplicable for the parameterless constructor. The other constructor picks
            /// FromList or ByPriceCategories.
            /// </summary>
            private readonly CustomerSelectionMode selectionMode;
            /// <summary>
            /// Both lists stay null after the parameterless constructor. Reading Customers in that
            /// mode throws before either list is touched.
            /// </summary>
            private readonly List<IClientPriceCategory> priceCategories;
            private readonly List<IUser> predefinedCustomers;

            public CustomerSelectionSettings()
            {
                selectionMode = CustomerSelectionMode.NotApplicable;
            }

            /// <summary>
            /// The customers are the processor's predefined list when it says so; otherwise the
            /// clients of its price categories (or of none).
            /// </summary>
            public CustomerSelectionSettings(IDeserializationContext entitiesCache, IEnumerable<Brarovo.Data.ClientPriceCategory> priceCategories, IEnumerable<Brarovo.Data.User> customers, bool predefinedCustomersList)
            {
                selectionMode = predefinedCustomersList ? CustomerSelectionMode.FromList : CustomerSelectionMode.ByPriceCategories;
                // A null category list becomes an empty one. ByPriceCategories with no categories
                // then selects only clients that have no price category.
                this.priceCategories = (priceCategories ?? Enumerable.Empty<Brarovo.Data.ClientPriceCategory>())
                    .Select(category => (IClientPriceCategory)entitiesCache.GetServerEntityFor<Brarovo.CashServer.Data.ClientPriceCategory, Brarovo.Data.ClientPriceCategory>(category)).ToList();
                // Resolved into this server's User entities. Only FromList mode reads this list.
                predefinedCustomers = (customers ?? Enumerable.Empty<Brarovo.Data.User>())
                    .Select(customer => (IUser)entitiesCache.GetServerEntityFor<User, Brarovo.Data.User>(customer)).ToList();
            }

            public CustomerSelectionMode SelectionMode => selectionMode;

            /// <summary>
            /// In ByPriceCategories mode the query is deferred, so each enumeration reads the
            /// current non-deleted users again. For example, with categories [A], clients with
            /// category A or with no category are returned, and clients with category B are not.
            /// </summary>
            public IEnumerable<IUser> Customers
            {
                get
                {
                    switch (SelectionMode)
                    {
                        // Only the FromList and ByPriceCategories modes have a customer list. Any other mode
                        // throws.
                        case CustomerSelectionMode.FromList:
                            return predefinedCustomers.AsReadOnly();
                        case CustomerSelectionMode.ByPriceCategories:
                            // Все существующие клиенты (пользователи с признаком "клиент")
                            // из категорий: без категории или из списка.
                            return ServiceBase.Services.ServerEntities.GetAllNotDeleted<IUser>()
                                                  .Where(user => user.IsClient)
                                                  .Where(user => user.PriceCategory == null || priceCategories.Contains(user.PriceCategory));
                        default:
                            // Reached in NotApplicable mode, so callers must check SelectionMode
                            // before they read Customers.
                            throw new NotSupportedException();
                    }
                }
            }
        }

        /// <summary>
        /// Both indexers throw KeyNotFoundException when the type was not registered by Init. Each
        /// registered type has all three actions.
        /// </summary>
        public Permission GetPermissionFor(DocumentType documentType, DocumentAction documentAction)
        {
            return permissionsTable[documentType][documentAction];
        }

        /// <summary>
        /// Returns the terminal's own section without the fallback that Init applies to
        /// cookingPlaceByTerminal, so the result can differ from the cooking place used for items.
        /// </summary>
        public IRestaurantSection GetPointOfDocumentCreationForLocalTerminal()
        {
            return localDevices.GetSectionForLocalTerminal();
        }

        /// <summary>
        /// A read-only view over the live list. Callers cannot change it, and it is empty before
        /// Init.
        /// </summary>
        public IEnumerable<Permission> GetAllDocumentActionPermissions()
        {
            return allActionsPermissions.AsReadOnly();
        }

        public IEnumerable<Permission> GetCreateAndEditPermissions()
        {
            return createAndEditPermissions.AsReadOnly();
        }

        /// <summary>
        /// Takes the timestamp before the attempt, so that going offline records when the front
        /// connection was first found to fail. A FrontConnectionException yields null, and callers
        /// must handle that. Other exceptions propagate, including InvalidEnumArgumentException for
        /// Unknown.
        /// </summary>
        public IDocumentBuilder CreateDocument(IConfigurablePaymentType type,
                                                      DocumentType documentType,
                                                      IDocumentTypeSettings settings,
                                                      IRestaurantSection section,
                                                      IStore sourceStore,
                                                      IStore destinationStore,
                                                      IUser destinationCustomer,
                                                      IUser counteragent,
                                                      IUser author,
                                                      IUser authorizedBy)
        {
            TimeStamp frontConnectionFailedTimeStamp = TimeStamp.Now();
            try {
                return CreateDocumentInternal(type,
                                       documentType,
                                       settings,
                                       section,
                                       sourceStore,
                                       destinationStore,
                                       destinationCustomer,
                                       counteragent,
                                       author,
                                       authorizedBy);
            } catch (FrontConnectionException) {
                mainCashService.SwitchToOffline(frontConnectionFailedTimeStamp);
                return null;
            }
        }

        /// <summary>
        /// Creates count new builders that copy src's payment type, document type, settings,
        /// section, counteragent, author, authorizer and comment. Their stores and customer are
        /// left null for the caller to set. Each builder takes its own order number.
        /// </summary>
        private ILockHolder<IReadOnlyCollection<IDocumentBuilder>> CreateDocuments(IDocument src, int count)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            TimeStamp frontConnectionFailedTimeStamp = TimeStamp.Now();

            IReadOnlyCollection<IDocumentBuilder> builders;

            try
            {
                // ToList forces every creation inside the try. With deferred evaluation, a
                // FrontConnectionException would surface later, outside this catch.
                builders = Enumerable.Range(0, count).Select(_ => CreateDocumentInternal(
                    src.Type,
                    src.DocumentType,
                    src.Settings,
                    src.RestaurantSection,
                    null,
                    null,
                    null,
                    src.Counteragent,
                    src.Author,
                    src.AuthorizedBy,
                    src.Comment)).ToList();
            }
            catch (FrontConnectionException)
            {
                mainCashService.SwitchToOffline(frontConnectionFailedTimeStamp);
                // A failed lock carries no builders. SplitDocumentByStore passes it up unchanged,
                // and SendToServer then returns false.
                return LockableExtensions.GetFailedLock<ReadOnlyCollection<IDocumentBuilder>>();
            }

            // Locks the document snapshots taken from the new builders, then wraps the lock so
            // that its Target is the builder list. The caller edits the builders while holding a
            // lock on their documents.
            return LockableExtensions.GetNewLock(builders
                    .Select(x => x.ToDocument())
                    .ToArray())
                .WrapWith(builders);
        }

        /// <summary>
        /// Returns false when the split cannot take its locks. In that case nothing is queued,
        /// saved, deleted or printed. The lock holder is disposed at the end of the using block,
        /// after saving and printing.
        /// </summary>
        public bool SendToServer(IDocumentEntity document, IAuthData authData, ILockedObjectsToken token)
        {
            using (ILockHolder<IReadOnlyCollection<IDocumentBuilder>> splitDocumentLockHolder = SplitDocumentByStore(document, token))
            {
                if (!splitDocumentLockHolder.IsSuccessLock)
                {
                    return false;
                }

                List<IDocumentEntity> builtDocuments = splitDocumentLockHolder.Target
                    .Do(documentBuilder =>
                    {
                        // !!! Необходимо сразу пометить объект как отправленный на сервер,
                        // !!! чтобы в случае его сразу же удаления он не был сохранён на во фронт.

                        documentBuilder.IsSentToServer = true;
                    })
                    .Select(documentBuilder => documentBuilder.ToDocument())
                    .ToList();

                // Conversion happens before anything is queued or saved. A document type with no
                // server form throws here, and the front store stays unchanged.
                List<AbstractStoreDocument> convertedDocuments = builtDocuments
                    .Select(ConvertToServerDocument)
                    .ToList();

                // The server forms carry new Guids from the ConvertTo* methods. They are separate
                // from the front documents saved next.
                cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(convertedDocuments);

                // The front copies are saved under the locks that the split took.
                entitiesManager.FrontEntities.Save(builtDocuments, splitDocumentLockHolder.LockedObjects);

                // More than one part means the items were moved into new documents with their own
                // ids and numbers. The original is then deleted under the caller's token. With a
                // single part, the saved document is the original's own builder, so nothing is
                // deleted.
                if (builtDocuments.Count > 1)
                {
                    entitiesManager.FrontEntities.Delete(document, token);

                    Log.DebugFormat("Sent to the server documents {0}. Source order #{1} (id={2}, type=“{3}”) has been deleted",
                        builtDocuments.Select(doc => $"#{doc.Number} (id={doc.Id})").Join(", "),
                        document.Number,
                        document.Id,
                        document.Type.Name);
                }
                else
                {
                    Log.DebugFormat(
                        "Sent to the server document #{0} (id={1}, type=“{2}”)",
                        document.Number,
                        document.Id,
                        document.Type.Name);
                }

                // Prints the copy count configured on each part's payment type. A count of zero
                // prints nothing.
                builtDocuments.ForEach(doc => Print(doc, doc.Type.DocCopiesCount));

                return true;
            }
        }

        /// <summary>
        /// Groups items by source store, then by destination store. Groups keep the order in which
        /// their first items appear. For example, items A (S1 to D1), B (S1 to D2), C (S2 to D1)
        /// and D (S1 to D1) give three groups: S1/D1 with A and D, S1/D2 with B, and S2/D1 with C.
        /// </summary>
        private ILockHolder<IReadOnlyCollection<IDocumentBuilder>> SplitDocumentByStore(IDocumentEntity document, ILockedObjectsToken token)
        {
            IDocumentBuilder documentBuilder = document.CreateBuilder();

            var groupByGroups = documentBuilder.Items
                .GroupBy(item => item.SourceStore)
                .SelectMany(itemsBySource => itemsBySource.GroupBy(item => item.DestinationStore)
                    .Select(itemsGroup => new
                    {
                        SourceStore = itemsBySource.Key,
                        DestinationStore = itemsGroup.Key,
                        Items = itemsGroup.ToList()
                    }))
                .ToArray();

            // With one store pair the original document is kept. Its builder gets the pair's
            // stores and the original comment, and it is returned under a lock on the document
            // itself.
            if (groupByGroups.Length == 1)
            {
                documentBuilder.SourceStore = groupByGroups[0].SourceStore;
                documentBuilder.DestinationStore = groupByGroups[0].DestinationStore;
                documentBuilder.Comment = document.Comment;

                return document.GetLock(token, true).WrapWith(new ReadOnlyCollection<IDocumentBuilder>(new[] { documentBuilder }));
            }

            // Блокировка всех создаваемых документов.
            ILockHolder<IReadOnlyCollection<IDocumentBuilder>> locks = CreateDocuments(document, groupByGroups.Length);

            if (!locks.IsSuccessLock)
            {
                return locks;
            }

            // Здесь создаётся Zip для нескольких коллекций с документами, создаваемыми из одного документа.
            foreach (var t in groupByGroups.Zip(locks.Target, (group, doc) => new
                                                                              {
                                                                                  Document = doc,
                                                                                  group.SourceStore,
                                                                                  group.DestinationStore,
                                                                                  group.Items
                                                                              }))
            {
                // При разбиении по группам установка этих свойств возможна ДО установки позиций.
                t.Document.SourceStore = t.SourceStore;
                // Comment, customer and saved time come from the original. SavedTime matters
                // because GetDocumentDate and the outdated-document purge both read it.
                t.Document.Comment = document.Comment;
                t.Document.DestinationStore = t.DestinationStore;
                t.Document.DestinationCustomer = document.DestinationCustomer;
                t.Document.SavedTime = document.SavedTime;

                // Replaces the new builder's items with this group's items.
                UpdateItems(t.Document, t.Items);
            }

            return locks;
        }

        /// <summary>
        /// Every call takes a new order number and a new Guid, even if the caller later drops the
        /// builder. Unknown is rejected before the number is taken.
        /// </summary>
        private IDocumentBuilder CreateDocumentInternal(IConfigurablePaymentType type, DocumentType documentType, IDocumentTypeSettings settings, IRestaurantSection section, IStore sourceStore, IStore destinationStore, IUser destinationCustomer, IUser counteragent, IUser author, IUser authorizedBy, string comment = null)
        {
            // Unknown is what a failed processor conversion produces, so such documents are
            // rejected here before an order number is used.
            if (documentType == DocumentType.Unknown) {
                throw new InvalidEnumArgumentException(nameof(documentType), (int)documentType, typeof(DocumentType));
            }

            int orderNumber = mainCashInfoService.GetNextOrderNumber();
            return new DocumentBuilder(Guid.NewGuid(), orderNumber, section, counteragent, documentType, settings, type, author, authorizedBy)
                   {
                       SourceStore = sourceStore,
                       DestinationStore = destinationStore,
                       DestinationCustomer = destinationCustomer,
                       Comment = comment
                   };
        }

        /// <summary>
        /// Uses the product's configured cooking place for the given section. If the product's
        /// cooking place type is not configured, the terminal fallback chosen in Init is used,
        /// which may be null.
        /// </summary>
        public IDocumentItemBuilder CreateDocumentItem(IProduct product, IStore sourceStore, IStore destinationStore, IRestaurantSection restaurantSection, bool byProductCookingPlaceType)
        {
            IRestaurantSection section;

            try
            {
                section = product.GetCookingPlaceType().GetCookingPlace(restaurantSection, product).Item1;
            }
            catch (CookingPlaceTypeNotConfiguredException)
            {
                // A caller that asked for selection by cooking place type gets the configuration
                // error rethrown instead of the fallback.
                if (byProductCookingPlaceType)
                {
                    throw;
                }

                section = cookingPlaceByTerminal;
            }

            // The item starts in the product's own measuring unit, with a new Guid and the stores
            // passed in.
            return new DocumentItemBuilder(Guid.NewGuid(), product, sourceStore, destinationStore, product.MeasuringUnit)
            {
                CookingPlace = section
            };
        }

        public IDocumentItemBuilder CreateDocumentItem(IDocumentItem item)
        {
            return new DocumentItemBuilder(item);
        }

        /// <summary>
        /// Only the container is checked. The amount and mode are stored as given and are
        /// interpreted later by CalculateMeasuringUnitsAmount during conversion.
        /// </summary>
        public IDocumentItemContainer CreateContainer(IContainer container, decimal amount, InventoryMode mode)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            return new DocumentItemContainer(container, amount, mode);
        }

        /// <summary>
        /// The document must be non-null and already marked as sent to the server, otherwise this
        /// throws. The first extension returned by the printing notification is used, or null when
        /// there is none.
        /// </summary>
        public void Print(IDocument document, int copiesCount)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (!document.IsSentToServer)
            {
                throw new InvalidOperationException("Cannot print unsaved document.");
            }

            var chequeExtensions = IxteMex.Api.Common.ServiceProviderFactory.Extensions.Notifications.OnDocumentInvoicePrinting(document)
                .FirstOrDefault();
            
            // The print items are computed once and repeated copiesCount times. For example, two
            // print items and three copies give six jobs, ordered item1, item2, item1, item2,
            // item1, item2. Each job gets the standard print continuation, and none of them is
            // awaited here.
            Enumerable.Repeat(new Invoice(document).GetPrintItems(chequeExtensions).ToArray(), copiesCount)
                .SelectMany(printItems => printItems)
                .Select(printItem => PrintManager.PrintDocument(printItem.RestaurantSection, printItem.Document))
                .ForEach(t => t.ContinueWithStandardPrintContinuation());
        }

        /// <summary>
        /// Both arguments are checked before anything changes, so a null argument never leaves the
        /// builder emptied. Items are then replaced in the order given.
        /// </summary>
        public void UpdateItems(IDocumentBuilder documentBuilder, IEnumerable<IDocumentItemBuilder> items)
        {
            if (documentBuilder == null)
            {
                throw new ArgumentNullException(nameof(documentBuilder));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            documentBuilder.Items.Clear();
            items.ForEach(item => documentBuilder.Items.Add(item));
        }

        /// <summary>
        /// Matches stores by reference to the supplier entity. It returns null when no store
        /// matches, and SingleOrDefault throws InvalidOperationException when two stores share the
        /// supplier.
        /// </summary>
        public IStore TryGetStoreByRepresentativeSupplier(IUser supplier)
        {
            if (supplier == null)
            {
                throw new ArgumentNullException(nameof(supplier));
            }

            return entitiesManager.ServerEntities.GetAll<IStore>(store => ReferenceEquals(store.RepresentativeSupplier, supplier)).SingleOrDefault();
        }

        /// <summary>
        /// Throws NotSupportedException when the server document type gives no permissions.
        /// Registering the same type twice throws from permissionsTable.Add.
        /// </summary>
        private void AddPermissionsFor(DocumentType documentType)
        {
            Permission createPermission;
            Permission editPermission;
            Permission viewPermission;

            if (!(ConvertDocumentTypeEnumToDocumentType(documentType)).TryGetPermissions(out createPermission, out editPermission,
                out viewPermission))
            {
                throw new NotSupportedException(string.Format("Couldn't get permissions for {0}. The document of type {0} is not supported.", documentType));
            }

            // The create permission covers CreateAndEdit, the edit permission covers Process, and
            // the view permission covers View.
            var actionPermissions = new Dictionary<DocumentAction, Permission>(3)
                                        {
                                            {DocumentAction.CreateAndEdit, createPermission},
                                            {DocumentAction.Process, editPermission},
                                            {DocumentAction.View, viewPermission}
                                        };
            permissionsTable.Add(documentType, actionPermissions);

            allActionsPermissions.AddRange(actionPermissions.Values);
            createAndEditPermissions.Add(createPermission);
        }

        /// <summary>
        /// Maps the local enum onto the server's document type for all eight concrete types.
        /// Unknown and any other value throw NotSupportedException.
        /// </summary>
        [NotNull]
        private static Brarovo.Data.DocumentType ConvertDocumentTypeEnumToDocumentType(DocumentType documentType)
        {
            switch (documentType)
            {
                case DocumentType.IncomingInventory:
                    return Brarovo.Data.DocumentType.INCOMING_INVENTORY;
                case DocumentType.InternalTransfer:
                    return Brarovo.Data.DocumentType.INTERNAL_TRANSFER;
                case DocumentType.OutgoingInvoice:
                    return Brarovo.Data.DocumentType.OUTGOING_INVOICE;
                case DocumentType.Production:
                    return Brarovo.Data.DocumentType.PRODUCTION_DOCUMENT;
                case DocumentType.Sale:
                    return Brarovo.Data.DocumentType.SALES_DOCUMENT;
                case DocumentType.Writeoff:
                    return Brarovo.Data.DocumentType.WRITEOFF_DOCUMENT;
                case DocumentType.Transformation:
                    return Brarovo.Data.DocumentType.TRANSFORMATION_DOCUMENT;
                case DocumentType.IncomingReturnedInvoice:
                    return Brarovo.Data.DocumentType.INCOMING_RETURNED_INVOICE;
                default:
                    throw new NotSupportedException(String.Format("The document of type {0} is not supported.", documentType));
            }
        }

        /// <summary>
        /// A document that was never sent to the server is never treated as outdated, however old
        /// it is.
        /// </summary>
        private static bool IsDocumentOutdated(IDocument document, DateTime saveTimeThreshold)
        {
            return document.IsSentToServer && document.SavedTime < saveTimeThreshold;
        }

        /// <summary>
        /// If any document in the batch cannot be locked, nothing is deleted this minute. The same
        /// documents still match on the next tick, so the deletion is retried then.
        /// </summary>
        private void TryDeleteDocuments(IDocumentEntity[] outdatedDocuments)
        {
            using (ILockHolder locks = lockService.GetNewLock(outdatedDocuments))
            {
                if (!locks.IsSuccessLock) {
                    return;
                }
                entitiesManager.FrontEntities.Delete(outdatedDocuments, locks.LockedObjects);
            }
        }

        /// <summary>
        /// Возвращает настройки документа конкретного типа.
        /// Может поступать документ любого типа, в таком случае используются настройки его типа.
        /// </summary>
        private static T GetDocumentSettings<T>(IDocument document) where T : class, IDocumentTypeSettings
        {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }
            if (document.Settings != null) {
                return (T)document.Settings;
            }
            IDocumentTypeSettings documentTypeSettings = document.Type.DocumentTypeSettings;
            if (documentTypeSettings != null) {
                return (T)documentTypeSettings;
            }
            throw new ExternalPaymentTypeConfigurationException(DocumentsCirculationLocalResources.CannotCreateDocumentUsingInvalidPaymentType, document.Type.Name);
        }

        /// <summary>
        /// Only the six types registered in Init have a server form. Sale, IncomingReturnedInvoice
        /// and Unknown throw NotSupportedException.
        /// </summary>
        private AbstractStoreDocument ConvertToServerDocument(IDocument document)
        {
            switch (document.DocumentType)
            {
                case DocumentType.IncomingInventory:
                    return ConvertToServerInventory(document);
                case DocumentType.InternalTransfer:
                    return ConvertToServerTransfer(document);
                case DocumentType.Transformation:
                    return ConvertToTransformation(document);
                case DocumentType.Production:
                    return ConvertToProduction(document);
                case DocumentType.Writeoff:
                    return ConvertToWriteoff(document);
                case DocumentType.OutgoingInvoice:
                    return ConvertToOutgoingInvoice(document);
                default:
                    throw new NotSupportedException(string.Format("The document of type {0} is not supported.", document.DocumentType));
            }
        }

        /// <summary>
        /// Inventory is created as PROCESSED and the other conversions as NEW. Items are numbered
        /// from 1 across the flattened item and container pairs, so an item counted in two
        /// containers becomes two numbered server items.
        /// </summary>
        private IncomingInventory ConvertToServerInventory(IDocument document)
        {
            // Dated by GetDocumentDate using the configured default inventory time.
            DateTime dateTime = GetDocumentDate(ProcessingSettings.IncomingInventoryDefaultTime, document);
            var result = new IncomingInventory(
                                                          Guid.NewGuid(),
                                                          dateTime,
                                                          null,
                                                          DocumentStatus.PROCESSED,
                                                          ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo(),
                                                          null,
                                                          null,
                                                          default(int));

            IEnumerable<IncomingInventoryItem> items = GetItemsWithContainers(document)
                                                               .Select((x, index) => ConvertToServerInventoryItem(x.Item1, x.Item2, index + 1, result));

            result.Items.AddRange(items);
            return result;
        }

        private static IncomingInventoryItem ConvertToServerInventoryItem(IDocumentItem documentItem,
                                                                         IDocumentItemContainer documentItemContainer,
                                                                         int num,
                                                                         IncomingInventory inventory)
        {
            decimal? amount, accountingAmount;

            // UnitsCalculating keeps the entered amount as the unit amount, and ContainersCounting
            // keeps it as the container count. ContainerWeighting records neither, so only the
            // converted total below is kept.
            switch (documentItemContainer.Mode) {
                case InventoryMode.UnitsCalculating:
                    amount = documentItemContainer.Amount;
                    accountingAmount = null;
                    break;
                case InventoryMode.ContainersCounting:
                    amount = null;
                    accountingAmount = documentItemContainer.Amount;
                    break;
                case InventoryMode.ContainerWeighting:
                    amount = null;
                    accountingAmount = null;
                    break;
                default:
                    throw new ArgumentException($"Container mode {documentItemContainer.Mode} not supported", nameof(documentItemContainer));
            }

            // The container converts the entered amount into the product's measuring units. This
            // total fills the item's amount fields and CurrentActualAmount.
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);
            var result = new IncomingInventoryItem(
                Guid.NewGuid(),
                num,
                ((IRmsCompatible<Brarovo.Data.Product>)documentItem.Dish).ConvertTo(),
                amountInMeasureUnits,
                null,
                null,
                amountInMeasureUnits,
                amount,
                accountingAmount,
                null,
                InventoryItemStatus.SAVE,
                inventory) {
                    CurrentActualAmount = amountInMeasureUnits,
                    ContainerName = documentItemContainer.Container.Name,
                    ProductSize = ((IRmsCompatible<Brarovo.Data.ProductSize>)documentItem.ProductSize)?.ConvertTo()
            };
            return result;
        }

        /// <summary>
        /// Both stores must be set, because each one is cast and converted without a null check.
        /// </summary>
        private InternalTransfer ConvertToServerTransfer(IDocument document)
        {
            DateTime documentDate = GetDocumentDate(ProcessingSettings.InternalTransferDefaultTime, document);
            var result = new InternalTransfer(
                                                         Guid.NewGuid(),
                                                         documentDate,
                                                         null,
                                                         DocumentStatus.NEW,
                                                         ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo(),
                                                         ((IRmsCompatible<Brarovo.Data.Store>)document.DestinationStore).ConvertTo());

            // Numbered from 1 over all item and container pairs.
            IEnumerable<InternalTransferItem> items = GetItemsWithContainers(document).Select((x, index) => ConvertToServerTransferItem(x.Item1, x.Item2, index + 1, result));
            result.Items.AddRange(items);
            return result;
        }

        private static InternalTransferItem ConvertToServerTransferItem(IDocumentItem documentItem,
                                                                       IDocumentItemContainer documentItemContainer,
                                                                       int num,
                                                                       InternalTransfer parent)
        {
            // Only the amount converted into measuring units is sent. The container and the
            // product size are not carried over for a transfer.
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);
            return new InternalTransferItem(Guid.NewGuid(),
                                                       num,
                                                       ((IRmsCompatible<Brarovo.Data.Product>)documentItem.Dish).ConvertTo(),
                                                       amountInMeasureUnits,
                                                       null,
                                                       parent);
        }

        /// <summary>
        /// The header names the resulting product with an amount of one in that product's measuring
        /// unit. Every input item points at the header's product as its target.
        /// </summary>
        private TransformationDocument ConvertToTransformation(IDocument document)
        {
            // Takes settings from the document or from its payment type. A mismatched settings
            // class throws InvalidCastException from the cast in GetDocumentSettings.
            ITransformationDocumentTypeSettings settings = GetDocumentSettings<ITransformationDocumentTypeSettings>(document);
            if (settings == null) {
                throw new InvalidOperationException("Transformation document type hasn't settings");
            }

            var sourceStore = ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo();
            var destinationStore = ((IRmsCompatible<Brarovo.Data.Store>)document.DestinationStore).ConvertTo();
            var outputProduct = ((IRmsCompatible<Brarovo.Data.Product>)settings.TransformationResult).ConvertTo();
            var outputMeasureUnit = ((IRmsCompatible<Brarovo.Data.MeasureUnit>)settings.TransformationResult.MeasuringUnit).ConvertTo();
            // Dated by GetDocumentDate using the configured default transformation time.
            DateTime defaultTime = GetDocumentDate(ProcessingSettings.TransformationDefaultTime, document);

            var result = new TransformationDocument(
                                                               Guid.NewGuid(),
                                                               defaultTime,
                                                               null,
                                                               DocumentStatus.NEW,
                                                               sourceStore,
                                                               destinationStore,
                                                               product: outputProduct,
                                                               containerId: null,
                                                               amount: decimal.One,
                                                               amountUnit: outputMeasureUnit);

            // Создание позиций документа.
            IEnumerable<TransformationDocumentItem> items = GetItemsWithContainers(document)
                                                                   .Select((x, index) => ConvertToTransformationItem(x.Item1, x.Item2, index + 1, result));
            result.Items.AddRange(items);

            return result;
        }

        private static TransformationDocumentItem ConvertToTransformationItem(IDocumentItem documentItem,
                                                                             IDocumentItemContainer documentItemContainer,
                                                                             int num,
                                                                             TransformationDocument parent)
        {
            // Each container's amount is converted into the measuring unit of the input product.
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);

            Brarovo.Data.ProductSize productSize = ((ProductSize)documentItem.ProductSize).NullSafeConvertTo();
            Brarovo.Data.Product product = ((IRmsCompatible<Brarovo.Data.Product>)documentItem.Dish).ConvertTo();
            // The amount factor is computed by the product from the item's size and the converted
            // amount.
            decimal productSizeFactor = documentItem.Dish.GetAmountFactor(documentItem.ProductSize, amountInMeasureUnits);

            return new TransformationDocumentItem(
                Guid.NewGuid(),
                num,
                product: product,
                amount: amountInMeasureUnits,
                document: parent,
                productSize: productSize,
                amountFactor: productSizeFactor,
                containerFromId: null,
                amountUnitFrom: ((IRmsCompatible<Brarovo.Data.MeasureUnit>)documentItem.Dish.MeasuringUnit).ConvertTo(),
                productTo: parent.Product,
                containerToId: null);
        }

        /// <summary>
        /// Production needs both stores. Its items carry the product's measuring unit, the size and
        /// the amount factor.
        /// </summary>
        private ProductionDocument ConvertToProduction(IDocument document)
        {
            var sourceStore = ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo();
            var destinationStore = ((IRmsCompatible<Brarovo.Data.Store>)document.DestinationStore).ConvertTo();
            DateTime dateTime = GetDocumentDate(ProcessingSettings.ProductionDefaultTime, document);
            var result = new ProductionDocument(
                                                           Guid.NewGuid(),
                                                           dateTime,
                                                           null,
                                                           DocumentStatus.NEW,
                                                           sourceStore,
                                                           destinationStore);

            IEnumerable<ProductionDocumentItem> items = GetItemsWithContainers(document)
                                                                .Select((x, index) => ConvertToProductionItem(x.Item1, x.Item2, index + 1, result));

            result.Items.AddRange(items);
            return result;
        }

        private static ProductionDocumentItem ConvertToProductionItem(IDocumentItem documentItem,
                                                                     IDocumentItemContainer documentItemContainer,
                                                                     int num,
                                                                     ProductionDocument parent)
        {
            // The amount factor uses the same converted amount that is sent as the item's amount.
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);

            Brarovo.Data.ProductSize productSize = ((ProductSize)documentItem.ProductSize).NullSafeConvertTo();
            decimal productSizeFactor = documentItem.Dish.GetAmountFactor(documentItem.ProductSize, amountInMeasureUnits);

            return new ProductionDocumentItem(
                Guid.NewGuid(),
                num,
                product: ((IRmsCompatible<Brarovo.Data.Product>)documentItem.Dish).ConvertTo(),
                amount: amountInMeasureUnits,
                amountUnit: ((IRmsCompatible<Brarovo.Data.MeasureUnit>)documentItem.Dish.MeasuringUnit).ConvertTo(),
                productSize: productSize,
                amountFactor: productSizeFactor,
                document: parent);
        }

        /// <summary>
        /// Настройки для документа типа "Преобразование".
        /// </summary>
        internal sealed class TransformationDocumentTypeSettings : ITransformationDocumentTypeSettings
        {
            private readonly IProduct transformationResult;

            private TransformationDocumentTypeSettings()
            {
            }

            /// <summary>
            /// Resolves the raw server product into this server's Product entity. A null cache or
            /// product throws ArgumentNullException.
            /// </summary>
            public TransformationDocumentTypeSettings(IDeserializationContext entitiesCache, Brarovo.Data.Product product)
            {
                if (entitiesCache == null) {
                    throw new ArgumentNullException(nameof(entitiesCache));
                }
                if (product == null) {
                    throw new ArgumentNullException(nameof(product));
                }
                transformationResult = entitiesCache.GetServerEntityFor<Brarovo.CashServer.Data.Product, Brarovo.Data.Product>(product);
            }

            public IProduct TransformationResult => transformationResult;
        }

        /// <summary>
        /// Настройки для документа типа "Акт списания".
        /// </summary>
        internal sealed class WriteoffDocumentTypeSettings : IDocumentTypeSettings
        {
            private readonly IAccount accountTo;

            private WriteoffDocumentTypeSettings()
            {
            }

            /// <summary>
            /// A null account throws ArgumentNullException, so an instance built here always has an
            /// account.
            /// </summary>
            public WriteoffDocumentTypeSettings(IAccount accountTo)
            {
                if (accountTo == null) {
                    throw new ArgumentNullException(nameof(accountTo));
                }
                this.accountTo = accountTo;
            }

            public IAccount AccountTo => accountTo;
        }

        /// <summary>
        /// Needs a source store and the write-off settings. The destination account comes from the
        /// settings, not from the document.
        /// </summary>
        private WriteoffDocument ConvertToWriteoff(IDocument document)
        {
            WriteoffDocumentTypeSettings settings = GetDocumentSettings<WriteoffDocumentTypeSettings>(document);
            if (settings == null) {
                throw new InvalidOperationException("Transformation document type hasn't settings");
            }

            var sourceStore = ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo();
            var accountTo = ((IRmsCompatible<Brarovo.Data.Account>)settings.AccountTo).ConvertTo();

            // Dated by GetDocumentDate using the configured default write-off time.
            DateTime dateTime = GetDocumentDate(ProcessingSettings.WriteoffDefaultTime, document);
            var result = new WriteoffDocument(
                                                         Guid.NewGuid(),
                                                         dateTime,
                                                         null,
                                                         DocumentStatus.NEW,
                                                         sourceStore,
                                                         accountTo);

            IEnumerable<WriteoffDocumentItem> items = GetItemsWithContainers(document)
                                                            .Select((x, index) => ConvertToWriteoffItem(x.Item1, x.Item2, index + 1, result));

            result.Items.AddRange(items);
            return result;
        }

        private static WriteoffDocumentItem ConvertToWriteoffItem(IDocumentItem documentItem,
                                                                 IDocumentItemContainer documentItemContainer,
                                                                 int num,
                                                                 WriteoffDocument parent)
        {
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);

            Brarovo.Data.ProductSize productSize = ((ProductSize)documentItem.ProductSize).NullSafeConvertTo();
            decimal productSizeFactor = documentItem.Dish.GetAmountFactor(documentItem.ProductSize, amountInMeasureUnits);

            return new WriteoffDocumentItem(
                Guid.NewGuid(),
                num,
                product: ((IRmsCompatible<Brarovo.Data.Product>)documentItem.Dish).ConvertTo(),
                amount: amountInMeasureUnits,
                amountUnit: ((IRmsCompatible<Brarovo.Data.MeasureUnit>)documentItem.Dish.MeasuringUnit).ConvertTo(),
                productSize: productSize,
                amountFactor: productSizeFactor,
                writeoffDocument: parent);
        }

        /// <summary>
        /// Настройки для документа типа "Расходная накладная".
        /// </summary>
        internal sealed class OutgoingInvoiceDocumentTypeSettings : IDocumentTypeSettings
        {
            private readonly Account accountTo;
            private readonly Account revenueAccount;

            /// <summary>
            /// Either account may be null. Each is resolved into this server's Account only when
            /// given.
            /// </summary>
            public OutgoingInvoiceDocumentTypeSettings(Brarovo.Data.Account accountTo, Brarovo.Data.Account revenueAccount, IDeserializationContext entitiesCache)
            {
                if (entitiesCache == null) {
                    throw new ArgumentNullException(nameof(entitiesCache));
                }

                this.accountTo = entitiesCache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(
                    accountTo);

                this.revenueAccount = entitiesCache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(
                    revenueAccount);
            }
            private OutgoingInvoiceDocumentTypeSettings()
            {
            }

            public Account AccountTo => accountTo;

            public Account RevenueAccount => revenueAccount;
        }

        /// <summary>
        /// The document must have a destination customer: it is converted as the counteragent, it
        /// supplies the price category for every item, and it chooses the debit account. The
        /// header's store is only a default, because each item also carries its own source store.
        /// </summary>
        private OutgoingInvoice ConvertToOutgoingInvoice(IDocument document)
        {
            OutgoingInvoiceDocumentTypeSettings settings = GetDocumentSettings<OutgoingInvoiceDocumentTypeSettings>(document);
            if (settings == null) {
                throw new InvalidOperationException("OutgoingInvoice document type hasn't settings");
            }

            var sourceStore = ((IRmsCompatible<Brarovo.Data.Store>)document.SourceStore).ConvertTo();
            var counteragent = ((User)document.DestinationCustomer).ConvertTo();
            IClientPriceCategory priceCategory = document.DestinationCustomer.PriceCategory;
            // The debit account follows the customer's role, as decided by
            // GetRevenueDebitAccountFor, and the credit account is the discounts account from the
            // chart of accounts.
            var revenueAccountDebit = ((Account)GetRevenueDebitAccountFor(document.DestinationCustomer)).NullSafeConvertTo();
            var revenueAccountCredit = ((Account)CafeSetup.ChartOfAccounts.DiscountsAccount).NullSafeConvertTo();
            var revenueAccount = settings.RevenueAccount.NullSafeConvertTo();
            var destinationAccount = settings.AccountTo.NullSafeConvertTo();
            // Dated by GetDocumentDate using the configured default outgoing invoice time.
            DateTime dateTime = GetDocumentDate(ProcessingSettings.OutgoingInvoiceDefaultTime, document);
            var result = new OutgoingInvoice(
                                                        Guid.NewGuid(),
                                                        dateTime,
                                                        null,
                                                        DocumentStatus.NEW,
                                                        counteragent,
                                                        revenueAccount,
                                                        revenueAccountDebit,
                                                        destinationAccount,
                                                        revenueAccountCredit)
            {
                DefaultStore = sourceStore
            };


            IEnumerable<OutgoingInvoiceItem> items = GetItemsWithContainers(document)
                                                         .Select((x, index) => ConvertToOutgoingInvoiceItem(x.Item1, x.Item2, index + 1, priceCategory, result));

            result.Items.AddRange(items);
            return result;
        }

        /// <summary>
        /// Prices come from the price list for the customer's price category, and VAT comes from
        /// the product's tax category. For example, a price of 118 with 18% VAT and an amount of
        /// 2.5 give a sum of 295, a coefficient of 1.18, a price without VAT of 100 and a sum
        /// without VAT of 250. Without a tax category VAT is zero, so both prices are equal.
        /// </summary>
        private OutgoingInvoiceItem ConvertToOutgoingInvoiceItem(IDocumentItem documentItem,
                                                                IDocumentItemContainer documentItemContainer,
                                                                int num,
                                                                IClientPriceCategory priceCategory,
                                                                OutgoingInvoice parent)
        {
            decimal amountInMeasureUnits = documentItemContainer.Container.CalculateMeasuringUnitsAmount(documentItemContainer.Mode, documentItemContainer.Amount);
            IProduct product = documentItem.Dish;
            IProductSize productSize = documentItem.ProductSize;
            var productSizeToSerialize = ((ProductSize)productSize).NullSafeConvertTo();
            decimal amountFactor = product.GetAmountFactor(productSize, amountInMeasureUnits);
            Brarovo.Data.MeasureUnit measureUnit = ((IRmsCompatible<Brarovo.Data.MeasureUnit>)product.MeasuringUnit).ConvertTo();
            var store = ((IRmsCompatible<Brarovo.Data.Store>)documentItem.SourceStore).ConvertTo();
            var convertedProduct = ((IRmsCompatible<Brarovo.Data.Product>)product).ConvertTo();
            // The price list price includes VAT. The VAT-free price is derived from it, not looked
            // up.
            decimal priceWithVAT = priceListService.GetPrice(product, productSize, priceCategory);
            decimal sumWithVAT = (priceWithVAT * amountInMeasureUnits).CurrencySpecificMoneyRound();
            decimal ndsPercent = priceListService.GetTaxCategory(product, productSize, null, null)?.VatPercent ?? decimal.Zero;
            decimal vatCoefficient = decimal.One + ndsPercent / 100.ToDecimal();
            decimal priceWithoutVAT = (priceWithVAT / vatCoefficient).CurrencySpecificMoneyRound();

            var code = product.Num;

            var item = new OutgoingInvoiceItem(
                id: Guid.NewGuid(),
                num: num,
                product: convertedProduct,
                amount: amountInMeasureUnits,
                amountUnit: measureUnit,
                invoice: parent,
                store: store,
                code: code,
                price: priceWithVAT,
                priceWithoutNds: priceWithoutVAT,
                priceUnit: null,
                sum: sumWithVAT,
                productSize: productSizeToSerialize,
                amountFactor: amountFactor);
            
            item.NdsPercent = ndsPercent;
            // Computed from the rounded VAT-free price times the amount, not by dividing the
            // rounded sum that includes VAT.
            item.SumWithoutNds = (priceWithoutVAT * amountInMeasureUnits).CurrencySpecificMoneyRound();

            return item;
        }

        /// <summary>
        /// Yields one pair for each container of each item, in item order. An item with no
        /// containers contributes nothing to the server document.
        /// </summary>
        private static IEnumerable<(IDocumentItem, IDocumentItemContainer)> GetItemsWithContainers(IDocument document)
        {
            return document.Items.SelectMany(documentItem => documentItem.Containers, (documentItem, documentItemContainer) => (documentItem, documentItemContainer));
        }

        /// <summary>
        /// Incoming inventory gets no comment. Other types get the localized format filled with the
        /// local terminal's names, the saved date and the document number.
        /// </summary>
        private string GetRmsDocumentComment(IDocument document)
        {
            if (document.DocumentType == DocumentType.IncomingInventory) {
                // EVT-7262, дополнительный комментарий к приходной накладной на сервере не нужен.
                return null;
            }

            string format = RmsDocumentCommentFormatResourceId.GetLocalResourceOrDefault();
            ITerminal terminal = localDevices.LocalTerminal;
            return string.Format(format, terminal.FriendlyName, terminal.ComputerName, document.SavedTime.FormatDate(), document.Number);
        }

        /// <summary>
        /// With no default time configured, the exact saved time is used. Otherwise the saved date
        /// is combined with the default time, so a document saved at 23:40 with a default of 09:00
        /// is dated 09:00 on that same day, earlier than the save itself.
        /// </summary>
        private static DateTime GetDocumentDate(TimeSpan? defaultTime, IDocument document)
        {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            // Если время для документа не указано, оно определяется временем сохранения данного документа.
            if (defaultTime == null) {
                return document.SavedTime;
            }
            return document.SavedTime.Date + defaultTime.Value;
        }

        /// <summary>
        /// The checks run in order, so a user who is both a supplier and a client gets the
        /// suppliers account. A user with none of the three roles throws NotSupportedException.
        /// </summary>
        private IAccount GetRevenueDebitAccountFor(IUser counteragent)
        {
            if (counteragent.IsSupplier) {
                return CafeSetup.ChartOfAccounts.SuppliersAccount;
            }
            if (counteragent.IsClient) {
                return CafeSetup.ChartOfAccounts.ClientDeposits;
            }
            if (counteragent.IsEmployee) {
                return CafeSetup.ChartOfAccounts.EmployeeCurrentLiabilities;
            }
            
            throw new NotSupportedException($"Customer “{counteragent.Name}” ({counteragent.Id}) of type {counteragent.Type} is not supported for outgoing invoice.");
        }

        /// <summary>
        /// Returns null when the payment type has no conception and the terminal has no default
        /// point of sale.
        /// </summary>
        private IConception GetDocumentConception(IDocument document)
        {
            // Сначала проверяется, задана ли концепция в типе документа.
            IConception documentTypeConception = document.Type.Conception;
            if (documentTypeConception != null) {
                return documentTypeConception;
            }

            // Если нет, то берётся концепция ТТ по умолчанию.
            IPointOfSale defaultPointOfSalePoint = localDevices.DefaultPointOfSale;
            return defaultPointOfSalePoint?.Conception;
        }

        /// <summary>
        /// Read through the config service on every access, so it reflects the current cafe setup
        /// rather than a value cached at Init.
        /// </summary>
        private ICafeSetup CafeSetup => configService.CafeSetup.Instance;

        /// <summary>
        /// The per-type default times that GetDocumentDate uses come from these settings.
        /// </summary>
        private IDocumentProcessingSettings ProcessingSettings => CafeSetup.DocumentSettings;
    }
}
