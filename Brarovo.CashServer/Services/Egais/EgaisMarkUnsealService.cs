/*
 * Keeps a list of unsealed EGAIS-marked products and lets callers unseal them, cancel an unseal,
 * look one up by mark code and count matching entries. Init picks one of two implementations. On
 * the main cash, requests change the shared EgaisUnsealProducts entity under a lock, queue one
 * EgaisUnsealEvent per product for the cash server, save the entity and return its SyncRevision. A
 * minute ticker also drops entries older than the configured keep period. On a terminal, requests
 * go as DTOs through IRemoteEgaisMarkUnsealService, and a local copy answers lookups and is
 * re-synced from the front entity after its changes settle.
 */
using System.Linq;
using log4net;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Aggregator;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Egais;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Policies;
using Brarovo.Data;
using Brarovo.Data.Models.Update;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Common;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Config.Concrete;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Dms;
using Brarovo.Framework.Common.Extensions;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Egais
{
    /// <summary>
    /// A facade whose public methods check their arguments and delegate to the instance chosen by
    /// Init. The IRemoteEgaisMarkUnsealService region takes DTOs plus user and section ids, which
    /// is the shape the terminal implementation sends.
    /// </summary>
    internal sealed class EgaisMarkUnsealService : ServiceBase, IEgaisMarkUnsealService, IInitable, IRemoteEgaisMarkUnsealService, IHostedRemoteService
    {
        private ICashServer cashServer;
        private IMainCashService mainCashService;
        private IEntitiesManager entitiesManager;
        private IConfigService configService;

        /// <summary>
        /// Stays null until Init runs. Both the facade methods and the remote entry points read it,
        /// so Init has to run first; only the remote entry points check for null.
        /// </summary>
        private EgaisMarkUnsealServiceInstanceBase serviceInstance;

        public EgaisMarkUnsealService(
            ICashServer cashServer,
            IMainCashService mainCashService,
            IEntitiesManager entitiesManager,
            IConfigService configService,
            IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {
            this.cashServer = cashServer;
            this.mainCashService = mainCashService;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
        }

        public void Init()
        {
            // The same front singleton goes to either implementation. The main cash edits and
            // saves it, while the terminal only reads it to refresh its own copy.
            var unsealedProducts = entitiesManager.FrontEntities.GetSingleton<EgaisUnsealProducts>();
            // The choice is made once, from IsMainCash at the moment Init runs.
            serviceInstance = mainCashService.IsMainCash
                ? new MainCashEgaisMarkUnsealService(cashServer, entitiesManager.ServerEntities, configService, unsealedProducts, Log)
                : new TerminalEgaisMarkUnsealService(entitiesManager.FrontEntities, unsealedProducts, Log);
        }

        public bool Unseal(ICollection<IEgaisUnsealProduct> egaisProducts, IUser user, IRestaurantSection section)
        {
            // An empty collection is rejected with ArgumentNullException, just as a null one is,
            // since Enumerable.Any throws that type for a null source.
            if (!egaisProducts.Any())
            {
                throw new ArgumentNullException(nameof(egaisProducts));
            }
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }
            // Success means the chosen implementation returned a revision. A terminal returns null
            // when the main cash can't be reached or answers null, while the main cash throws
            // BrarovoException on a connection error instead.
            return serviceInstance.TryUnseal(egaisProducts, user, section) != null;
        }

        public bool Cancel(ICollection<IEgaisUnsealProduct> egaisProducts, IUser user, IRestaurantSection section)
        {
            if (!egaisProducts.Any())
            {
                throw new ArgumentNullException(nameof(egaisProducts));
            }
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            // Follows the same rule as Unseal: true only when a revision comes back.
            return serviceInstance.TryCancel(egaisProducts, user, section) != null;
        }

        public bool Has(string egaisMarkBarcode)
        {
            if (egaisMarkBarcode == null)
            {
                throw new ArgumentNullException(nameof(egaisMarkBarcode));
            }

            // Both implementations here return a non-null value, but a null would be read as not
            // found.
            bool? hasUnseal = serviceInstance.TryFindUnsealedProduct(egaisMarkBarcode);
            return hasUnseal != null && hasUnseal.Value;
        }

        public int GetUnsealedProductsCount(IEgaisUnsealProduct egaisUnsealProduct)
        {
            if (egaisUnsealProduct == null)
            {
                throw new ArgumentNullException(nameof(egaisUnsealProduct));
            }

            // A null from the instance is reported as zero matches.
            return serviceInstance.TryGetUnsealedProductsCount(egaisUnsealProduct) ?? 0;
        }

        #region IRemoteEgaisMarkUnsealService

        /// <summary>
        /// Пытается вскрыть товары.
        /// Этот метод доступен только на мастер-кассе, на терминалах будет выброшено InvalidOperationException
        /// </summary>
        public int? TryUnseal(EgaisUnsealProductDto[] egaisUnsealProducts, Guid userId, Guid sectionId)
        {
            // Only a null array is rejected here. An empty array is passed on unchanged.
            if (egaisUnsealProducts == null)
            {
                throw new ArgumentNullException(nameof(egaisUnsealProducts));
            }
            // The lambda runs only if this process holds the main-cash implementation.
            return TryExecuteMainCashFunction(mainCashInstance =>
            {
                return mainCashInstance.TryUnseal(egaisUnsealProducts, userId, sectionId);
            });
        }

        /// <summary>
        /// Пытается отменить вскрытие товаров.
        /// Этот метод доступен только на мастер-кассе, на терминалах будет выброшено InvalidOperationException
        /// </summary>
        public int? TryCancel(EgaisUnsealProductDto[] egaisUnsealProducts, Guid userId, Guid sectionId)
        {
            if (egaisUnsealProducts == null)
            {
                throw new ArgumentNullException(nameof(egaisUnsealProducts));
            }
            return TryExecuteMainCashFunction(mainCashInstance =>
            {
                return mainCashInstance.TryCancel(egaisUnsealProducts, userId, sectionId);
            });
        }

        /// <summary>
        /// Returns null, which callers treat as failure, when a request arrives before Init. On a
        /// terminal instance it throws instead, because only the main-cash implementation edits and
        /// saves the entity.
        /// </summary>
        private int? TryExecuteMainCashFunction(Func<MainCashEgaisMarkUnsealService, int?> func)
        {
            if (serviceInstance == null)
            {
                Log.InfoFormat("Received unseal egais products request before initialization");
                return null;
            }
            if (!(serviceInstance is MainCashEgaisMarkUnsealService mainCashInstance))
            {
                throw new InvalidOperationException("This method should be called only on main cash.");
            }
            
            return func(mainCashInstance);
        }

        #endregion

        /// <summary>
        /// The base shared by both implementations. It holds the list entity, the log and the
        /// change subject. Its Try methods return the sync revision, or null when the request could
        /// not be applied.
        /// </summary>
        private abstract class EgaisMarkUnsealServiceInstanceBase
        {
            protected readonly ILog Log;
            protected readonly IEgaisUnsealProducts EgaisUnsealProducts;
            /// <summary>
            /// Both implementations push change notifications here, either as an unsealed event
            /// built from a product collection or as a diff between two snapshots.
            /// </summary>
            protected readonly Subject<EgaisUnsealProductsChangedEventArgs> EgaisUnsealProductsChanged = 
                new Subject<EgaisUnsealProductsChangedEventArgs>();

            /// <summary>
            /// Both arguments are required, and a missing one fails construction with
            /// ArgumentNullException.
            /// </summary>
            protected EgaisMarkUnsealServiceInstanceBase(IEgaisUnsealProducts egaisUnsealProducts, ILog log)
            {
                if (egaisUnsealProducts == null)
                {
                    throw new ArgumentNullException(nameof(egaisUnsealProducts));
                }
                if (log == null)
                {
                    throw new ArgumentNullException(nameof(log));
                }

                Log = log;
                EgaisUnsealProducts = egaisUnsealProducts;
            }

            public abstract int? TryUnseal(
                ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section);

            public abstract int? TryCancel(
                ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section);

            public abstract bool? TryFindUnsealedProduct(string egaisMarkBarcode);

            public abstract int? TryGetUnsealedProductsCount(IEgaisUnsealProduct egaisUnsealProduct);

            /// <summary>
            /// Callers pass either just the newly added products (the unseal paths) or the whole
            /// remaining list (the cancel and prune paths).
            /// </summary>
            protected void OnEgaisProductsUnsealed(ICollection<IEgaisUnsealProduct> egaisUnsealProducts)
            {
                EgaisUnsealProductsChanged.OnNext(
                    EgaisUnsealProductsChangedEventArgs.EgaisProductsUnsealed(egaisUnsealProducts));
            }
        }

        /// <summary>
        /// The main-cash implementation owns the persisted list. Every change queues events, saves
        /// the entity and reports the new SyncRevision.
        /// </summary>
        private sealed class MainCashEgaisMarkUnsealService : EgaisMarkUnsealServiceInstanceBase, IDisposable
        {
            /// <summary>
            /// This field is static, so all instances share it, and each construction overwrites
            /// it. PruneOutdatedInfo reads it on every tick.
            /// </summary>
            private static TimeSpan unsealProductStoringPeriod;

            /// <summary>
            /// The minute-ticker subscription, which is released in Dispose.
            /// </summary>
            private readonly IDisposable subscription;
            private readonly ICashServer cashServer;
            private readonly IServerEntitiesManager serverEntitiesManager;
            private readonly IConfigService configService;
            /// <summary>
            /// Serializes every read and write of the entity list, including the per-minute prune
            /// callback, so a prune can't interleave with an unseal or cancel.
            /// </summary>
            private readonly object syncObj = new object();

            public MainCashEgaisMarkUnsealService(
                ICashServer cashServer,
                IServerEntitiesManager serverEntitiesManager,
                IConfigService configService,
                IEgaisUnsealProducts products,
                ILog log)
                : base(products, log)
            {
                this.cashServer = cashServer;
                this.serverEntitiesManager = serverEntitiesManager;
                this.configService = configService;
                // PruneOutdatedInfo receives the tick time every minute until Dispose drops the
                // subscription.
                subscription = Ticker.Instance.CreateMinuteElapsedObservable().Subscribe(PruneOutdatedInfo);
                // Falls back to DEFAULT_MARK_KEEP_DAYS when EgaisSettings or its MarkKeepDays is
                // null. For example, MarkKeepDays of 3 gives a period of three days.
                unsealProductStoringPeriod = TimeSpan.FromDays(configService.RestarauntDepartment.EgaisSettings?.MarkKeepDays ??
                                                               EgaisIntConstants.DEFAULT_MARK_KEEP_DAYS.Value);
            }

            public void Dispose()
            {
                subscription.Dispose();
            }

            public override bool? TryFindUnsealedProduct(string egaisMarkBarcode)
            {
                lock (syncObj)
                {
                    // Uses an exact mark-code comparison, and any number of matches gives true.
                    return EgaisUnsealProducts.EgaisProducts.Any(
                        p => p.EgaisMarkCode == egaisMarkBarcode);
                }
            }

            public override int? TryGetUnsealedProductsCount(IEgaisUnsealProduct egaisUnsealProduct)
            {
                lock (syncObj)
                {
                    // Entries that are equal apart from their date count together, so the same
                    // product unsealed twice at different times gives 2.
                    return EgaisUnsealProducts.EgaisProducts.Count(p => p.EqualsWithoutDate(egaisUnsealProduct));
                }
            }

            /// <summary>
            /// The remote cancel path. The user and section are resolved from server entities
            /// first. If either is missing, a warning is logged and null is returned before any
            /// event is queued or the list is touched.
            /// </summary>
            public int? TryCancel(IEnumerable<EgaisUnsealProductDto> egaisUnsealProducts, Guid userId, Guid sectionId)
            {
                var user = serverEntitiesManager.TryGet<IUser>(userId);
                if (user == null)
                {
                    Log.WarnFormat("Can not cancel unseal egais products, user {0} wasn't found. Probably server synchronization is outdated.", userId);
                    return null;
                }
                var section = serverEntitiesManager.TryGet<IRestaurantSection>(sectionId);
                if (section == null)
                {
                    Log.WarnFormat("Can not unseal egais products, section {0} wasn't found. Probably server synchronization is outdated.", sectionId);
                    return null;
                }
                ICollection<IEgaisUnsealProduct> products = new Collection<IEgaisUnsealProduct>();
                foreach (var egaisProduct in egaisUnsealProducts)
                {
                    // A DTO without a ProductId, or whose product isn't found on the server, still
                    // produces an entry, but with a null product.
                    IProduct product = egaisProduct.ProductId != null
                        ? serverEntitiesManager.TryGet<IProduct>((Guid)egaisProduct.ProductId)
                        : null;
                        
                    products.Add(new Data.EgaisUnsealProduct(
                        product,
                        egaisProduct.EgaisAlcCode,
                        egaisProduct.EgaisMarkCode,
                        egaisProduct.ProductBarCode,
                        egaisProduct.WriteoffType.Convert(),
                        egaisProduct.FsRarIdOrganization,
                        egaisProduct.UnpackedAmount,
                        egaisProduct.OpenTime,
                        egaisProduct.Volume));
                }
                // Goes through the same locked core as local calls.
                return TryCancel(products, user, section, true);
            }

            /// <summary>
            ///     Пытается отменить вскрытие товара.
            ///     Возвращает ревизию синхронизации списка вскрытых товаров.
            /// </summary>
            public override int? TryCancel(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section)
            {
                // The local entry point, which already holds resolved entities.
                return TryCancel(products, user, section, false);
            }
                
            /// <summary>
            /// The order matters: events are queued first, and the list is changed only if queuing
            /// did not throw.
            /// </summary>
            private int? TryCancel(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section, bool isRemoteRequest)
            {
                lock (syncObj)
                {
                    Log.DebugFormat("Cancel unsealed {0} egais products...", products.Count); 

                    try
                    {
                        // If queuing fails with a connection error, nothing has been removed or
                        // saved yet. The caller gets a BrarovoException carrying the localized
                        // connection-error text.
                        SendProductToUnsealEventToServerIfRequired(products, user, section, EgaisUnsealEventAction.CANCEL);
                    }
                    catch (BrarovoServiceConnectionException e)
                    {
                        throw new BrarovoException(CommonLocalResources.ConnectionError, e);
                    }

                    foreach (var egaisUnsealProduct in products)
                    {
                        // At most one entry is removed per requested product, namely the first
                        // that matches without date. Cancelling one of two equal unseals leaves
                        // one entry, and a product with no match is skipped silently.
                        var product = EgaisUnsealProducts.EgaisProducts
                            .FirstOrDefault(p => p.EqualsWithoutDate(egaisUnsealProduct));
                        if (product != null)
                        {
                            EgaisUnsealProducts.EgaisProducts.Remove(product);
                        }
                    }

                    // The list is saved and then the whole remaining list is published, so
                    // listeners see the current state rather than just what was removed.
                    EgaisUnsealProducts.Save();
                    OnEgaisProductsUnsealed(EgaisUnsealProducts.EgaisProducts);

                    // Read after Save. A terminal stores this value as copyRevision to tell when
                    // its front copy has caught up.
                    return EgaisUnsealProducts.SyncRevision;
                }
            }

            /// <summary>
            /// The remote unseal path. It mirrors the remote cancel: unknown user or section logs a
            /// warning and returns null, and each DTO becomes an entry with its product looked up
            /// on the server.
            /// </summary>
            public int? TryUnseal(IEnumerable<EgaisUnsealProductDto> egaisUnsealProducts, Guid userId, Guid sectionId)
            {
                var user = serverEntitiesManager.TryGet<IUser>(userId);
                if (user == null)
                {
                    Log.WarnFormat("Can not unseal egais products, user {0} wasn't found. Probably server synchronization is outdated.", userId);
                    return null;
                }
                var section = serverEntitiesManager.TryGet<IRestaurantSection>(sectionId);
                if (section == null)
                {
                    Log.WarnFormat("Can not unseal egais products, section {0} wasn't found. Probably server synchronization is outdated.", sectionId);
                    return null;
                }
                
                ICollection<IEgaisUnsealProduct> products = new Collection<IEgaisUnsealProduct>();
                foreach (var egaisProduct in egaisUnsealProducts)
                {
                    IProduct product = egaisProduct.ProductId != null
                        ? serverEntitiesManager.TryGet<IProduct>((Guid)egaisProduct.ProductId)
                        : null;
                        
                    products.Add(new Data.EgaisUnsealProduct(
                        product,
                        egaisProduct.EgaisAlcCode,
                        egaisProduct.EgaisMarkCode,
                        egaisProduct.ProductBarCode,
                        egaisProduct.WriteoffType.Convert(),
                        egaisProduct.FsRarIdOrganization,
                        egaisProduct.UnpackedAmount,
                        egaisProduct.OpenTime,
                        egaisProduct.Volume));
                }

                // Runs under the same lock as local unseals.
                return TryUnseal(products, user, section, true);
            }
            
            /// <summary>
            ///     Пытается вскрыть товары.
            ///     Возвращает ревизию синхронизации списка вскрытых товаров.
            /// </summary>
            public override int? TryUnseal(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section)
            {
                // The local entry point, used when this process is itself the main cash.
                return TryUnseal(products, user, section, false);
            }

            /// <summary>
            /// The locked core for both local and remote unseals.
            /// </summary>
            private int? TryUnseal(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section, bool isRemoteRequest)
            {
                lock (syncObj)
                {
                    Log.DebugFormat("Unseal {0} egais products...", products.Count);

                    try
                    {
                        // The back office event is queued before the local list is changed. If the
                        // connection fails, the list is not saved and no change is raised. The
                        // failure reaches the caller as a BrarovoException with the localized
                        // connection error.
                        SendProductToUnsealEventToServerIfRequired(products, user, section, EgaisUnsealEventAction.UNSEAL);
                    }
                    catch (BrarovoServiceConnectionException e)
                    {
                        throw new BrarovoException(CommonLocalResources.ConnectionError, e);
                    }

                    // Products are appended as given, with no duplicate check, so unsealing the
                    // same mark twice leaves two entries. Only the new products are published.
                    EgaisUnsealProducts.EgaisProducts.AddRange(products);
                    EgaisUnsealProducts.Save();
                    OnEgaisProductsUnsealed(products);

                    return EgaisUnsealProducts.SyncRevision;
                }
            }

            /// <summary>
            /// Builds one NEW EgaisUnsealEvent per product, each with a fresh Guid and the given
            /// action. Every event also carries the current department, group, user and section.
            /// </summary>
            private void SendProductToUnsealEventToServerIfRequired(
                IEnumerable<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section, EgaisUnsealEventAction action)
            {
                // The query is lazy, so events and their Guids are created only when the queue
                // manager enumerates them. UnpackedAmount is divided by 10 and weight-rounded
                // through DecimalUtils, and a null amount stays null.
                var events =
                    products.Select(p => new EgaisUnsealEvent(
                        Guid.NewGuid(),
                        configService.RestarauntDepartment.ConvertTo(),
                        p.OpenTime,
                        false,
                        EgaisUnsealEventStatus.NEW,
                        action,
                        p.WriteoffType,
                        p.FsRarIdOrganization,
                        p.Product?.ConvertTo(),
                        p.ProductBarCode,
                        p.EgaisAlcCode,
                        p.EgaisMarkCode,
                        p.UnpackedAmount / 10 is var x2 && x2 != null ? DecimalUtils.WeightRound((decimal)x2) : null,
                        p.Volume,
                        user.ConvertTo(),
                        configService.Group.Current.ConvertTo(),
                        section.ConvertTo()));
                
                // Any BrarovoServiceConnectionException from here propagates to TryUnseal and
                // TryCancel, which turn it into BrarovoException.
                cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(events);
            }

            /// <summary>
            /// Removes entries whose OpenTime is at or before now minus the keep period. With three
            /// days and a tick at 10:00 on the 10th, an entry opened at 10:00 on the 7th is
            /// removed, and one opened at 10:01 stays.
            /// </summary>
            private void PruneOutdatedInfo(DateTime now)
            {
                lock (syncObj)
                {
                    var productExpirationTime = now - unsealProductStoringPeriod;
                    var outdatedProducts = EgaisUnsealProducts.EgaisProducts.Where(product => product.OpenTime <= productExpirationTime).ToList();

                    // When nothing has expired, Save and the change notification are both skipped.
                    if (outdatedProducts.IsEmpty()) //optimization
                    {
                        return;
                    }

                    // All expired entries go in one call, followed by one save and one
                    // notification carrying the whole remaining list.
                    EgaisUnsealProducts.EgaisProducts.Remove(outdatedProducts);
                    EgaisUnsealProducts.Save();
                    OnEgaisProductsUnsealed(EgaisUnsealProducts.EgaisProducts);
                }
            }
        }      

        /// <summary>
        /// The terminal implementation. It never writes the front entity: changes go to the main
        /// cash through the remote service, and lookups use a local copy.
        /// </summary>
        private sealed class TerminalEgaisMarkUnsealService : EgaisMarkUnsealServiceInstanceBase
        {
            /// <summary>
            /// Source changes are applied only after the front entity has been quiet for this long.
            /// </summary>
            private static readonly TimeSpan CopyUpdateDelay = TimeSpan.FromSeconds(3);

            private readonly object syncObj = new object();

            /// <summary>
            /// Answers Has and count requests without a remote call. It is updated right after a
            /// successful remote call and replaced on resync.
            /// </summary>
            private readonly ICollection<IEgaisUnsealProduct> egaisUnsealProductsCopy;

            private readonly IRemoteEgaisMarkUnsealService remoteService;

            /// <summary>
            /// The last revision reflected in the copy. It starts at 0 and lets the resync skip
            /// source states older than the terminal's own changes.
            /// </summary>
            private int copyRevision;

            public TerminalEgaisMarkUnsealService(IFrontEntitiesManager frontEntitiesManager, IEgaisUnsealProducts products, ILog log)
                : base(products, log)
            {
                // Starts from a snapshot of the front entity at construction.
                this.egaisUnsealProductsCopy = products.EgaisProducts.ToList();
                // Resolved from the container rather than injected.
                this.remoteService = DiHelper.Container.Resolve<IRemoteEgaisMarkUnsealService>();

                // Bursts of front-entity change notifications collapse into one
                // OnEgaisProductsSourceChanged call after three quiet seconds.
                frontEntitiesManager.GetObserverableFor<IEgaisUnsealProducts>().Throttle(CopyUpdateDelay).Subscribe(_ => OnEgaisProductsSourceChanged());
            }

            public override int? TryUnseal(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section)
            {
                lock (syncObj)
                {
                    Log.DebugFormat("Usealed {0} egais products...", products.Count);

                    int? remoteExecutionResult;

                    try
                    {
                        // Only the product DTOs and the user and section ids are sent. The main
                        // cash resolves the entities again on its side.
                        remoteExecutionResult = remoteService.TryUnseal(
                            products.Select(EgaisUnsealProductDto.CreateFrom).ToArray(), user.Id, section.Id);
                    }
                    catch (FrontConnectionException e)
                    {
                        Log.WarnFormat("Can not unseal egais products. {0}", e.Message);
                        return null;
                    }

                    // A null from the main cash (not yet initialized, or user or section unknown
                    // there) leaves the copy and copyRevision unchanged.
                    if (remoteExecutionResult != null)
                    {
                        egaisUnsealProductsCopy.AddRange(products);
                        // Taking the returned revision keeps the next resync from replacing the
                        // copy with a front entity that has not received this change yet.
                        copyRevision = remoteExecutionResult.Value;
                        OnEgaisProductsUnsealed(products);
                    }

                    return remoteExecutionResult;
                }
            }

            public override int? TryCancel(ICollection<IEgaisUnsealProduct> products, IUser user, IRestaurantSection section)
            {
                lock (syncObj)
                {
                    Log.DebugFormat("Cancel unsealed {0} egais products...", products.Count);

                    int? remoteExecutionResult;

                    try
                    {
                        // Mirrors TryUnseal: DTOs and ids go to the main cash.
                        remoteExecutionResult = remoteService.TryCancel(
                            products.Select(EgaisUnsealProductDto.CreateFrom).ToArray(), user.Id, section.Id);

                    }
                    catch (FrontConnectionException e)
                    {
                        Log.WarnFormat("Can not cancel unseal egais products. {0}", e.Message);
                        return null;
                    }

                    if (remoteExecutionResult != null)
                    {
                        // The copy is updated the way the main cash updates its list: the first
                        // entry matching without date is removed per requested product, and
                        // products with no match are ignored.
                        foreach (var egaisUnsealProduct in products)
                        {
                            var product = 
                                egaisUnsealProductsCopy
                                    .FirstOrDefault(p => p.EqualsWithoutDate(egaisUnsealProduct));
                            if (product != null)
                            {
                                egaisUnsealProductsCopy.Remove(product);
                            }
                        }

                        // Publishes the whole remaining copy, matching the main-cash cancel
                        // notification.
                        copyRevision = remoteExecutionResult.Value;
                        OnEgaisProductsUnsealed(egaisUnsealProductsCopy);
                    }

                    return remoteExecutionResult;
                }
            }

            public override bool? TryFindUnsealedProduct(string egaisMarkBarcode)
            {
                lock (syncObj)
                {
                    // Reads only the local copy, which can lag the main cash until the next
                    // resync.
                    return egaisUnsealProductsCopy.Any(p => p.EgaisMarkCode == egaisMarkBarcode);
                }
            }

            public override int? TryGetUnsealedProductsCount(IEgaisUnsealProduct egaisUnsealProduct)
            {
                lock (syncObj)
                {
                    // Counts matches ignoring date, as on the main cash.
                    return egaisUnsealProductsCopy.Count(p => p.EqualsWithoutDate(egaisUnsealProduct));
                }
            }

            /// <summary>
            /// Runs after the throttle and adopts the front entity's list unless it is older than
            /// what the copy already shows.
            /// </summary>
            private void OnEgaisProductsSourceChanged()
            {
                lock (syncObj)
                {
                    var sourceRevision = EgaisUnsealProducts.SyncRevision;

                    // For example, if a local unseal set copyRevision to 12 and the front entity
                    // still reports 11, nothing changes. Once it reports 12 or more, the copy is
                    // replaced.
                    if (sourceRevision < copyRevision)
                    {
                        return;
                    }

                    var newProducts = EgaisUnsealProducts.EgaisProducts;

                    // The diff between the old copy and the new list is taken before the copy is
                    // overwritten, so the event describes exactly what changed.
                    var args = 
                        EgaisUnsealProductsChangedEventArgs
                            .Diff(egaisUnsealProductsCopy.ToArray(), newProducts.ToArray());

                    // Replaces the copy's contents with the front entity's products.
                    egaisUnsealProductsCopy.Set(newProducts);

                    EgaisUnsealProductsChanged.OnNext(args);

                    // Recording the source revision means later notifications are compared against
                    // it.
                    copyRevision = sourceRevision;
                }
            }
        }
    }
}
