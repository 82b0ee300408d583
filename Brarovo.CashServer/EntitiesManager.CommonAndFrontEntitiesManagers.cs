/*
 * Serves two kinds of entity sets kept by EntitiesManager. CommonEntitiesManager.LoadMetadata
 * pages through customers and streets by their LocalRevision and returns their id and timestamp
 * metadata, together with the revision a caller should resume from. FrontEntitiesManager maps
 * front service interfaces to concrete entity classes once, in its static constructor. It reads
 * immutability and constancy flags from each entity type's FrontRootEntityAttribute. Its Delete
 * and Save check the caller's lock token first, then hand the synchronized entities and a deferred
 * action to Services.FrontUpdate, and only that action changes the entity list, storage and event
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.CommonEntities;
using Brarovo.CashServer.Services.CommonEntities.ServiceContracts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using log4net;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.EntitiesCommands;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.FiscalDocument;
using Brarovo.CashServer.Managers.Extensions;
using Brarovo.CashServer.Services.Data.FiscalDocument;
using Brarovo.CashServer.Services.Dto;
using Brarovo.Data;
using LockInfo = Brarovo.CashServer.Services.Data.LockInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using FrontCommonSettings = Brarovo.CashServer.Data.Entities.FrontCommonSettings;
using FrontGroupSettings = Brarovo.CashServer.Data.Entities.FrontGroupSettings;
using Brarovo.CashServer.Services.FrontSettings;
using Brarovo.CashServer.Services.LongRunningOperations;

namespace Brarovo.CashServer
{
    internal sealed partial class EntitiesManager
    {
        /// <summary>
        /// Класс, который управляет общими сущностями
        /// </summary>
        internal sealed partial class CommonEntitiesManager : ICommonEntitiesManager
        {
            /// <summary>
            /// The logger is created for the CommonEntitiesSynchronizationClient type, so messages
            /// from it appear under that category rather than this class's.
            /// </summary>
            private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CommonEntitiesSynchronizationClient));

            /// <summary>
            /// Returns metadata for entities whose LocalRevision lies in (startRevisionExclusive;
            /// currentRevision]. It scans in revision windows of at most maxCount revisions and
            /// stops once the collected total reaches maxCount. Each window is added whole, so the
            /// result can hold more than maxCount items.
            /// </summary>
            internal MetadataResponse LoadMetadata(int startRevisionExclusive, int maxCount)
            {
                // The whole read, including every comparison against currentRevision, runs while
                // holding syncObj.
                lock (syncObj)
                {
                    // The caller must ask for a start strictly below currentRevision. An equal
                    // start, meaning nothing new, is an error rather than an empty response.
                    if (startRevisionExclusive >= currentRevision)
                        throw new ArgumentException(string.Format("{0} must be less than {1}, but {2} >= {3}",
                            nameof(startRevisionExclusive), nameof(currentRevision), startRevisionExclusive,
                            currentRevision), nameof(startRevisionExclusive));

                    var resultCustomers = new List<CommonEntityMetadata>();
                    var resultStreets = new List<CommonEntityMetadata>();

                    var fromRevisionExclusive = startRevisionExclusive;
                    using (var dataContext = entitiesManager.storage.GetEntitiesDataContext(AccessMode.ReadOnly))
                    {
                        // Example: start 10, currentRevision 100, maxCount 20. The first window
                        // reads (10;30]. If that yields 5 rows, the next reads (30;50], and so on
                        // until 20 rows are collected or 100 is reached. With maxCount of zero or
                        // less the loop never runs, and the empty check below throws.
                        while (resultCustomers.Count + resultStreets.Count < maxCount && fromRevisionExclusive < currentRevision)
                        {
                            // Math.Min keeps the window's upper bound from passing
                            // currentRevision, so the last window can be shorter than maxCount
                            // revisions.
                            var toRevisionInclusive = Math.Min(currentRevision, fromRevisionExclusive + maxCount);
                            resultCustomers.AddRange(dataContext.Customers.Where(x => x.LocalRevision > fromRevisionExclusive && x.LocalRevision <= toRevisionInclusive)
                                .Select(x => new CommonEntityMetadata { Id = x.Id, Timestamp = x.Timestamp, TimestampId = x.TimestampId }));
                            resultStreets.AddRange(dataContext.Streets.Where(x => x.LocalRevision > fromRevisionExclusive && x.LocalRevision <= toRevisionInclusive)
                                .Select(x => new CommonEntityMetadata { Id = x.Id, Timestamp = x.Timestamp, TimestampId = x.TimestampId }));
                            // The next window starts after this one. After the loop this value is
                            // the upper bound of the last window read.
                            fromRevisionExclusive = toRevisionInclusive;
                        }
                    }

                    // Reaching this point with both lists empty means the range held revisions but
                    // no customer or street rows. That is reported as an error rather than as an
                    // empty page.
                    if (resultCustomers.IsEmpty() && resultStreets.IsEmpty())
                        throw new InvalidOperationException(string.Format("Couldn't load metadata between revisions ({0}; {1}]", startRevisionExclusive, currentRevision));

                    // SyncRevision below MaxRevision tells the caller that the page stopped early
                    // because of maxCount and that it can continue from SyncRevision.
                    return new MetadataResponse
                    {
                        Customers = resultCustomers.ToArray(),
                        Streets = resultStreets.ToArray(),
                        SyncRevision = fromRevisionExclusive,
                        MaxRevision = currentRevision,
                    };
                }
            }
        }

        /// <summary>
        /// Эмуляции класса, который управляет фронтовыми сущностями.
        /// </summary>
        private sealed class DummyFrontRootEntityProvider<TRootEntityBaseType>
            : IRootEntitiesProvider<TRootEntityBaseType>
            where TRootEntityBaseType : Entity, IRootEntity
        {
            /// <summary>
            /// Every lookup through Get fails with NotSupportedException.
            /// </summary>
            public TRootEntityBaseType Get(Guid id)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Returns null for every id, so this provider reports that no entity exists.
            /// </summary>
            public TRootEntityBaseType TryGet(Guid id)
            {
                return null;
            }
        }

        /// <summary>
        /// Класс, который управляет фронтовыми сущностями.
        /// </summary>
        internal sealed partial class FrontEntitiesManager : RootEntitiesManager<FrontEntity, IFrontEntity, FrontRootEntityAttribute>, IFrontEntitiesManager
        {
            /// <summary>
            /// The flag is read under the read side of accessLock, so the value seen is consistent
            /// with writers that hold the write lock.
            /// </summary>
            internal bool IsFrontEntitiesLoaded { get { using(accessLock.GetReadLock()) { return isFrontEntitiesLoaded; } } }

            /// <summary>
            /// Кэш: Тип фронтовой сущности -> Является ли сущность неизменяемой.
            /// </summary>
            private static readonly ThreadSafeCache<Type, bool> TypeToImmutabilityCache = new ThreadSafeCache<Type, bool>(IsImmutableEntity);

            /// <summary>
            /// Кэш: Тип фронтовой сущности -> Является ли сущность константой.
            /// </summary>
            private static readonly ThreadSafeCache<Type, bool> TypeToConstancyCache = new ThreadSafeCache<Type, bool>(IsConstantEntity);

            private bool isFrontEntitesLoadingStarted;
            /// <summary>
            /// Set to true once front entities have finished loading, and read through
            /// IsFrontEntitiesLoaded.
            /// </summary>
            private bool isFrontEntitiesLoaded;

            private int currentLocalRevision;

            /// <summary>
            /// static ctor, выполняющийся единожды перед инстанцированием первого объекта.
            /// </summary>
            static FrontEntitiesManager()
            {
                // Runs once before the first use of FrontEntitiesManager. It pairs each
                // service-facing interface with the concrete entity class that implements it for
                // this manager.
                MapEntityInterfaceTypeToEntityType<ICafeSession, Data.CafeSession>();

                #region MapEntityInterfaceTypeToEntityType additional

                MapEntityInterfaceTypeToEntityType<IBaseOrderEntity, Data.Orders.BaseOrder>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Deliveries.IDeliveryOrderEntity, Data.Deliveries.DeliveryOrder>();

                MapEntityInterfaceTypeToEntityType<ICommonOrderEntity, Data.Orders.CommonOrder>();

                MapEntityInterfaceTypeToEntityType<Services.Data.Kitchen.IKitchenOrder, Data.Kitchen.KitchenOrder>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Documents.IDocumentEntity, Data.Documents.Document>();
                MapEntityInterfaceTypeToEntityType<IFrontBalance, FrontBalance>();

                MapEntityInterfaceTypeToEntityType<IReserveEntity, Data.Entities.Reserves.Reserve>();
                MapEntityInterfaceTypeToEntityType<IOperationalDay, OperationalDay>();

                #endregion

                #region MapEntityInterfaceTypeToEntityType for Front

                MapEntityInterfaceTypeToEntityType<Services.EventsJournal.ICommonGroup, Data.Entities.CashServerEntities.EventsJournal.CommonEvent>();
                MapEntityInterfaceTypeToEntityType<IReadyOrderItem, Data.Entities.CashServerEntities.ReadyOrderItem>();
                MapEntityInterfaceTypeToEntityType<IWaiterDebt, WaiterDebt>();
                MapEntityInterfaceTypeToEntityType<IFrontCommonSettings, FrontCommonSettings>();
                MapEntityInterfaceTypeToEntityType<Services.Data.ProductStocks.IProductStocksContainer, Data.Entities.CashServerEntities.ProductStocks.ProductStocksContainer>();
                MapEntityInterfaceTypeToEntityType<IFrontCorporatedProperties, FrontCorporatedProperties>();
                MapEntityInterfaceTypeToEntityType<Services.Data.PreliminaryOrders.IPreliminaryOrder, Data.Entities.CashServerEntities.PreliminaryOrders.PreliminaryOrder>();
                MapEntityInterfaceTypeToEntityType<IEstimatedCourierComeBackTime, Data.Entities.CashServerEntities.EstimatedCourierComeBackTime>();
                MapEntityInterfaceTypeToEntityType<IEgaisUnsealProducts, EgaisUnsealProducts>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Device.IDeviceSettings, Data.Entities.CashServerEntities.Device.DeviceSettings>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Device.IPrinterDriverParameters, PrinterDriverParameters>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Device.ICashRegisterSettings, Data.Entities.CashServerEntities.Device.CashRegisterSettings>();
                MapEntityInterfaceTypeToEntityType<Services.Data.Device.ICashRegisterDriverParameters, CashRegisterDriverParameters>();
                MapEntityInterfaceTypeToEntityType<IFrontDeliverySettings, Data.Deliveries.FrontDeliverySettings>();

                MapEntityInterfaceTypeToEntityType<Services.Data.LongRunningOperations.ILongRunningOperation, Data.LongRunningOperations.LongRunningOperation>();

                MapEntityInterfaceTypeToEntityType<IFiscalDocumentRequestData, Data.FiscalDocument.FiscalDocumentRequestData>();
                MapEntityInterfaceTypeToEntityType<IFiscalDocumentResponseData, Data.FiscalDocument.FiscalDocumentResponseData>();
                MapEntityInterfaceTypeToEntityType<Services.Data.LongRunningOperations.IFiscalDocumentCustomData, Data.FiscalDocument.FiscalDocumentCustomData>();

                MapEntityInterfaceTypeToEntityType<ICustomData, CustomData>();

                MapEntityInterfaceTypeToEntityType<IFrontGroupSettings, FrontGroupSettings>();

                #endregion
            }

            /// <summary>
            /// Gets a value indicating whether the specified <paramref name="entityType"/> is immutable.
            /// </summary>
            /// <remarks>Immutable means that external API-clients will never request this entity after its first and only changing event (added or updated).
            /// Also, note that bo-clients may be still interested inthis entity.</remarks>
            private static bool IsImmutableEntity(Type entityType)
            {
                // Single throws if the type carries no FrontRootEntityAttribute or more than one.
                // Inherited attributes are included because the inherit argument is true. Every
                // type reaching this method must therefore carry exactly one such attribute.
                return ((FrontRootEntityAttribute)entityType
                    .GetCustomAttributes(typeof(FrontRootEntityAttribute), true)
                    .Single())
                    .IsImmutable;
            }

            /// <summary>
            /// Gets a value indicating whether the specified front <paramref name="frontEntity"/> is immutable.
            /// </summary>
            /// <remarks>Immutable means that external API-clients will never request this entity after its first and only changing event (added or updated).
            /// Also note, that bo-clients may be still interested inthis entity.</remarks>
            public bool IsImmutable(IFrontEntity frontEntity)
            {
                if (frontEntity == null)
                    throw new ArgumentNullException(nameof(frontEntity));

                // The lookup is keyed by the runtime type of the entity, not by the interface it
                // was passed as. Two objects of the same class always get the same answer.
                return TypeToImmutabilityCache[frontEntity.GetType()];
            }

            /// <summary>
            /// Gets a value indicating whether the specified <paramref name="entityType"/> is constant.
            /// </summary>
            private static bool IsConstantEntity(Type entityType)
            {
                // Uses the same single-attribute rule as IsImmutableEntity, but reads IsConstant
                // instead.
                return ((FrontRootEntityAttribute)entityType
                    .GetCustomAttributes(typeof(FrontRootEntityAttribute), true)
                    .Single())
                    .IsConstant;
            }

            /// <summary>
            /// Gets a value indicating whether the specified front <paramref name="frontEntity"/> is constant.
            /// </summary>
            public bool IsConstant(IFrontEntity frontEntity)
            {
                if (frontEntity == null)
                    throw new ArgumentNullException(nameof(frontEntity));

                // Keyed by the runtime type, like IsImmutable, with values taken from
                // IsConstantEntity.
                return TypeToConstancyCache[frontEntity.GetType()];
            }

            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="FrontEntitiesManager" />.
            /// </summary>
            internal FrontEntitiesManager(EntitiesManager entitiesManager)
                : base(entitiesManager)
            { }

            /// <summary>
            /// Удаляет указанные сущности из списка сущностей.
            /// </summary>
            /// <param name="entities">Сущности фронта, подлежащие удалению. Сущности при этом не обязаны существовать в списке сущностей.</param>
            /// <param name="token">Блокировка редактируемых объектов.</param>
            public void Delete<T>(IReadOnlyCollection<T> entities, LockInfo.ILockedObjectsToken token) where T : IFrontEntity
            {
                // Entities that are missing from the entity list are allowed here. The removal is
                // delegated without checking whether each entity exists.
                if (entities == null)
                    throw new ArgumentNullException(nameof(entities));

                if (token == null)
                    throw new ArgumentNullException(nameof(token));

                // An empty collection is a silent no-op. Save throws in the same case. Because of
                // this early return, DeleteInternal's empty check is never reached through this
                // path.
                if (entities.Count == 0)
                    return;

                // Only entities that implement ILockable are checked against the token. Entities
                // that do not implement it pass without any lock check.
                var lockableEntities = entities.OfType<LockInfo.ILockable>().ToList();
                if (lockableEntities.Count > 0) token.VerifyLock(lockableEntities);

                // Only the synchronized subset is passed as data. The actual removal of all the
                // entities is wrapped in a callback, so the list and storage change only when that
                // callback is invoked.
                Services.FrontUpdate.AddDeletedEntities(entities.OfType<ISynchronizedFrontEntity>(), () => DeleteAndRaiseEvent(entities));
            }

            /// <summary>
            /// Удаляет указанные сущности из списка сущностей
            /// и оповещает наблюдателей об этом путём рейза события.
            /// </summary>
            /// <remarks>
            /// Пожалуйста, блокируйте объекты перед вызовом данного метода,
            /// т.к. он не делает этого сам.
            /// Абсолютный порядок последовательности действий таков:
            /// 1. Блокируем объекты.
            /// 2. Вызываем данный метод.
            /// 3. Разблокируем объекты.
            /// </remarks>
            private void DeleteAndRaiseEvent<T>(IReadOnlyCollection<T> entities) where T : IFrontEntity
            {
                // Cast throws InvalidCastException if any item is not a FrontEntity. This happens
                // before the write lock is taken.
                var casted = entities.Cast<FrontEntity>().ToList();

                // The write lock covers both the removal and the queuing of events, so readers
                // using the read lock never see one without the other.
                using (accessLock.GetWriteLock())
                {
                    DeleteInternal(casted);

                    // SyncRevision is read now, while the lock is held, and stored with each
                    // entity. Entities that are not ISynchronizedFrontEntity get null. The event
                    // handlers later see these captured values rather than re-reading them.
                    var entitiesBySyncRevision = casted
                        .Select(entity => (entity: entity, syncRevision: (entity as ISynchronizedFrontEntity)?.SyncRevision))
                        .ToList();

                    // Only a closure is handed to EntityEventsObserver. When it runs, it calls
                    // CallEntityEvent once per deleted entity in the original order.
                    EntityEventsObserver.OnNext(() => entitiesBySyncRevision.ForEach(tuple => CallEntityEvent<T>(tuple)));
                }
            }

            /// <summary>
            /// Удаляет указанные сущности из списка сущностей.
            /// </summary>
            private void DeleteInternal(IReadOnlyList<FrontEntity> deletingEntities)
            {
                if (deletingEntities == null)
                    throw new ArgumentNullException();

                if (deletingEntities.Count == 0)
                    throw new InvalidOperationException("deletingEntities can't be empty.");

                // Passing empty added and updated lists makes the log record this as a pure
                // deletion.
                LogUpdatedEntities(Array.Empty<FrontEntity>(), Array.Empty<FrontEntity>(), deletingEntities);

                // Each entity is removed from the in-memory list first, and only then is the same
                // batch deleted from storage.
                deletingEntities.ForEach(Entities.RemoveEntity);
                Storage.DeleteFrontEntities(deletingEntities);
            }

            public IBatchSaver GetBatchSaver(LockInfo.ILockedObjectsToken token)
            {
                // Each call builds a new saver bound to this manager and to the given lock token.
                return new BatchSaver(token, this);
            }

            /// <summary>
            /// Сохраняет указанные сущности в список сущностей.
            /// </summary>
            public void Save(bool raiseEvent, LockInfo.ILockedObjectsToken token, params IFrontEntity[] entities)
            {
                // The params array is forwarded as a read-only collection. A null array therefore
                // reaches the overload's null check and throws ArgumentNullException.
                IReadOnlyCollection<IFrontEntity> entitiesReadonly = entities;
                Save(raiseEvent, token, entitiesReadonly);
            }

            /// <summary>
            /// Сохраняет указанные сущности в список сущностей. Если сущности там уже существуют - данные обновляются
            /// </summary>
            public void Save(bool raiseEvent, LockInfo.ILockedObjectsToken token, IReadOnlyCollection<IFrontEntity> entities)
            {
                if (entities == null)
                    throw new ArgumentNullException(nameof(entities));

                if (token == null)
                    throw new ArgumentNullException(nameof(token));

                // An empty batch is rejected with ArgumentException here, unlike Delete, which
                // returns quietly.
                if (entities.Count == 0)
                    throw new ArgumentException("There are no entities to save", nameof(entities));

                // All items must be non-null. A single null fails the whole batch before anything
                // is checked or queued.
                if (entities.Any(entity => entity == null))
                    throw new ArgumentNullException(nameof(entities), "Some entity is null");

                // Every entity must already have a non-empty Id. The message names the runtime
                // type of the first offending entity found.
                var emptyGuidEntity = entities.FirstOrDefault(entity => entity.Id == Guid.Empty);
                if (emptyGuidEntity != null)
                    throw new ArgumentException($"Entity of type {emptyGuidEntity.GetType()} has empty id.", nameof(entities));

                var lockableEntities = entities.OfType<LockInfo.ILockable>().ToList();
                // As in Delete, only the ILockable entities are verified against the token. A lock
                // check that fails stops the save before anything is handed on.
                if (lockableEntities.Count > 0) token.VerifyLock(lockableEntities);

                // The synchronized subset goes to FrontUpdate as updated entities. The real save,
                // with the raiseEvent choice, runs inside the callback through the overload that
                // takes the collection and the flag.
                Services.FrontUpdate.AddUpdatedEntities(entities.OfType<ISynchronizedFrontEntity>(), () => Save(entities, raiseEvent));
            }
        }
    }
}
