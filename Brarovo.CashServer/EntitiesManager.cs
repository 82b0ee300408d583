/*
 * Ties together three entity groups (front, server, and common customers and streets) over one
 * shared EntitiesStorage. Actions posted to entityEventsObserver are queued on a subject and run
 * one by one on a dedicated EventLoopScheduler thread; common-entity saves use this to publish
 * change notifications off the saving thread. Server and front entities are loaded through one
 * deserialization context and then applied, server first. Common entities become available only
 * after PrepareEntitiesStorage has prepared the database and read the agent's sync state. Reads
 * from storage are taken under the server entities' read lock, and the results are kept in two
 * bounded caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using log4net;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Common.Core;
using System.Reactive.Concurrency;
using System.Text;
using System.Reactive;
using Brarovo.CashServer.EntityManager;
using Brarovo.CashServer.UpgradeTool.Core.Services;
using Brarovo.Framework.Common.Exceptions;
using IxteMex.Localization.Resources;
using Microsoft.Extensions.Logging;

namespace Brarovo.CashServer
{
    internal sealed partial class EntitiesManager : IEntitiesManager
    {
        /// <summary>
        /// Shared with the nested CommonEntitiesManager, which logs through this same logger.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(EntitiesManager));

        /// <summary>
        /// Collects the completion hook, the event-loop subscription and the subject so that
        /// Dispose can release them together.
        /// </summary>
        private readonly CompositeDisposable resources = new CompositeDisposable();

        internal EntitiesManager(ISerializableConfigService serializableConfigService)
        {
            var entityEventsSubject = new Subject<Action>();

            // The lambda reads entityEventsObserver only when it runs at disposal, so the field
            // assigned further down is set by then.
            resources.Add(Disposable.Create(() =>
            {
                // Нельзя позволять наблюдаемым сущностям ждать редактирование сущностей при закрытии приложении
                entityEventsObserver.OnCompleted();
            }));

            // Нельзя выполнять изменение сущностей в том же потоке, что и загрузка
            resources.Add(
                entityEventsSubject
                    .ObserveOn(new EventLoopScheduler())
                    .Subscribe(action => action()));

            // The subject is disposed together with its subscription, so nothing more can be
            // posted once the manager is disposed.
            resources.Add(entityEventsSubject);

            // Exposed only as IObserver<Action>, so code posting actions cannot subscribe to or
            // dispose the subject.
            entityEventsObserver = entityEventsSubject;

            // Each sub-manager gets this instance as its back-reference.
            frontEntities = new FrontEntitiesManager(this);
            serverEntities = new ServerEntitiesManager(this);

            // Created after serverEntities because the storage is handed
            // serverEntities.GetReadLock as its lock factory.
            storage = new EntitiesStorage(HomePathHelper.EntitiesStoragePath, serverEntities.GetReadLock,
                serializableConfigService);
        }

        private static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>
        /// Storage is disposed before resources, and disposing resources completes the event queue.
        /// </summary>
        public void Dispose()
        {
            storage.Dispose();
            resources.Dispose();
        }

        internal EntitiesStorage Storage => storage;

        private readonly EntitiesStorage storage;
        private readonly IObserver<Action> entityEventsObserver;

        public IFrontEntitiesManager FrontEntities => frontEntities;

        public IServerEntitiesManager ServerEntities => serverEntities;

        /// <summary>
        /// Explicit interface implementation returning the same field as the internal property;
        /// both are null until PrepareEntitiesStorage runs.
        /// </summary>
        ICommonEntitiesManager IEntitiesManager.CommonEntities => commonEntities;

        internal CommonEntitiesManager CommonEntities => commonEntities;

        /// <summary>
        /// Must be called before any common-entity access. The CommonEntitiesManager constructor
        /// reads the sync state for agentId from storage, so the database has to be prepared first,
        /// and the call throws if that agent has no sync state.
        /// </summary>
        public void PrepareEntitiesStorage(bool verifyDatabase, Guid agentId)
        {
            storage.PrepareDatabase(verifyDatabase);
            commonEntities = new CommonEntitiesManager(this, agentId);
        }

        private readonly FrontEntitiesManager frontEntities;
        private readonly ServerEntitiesManager serverEntities;
        /// <summary>
        /// Not readonly because it is assigned in PrepareEntitiesStorage rather than in the
        /// constructor.
        /// </summary>
        private CommonEntitiesManager commonEntities;

        /// <summary>
        /// This aggregate has no single entity manager, so the property always throws.
        /// </summary>
        public IBaseEntityManager EntityManager => throw new NotSupportedException();

        /// <summary>
        /// Matches on exact type equality, so a subclass of ServerEntity or FrontEntity falls
        /// through to the exception. The cast goes through object because the compiler cannot
        /// convert a concrete manager straight to the generic interface.
        /// </summary>
        public IRootEntitiesProvider<TRootEntityBaseType> GetEntities<TRootEntityBaseType>()
            where TRootEntityBaseType : Entity, IRootEntity
        {
            if (typeof(TRootEntityBaseType) == typeof(ServerEntity))
            {
                return (IRootEntitiesProvider<TRootEntityBaseType>)(object)serverEntities;
            }
            if (typeof(TRootEntityBaseType) == typeof(FrontEntity))
            {
                return (IRootEntitiesProvider<TRootEntityBaseType>)(object)frontEntities;
            }
            if (typeof(TRootEntityBaseType) == typeof(PersistedEntity))
            {
                // A new empty provider is created on every call for PersistedEntity.
                return new DummyFrontRootEntityProvider<TRootEntityBaseType>();
            }
            throw new InvalidOperationException(string.Format("Type '{0}' not supported", typeof(TRootEntityBaseType)));
        }

        /// <summary>
        /// Returns null when the server entities yield nothing; in that case front entities are not
        /// loaded at all. Cancellation is checked only once, between the server and front loads.
        /// </summary>
        internal Pair<Pair<EntitiesVersion, List<ServerEntity>>, IReadOnlyList<FrontEntity>>? LoadEntities(
            CancellationToken cancelationToken = default)
        {
            // One context spans both loads, so the uninitialized-entity check below covers
            // entities referenced from either set.
            var context = new DeserializationContext(this, checkNestedEntitiesUniqueness: true);

            var serverEntitiesLoaded = serverEntities.LoadEntities(context);
            if (serverEntitiesLoaded == null) return null;

            cancelationToken.ThrowIfCancellationRequested();

            IReadOnlyList<FrontEntity> frontEntitiesLoaded = frontEntities.LoadEntities(context);

            // Any entity still uninitialized after both loads makes the whole load fail instead of
            // returning a partial result.
            if (context.UninitializedEntities.Any())
            {
                throw new UninitializedEntitiesAfterDeserializationException(
                    context.GetUninitializedEntitiesLogMessage());
            }

            return Tuples.Pair(serverEntitiesLoaded.Value, frontEntitiesLoaded);
        }

        /// <summary>
        /// Applies the pair produced by LoadEntities, server entities first and then front
        /// entities.
        /// </summary>
        internal void ApplyUpdate(IRmsUpdateService rmsUpdateService,
            Pair<Pair<EntitiesVersion, List<ServerEntity>>, IReadOnlyList<FrontEntity>> entities)
        {
            serverEntities.ApplyLoadedEntities(rmsUpdateService, entities.First.First, entities.First.Second);
            frontEntities.ApplyLoadedEntities(entities.Second);
        }

        public void Reset()
        {
            frontEntities.Reset();
            serverEntities.Reset();
        }

        /// <summary>
        /// Only the front entities' loaded flag is consulted; server entities do not affect this
        /// value.
        /// </summary>
        public bool IsEmpty => !frontEntities.IsFrontEntitiesLoaded;

        internal sealed partial class CommonEntitiesManager : ICommonEntitiesManager
        {
            /// <summary>
            /// Takes the database id and the starting revision from the local agent's sync state.
            /// If the agent has no sync state, the constructor throws and no common-entity manager
            /// exists.
            /// </summary>
            public CommonEntitiesManager(EntitiesManager entitiesManager, Guid agentId)
            {
                if (entitiesManager == null)
                {
                    throw new ArgumentNullException(nameof(entitiesManager));
                }
                localAgentId = agentId;
                var syncState = entitiesManager.Storage.GetSyncState(localAgentId);
                if (syncState == null)
                {
                    throw new InvalidOperationException(
                        string.Format(CommonLocalResources.NoSyncStateForAgentFormat, localAgentId));
                }
                DatabaseId = syncState.DatabaseId;
                currentRevision = syncState.MaxRevision;
                this.entitiesManager = entitiesManager;
                Log.DebugFormat("Initialized common entities, agent id = {0}, database id = {1}, revision = {2}",
                    localAgentId, DatabaseId, CurrentRevision);
            }

            /// <summary>
            /// Flattens each change set into single entities, customers before streets, and keeps
            /// those of type T.
            /// </summary>
            public IObservable<T> GetObserverableFor<T>() where T : ICommonEntity
            {
                return Changes
                    .SelectMany(e => e.Customers.Concat<ICommonEntity>(e.Streets))
                    .OfType<T>();
            }

            /// <summary>
            /// Emits only sets that contain customers, so a save that changed only streets produces
            /// nothing here.
            /// </summary>
            public IObservable<IReadOnlyList<ICustomerEntity>> CustomerChanges => Changes
                .Select(e => e.Customers)
                .Where(customers => customers.Any());

            public IObservable<IReadOnlyList<IStreetEntity>> StreetChanges => Changes
                .Select(e => e.Streets)
                .Where(streets => streets.Any());

            /// <summary>
            /// Values arrive on the event-loop thread, because SaveInternal posts them through
            /// entityEventsObserver.
            /// </summary>
            public IObservable<CommonEntitiesSet> Changes => changes;

            public Guid DatabaseId { get; }

            public int CurrentRevision => currentRevision;

            /// <summary>
            /// Strict form of TryGet that throws when the id is found neither in the cache nor in
            /// storage.
            /// </summary>
            public T Get<T>(Guid id) where T : class, ICommonEntity
            {
                var res = TryGet<T>(id);
                if (res == null)
                {
                    throw new InvalidOperationException($"CommonEntity '{id}' not found");
                }
                return res;
            }

            /// <summary>
            /// Dispatches on whether T is a customer or a street type, checking the customer type
            /// first. It looks in the cache, then reads storage under the server read lock and
            /// caches any hit. Returns null when the id is absent, since casting a null reference
            /// to T stays null.
            /// </summary>
            public T TryGet<T>(Guid id) where T : class, ICommonEntity
            {
                if (typeof(ICustomer).IsAssignableFrom(typeof(T)))
                {
                    var rCustomer = customerCache.TryGet(id);
                    if (rCustomer != null)
                    {
                        return (T)rCustomer;
                    }
                    var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                    ICustomerEntity customer;
                    using (entitiesManager.serverEntities.GetReadLock())
                    {
                        // The street cache is passed in so nested streets can come from the cache
                        // rather than being read again.
                        customer = entitiesManager.storage.GetCustomersByIds(new[] { id }, context, streetCache)
                            .SingleOrDefault();
                    }
                    if (customer != null)
                    {
                        customerCache.AddOrUpdate(customer);
                    }
                    return (T)customer;
                }
                if (typeof(IStreet).IsAssignableFrom(typeof(T)))
                {
                    var rStreet = streetCache.TryGet(id);
                    if (rStreet != null)
                    {
                        return (T)rStreet;
                    }
                    var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                    IStreetEntity street;
                    using (entitiesManager.serverEntities.GetReadLock())
                    {
                        street = entitiesManager.storage.GetStreetsByIds(new[] { id }, context).SingleOrDefault();
                    }
                    if (street != null)
                    {
                        streetCache.AddOrUpdate(street);
                    }
                    return (T)street;
                }
                // Any type outside the two supported families is rejected.
                throw new NotSupportedException("Unknown type: " + typeof(T));
            }
            /// <summary>
            /// Serializes SaveInternal so that reading the revision, advancing it, updating the
            /// caches and queueing the event happen as one step.
            /// </summary>
            private readonly object syncObj = new object();

            /// <summary>
            /// Reads straight from storage; it neither consults nor fills the street cache.
            /// </summary>
            public IReadOnlyCollection<IStreetEntity> GetAllStreets()
            {
                var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                using (entitiesManager.serverEntities.GetReadLock())
                {
                    return entitiesManager.storage.GetAllStreets(context);
                }
            }

            public void Save(params ICommonEntity[] entities)
            {
                if (entities == null)
                {
                    throw new ArgumentNullException(nameof(entities));
                }
                // An array already implements IReadOnlyCollection, so the params overload just
                // forwards.
                Save((IReadOnlyCollection<ICommonEntity>)entities);
            }

            /// <summary>
            /// Every entity must be a CommonEntity, because UpdateEntityTimestamp casts them. After
            /// stamping, only Customer and Street instances are passed on, so a batch holding
            /// neither makes SaveInternal throw.
            /// </summary>
            public void Save(IReadOnlyCollection<ICommonEntity> entities)
            {
                if (entities == null)
                {
                    throw new ArgumentNullException(nameof(entities));
                }
                if (!entities.Any())
                {
                    throw new ArgumentException("Entities is empty.", nameof(entities));
                }
                UpdateEntityTimestamp(entities);
                SaveInternal(
                    entities.OfType<Customer>().ToList(),
                    entities.OfType<Street>().ToList());
            }

            /// <summary>
            /// Shared by local saves and callers passing a remote sync state and RMS revisions,
            /// which are forwarded to storage unchanged.
            /// </summary>
            internal void SaveInternal(
                IReadOnlyList<Customer> customers,
                IReadOnlyList<Street> streets,
                SyncState remoteSyncState = null,
                RmsLocalRevisions rmsLocalRevisions = null)
            {
                if (customers == null)
                {
                    throw new ArgumentNullException(nameof(customers));
                }
                if (streets == null)
                {
                    throw new ArgumentNullException(nameof(streets));
                }
                if (!customers.Any() && !streets.Any())
                {
                    throw new ArgumentException("Customers and streets both are empty.");
                }
                // Customers holding null phones or addresses are only logged, together with a
                // stack trace; they are still saved.
                var broken = customers.Where(c => c.Addresses.Contains(null) || c.Phones.Contains(null)).ToArray();
                if (broken.Length > 0)
                {
                    var message = new StringBuilder();
                    foreach (var x in broken)
                    {
                        if (x.Phones.Contains(null))
                        {
                            message.AppendFormat("Customer {0} has null phone: {1}", x.Id,
                                x.Phones.Select(phone => phone?.Number ?? "null").Join(", ")).AppendLine();
                        }
                        if (x.Addresses.Contains(null))
                        {
                            message.AppendFormat("Customer {0} has null address: {1}", x.Id,
                                x.Addresses.Select(addr => addr?.ToString() ?? "null").Join(", ")).AppendLine();
                        }
                    }
                    Log.InfoFormat("Saving broken customers:{0}{1}{2}", Environment.NewLine, message, Environment.StackTrace);
                }
                lock (syncObj)
                {
                    var sw = Stopwatch.StartNew();
                    // The storage call advances a local copy by ref. The result is written back
                    // before the empty-change check, so the revision can move even when no entity
                    // changed.
                    int newCurrentRevision = currentRevision;
                    var changedEntities = entitiesManager.storage.UpdateOrInsertCommonEntities(
                        customers, streets, localAgentId, DatabaseId, ref newCurrentRevision,
                        remoteSyncState, rmsLocalRevisions);
                    currentRevision = newCurrentRevision;
                    // With nothing changed, the caches are left alone and no change event is
                    // raised.
                    if (changedEntities.Customers.Count == 0 && changedEntities.Streets.Count == 0)
                        return;
                    Log.DebugFormat("Saved {0} customers and {1} streets within {2} ms, current revision = {3}",
                        changedEntities.Customers.Count,
                        changedEntities.Streets.Count,
                        sw.ElapsedMilliseconds,
                        CurrentRevision);
                    // The caches receive the entities as returned by storage, not the instances
                    // the caller passed in.
                    if (changedEntities.Customers.Any())
                        customerCache.AddOrUpdate(changedEntities.Customers);
                    if (changedEntities.Streets.Any())
                        streetCache.AddOrUpdate(changedEntities.Streets);
                    // Queued while still holding the lock, so events keep the save order.
                    // Subscribers to Changes run on the event-loop thread, outside this lock.
                    entitiesManager.entityEventsObserver.OnNext(() =>
                        changes.OnNext(changedEntities));
                }
            }

            /// <summary>
            /// Makes each timestamp strictly increase. For example, a stored 1700 with a current
            /// time of 1650 becomes 1701, while a current time of 1800 gives 1800. One changer id
            /// is shared by the whole batch, and each entity's RMS-known flag is cleared.
            /// </summary>
            private static void UpdateEntityTimestamp(IEnumerable<ICommonEntity> commonEntities)
            {
                var timestampNow = DateTime.UtcNow.ToUnixTime();
                var changerGuid = Guid.NewGuid();

                foreach (var commonEntity in commonEntities.Cast<CommonEntity>())
                {
                    commonEntity.UpdateTimestamp(
                        timestampNow > commonEntity.Timestamp ? timestampNow : commonEntity.Timestamp + 1,
                        changerGuid);
                    commonEntity.ResetIsKnownToRmsFlag();
                }
            }

            /// <summary>
            /// An empty request returns at once. Cached customers come first, and the missing ones
            /// are read from storage under the server read lock and appended, so the result is not
            /// in request order.
            /// </summary>
            public IReadOnlyList<ICustomerEntity> GetCustomersByIds(IReadOnlyCollection<Guid> customersIds,
                bool readStreets = true)
            {
                if (customersIds == null)
                {
                    throw new ArgumentNullException(nameof(customersIds));
                }
                if (customersIds.IsEmpty())
                {
                    return Array.Empty<ICustomerEntity>();
                }
                // проверяем в кэше, если уже есть, то берем из кэша
                var res = customerCache.TryGet(customersIds, out var notExisted);
                if (notExisted.IsEmpty())
                    return res;
                // иначе вычитываем из БД и сохраняем в кэше
                var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                IReadOnlyCollection<ICustomerEntity> notCachedCustomers;
                using (entitiesManager.serverEntities.GetReadLock())
                {
                    notCachedCustomers = entitiesManager.storage.GetCustomersByIds(notExisted, context, streetCache, readStreets);
                }
                res.AddRange(notCachedCustomers);
                // Customers read without their streets are left out of the cache, so a later
                // cached lookup cannot return one of them. Cache hits are returned whatever
                // readStreets is.
                if (readStreets)
                    customerCache.AddOrUpdate(notCachedCustomers);
                return res;
            }

            /// <summary>
            /// The range is half-open. For example, arguments 5 and 8 return entities at revisions
            /// 6, 7 and 8. Both queries share one read lock and one context, and nothing is cached.
            /// </summary>
            public CommonEntitiesSet GetEntitiesByLocalRevisionRange(int fromRevisionExclusive, int toRevisionInclusive)
            {
                var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                using (entitiesManager.serverEntities.GetReadLock())
                {
                    var customers = entitiesManager.storage.GetCustomersByLocalRevisionRange(fromRevisionExclusive,
                        toRevisionInclusive, context);
                    var streets = entitiesManager.storage.GetStreetsByLocalRevisionRange(fromRevisionExclusive,
                        toRevisionInclusive, context);
                    return new CommonEntitiesSet(customers, streets);
                }
            }
            /// <summary>
            /// Same cache-then-storage pattern as GetCustomersByIds; every street loaded from
            /// storage is added to the cache.
            /// </summary>
            public IReadOnlyCollection<IStreetEntity> GetStreetsByIds(IReadOnlyCollection<Guid> streetsIds)
            {
                if (streetsIds == null)
                {
                    throw new ArgumentNullException(nameof(streetsIds));
                }
                // проверяем в кэше, если уже есть, то берем из кэша
                var streets = streetCache.TryGet(streetsIds, out var notExisted);
                if (!notExisted.Any())
                    return streets;
                // иначе вычитываем из БД и сохраняем в кэше
                var context = new DeserializationContext(entitiesManager, checkNestedEntitiesUniqueness: false);
                IReadOnlyCollection<IStreetEntity> notCachedStreets;
                using (entitiesManager.serverEntities.GetReadLock())
                {
                    notCachedStreets = entitiesManager.storage.GetStreetsByIds(notExisted, context);
                }
                streets.AddRange(notCachedStreets);
                streetCache.AddOrUpdate(notCachedStreets);
                return streets;
            }

            /// <summary>
            /// When the agent has no sync state, the default value of CommonEntitiesSyncRevisions
            /// is returned.
            /// </summary>
            public CommonEntitiesSyncRevisions GetSyncRevisionsOf(Guid agentId)
            {
                var syncState = entitiesManager.storage.GetSyncState(agentId);
                return syncState != null
                    ? new CommonEntitiesSyncRevisions(syncState.MaxRevision, syncState.SyncRevision)
                    : default;
            }

            /// <summary>
            /// Null when the agent has no sync state.
            /// </summary>
            public Guid? GetDatabaseIdOf(Guid agentId)
            {
                return entitiesManager.storage.GetSyncState(agentId)?.DatabaseId;
            }

            /// <summary>
            /// Both revisions are -1 when storage holds no entities version.
            /// </summary>
            public RmsLocalRevisions GetRmsServerLocalRevision()
            {
                EntitiesVersion entitiesVersion = entitiesManager.storage.GetEntitiesVersion();
                return entitiesVersion == null
                    ? new RmsLocalRevisions(-1, -1)
                    : new RmsLocalRevisions(
                        entitiesVersion.CustomersRevision,
                        entitiesVersion.StreetsRevision);
            }


            private readonly Subject<CommonEntitiesSet> changes = new Subject<CommonEntitiesSet>();

            /// <summary>
            /// Each cache is built with a capacity argument of 1000.
            /// </summary>
            private readonly EntitiesStorage.LinkedListCache<ICustomerEntity> customerCache
                = new EntitiesStorage.LinkedListCache<ICustomerEntity>(1000);

            private readonly EntitiesStorage.LinkedListCache<IStreetEntity> streetCache
                = new EntitiesStorage.LinkedListCache<IStreetEntity>(1000);

            private readonly EntitiesManager entitiesManager;
            private readonly Guid localAgentId;

            /// <summary>
            /// Volatile so that CurrentRevision, which reads without taking syncObj, sees the
            /// latest value written by SaveInternal.
            /// </summary>
            private volatile int currentRevision;
        }
    }
}
