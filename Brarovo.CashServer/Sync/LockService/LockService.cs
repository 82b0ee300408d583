/*
 * Coordinates exclusive locks on shared entities between a main cash and its terminals. A single
 * facade delegates every call to a role-specific instance that Init chooses. On the main cash,
 * that instance keeps the authoritative map from entity id to owning terminal and user, persists
 * remote terminals' locks, and answers remote lock and release requests. On a terminal, it asks
 * the main cash for each new lock, records pending ids in local storage, and retries releases that
 * failed while offline. Both roles track nested holders on the same machine, so an id is released
 * globally only when no local holder still covers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontUpdate;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Sync.LockService
{
    /// <summary>
    /// The facade guards its role instance with a reader-writer lock. Init and Dispose replace or
    /// clear the instance under the write lock, and every other call runs under the read lock. This
    /// lets lock requests proceed in parallel, while each instance protects its own tables with its
    /// own monitor.
    /// </summary>
    [KnownType(typeof(LockInfo))]
    internal sealed class LockService : RemoteServiceBase, ILockService, IRemoteLockService, ILockServiceDebugInfoProvider
    {
        #region Constructor

        /// <summary>
        /// All collaborators are kept so that Init can build the role instance and GetDetailedLock
        /// can resolve terminal and user names.
        /// </summary>
        public LockService(IServiceProvider serviceProvider,
                           IMainCashService mainCashService,
                           ILogger<LockService> logger,
                           IEntitiesManager entitiesManager,
                           ILocalDevicesService localDevicesService,
                           ICurrentUserService currentUserService,
                           ISynchronizationDataManager synchronizationDataManager) 
            : base(serviceProvider, null)
        {
            this.mainCashService = mainCashService;
            this.logger = logger;
            this.entitiesManager = entitiesManager;
            this.localDevicesService = localDevicesService;
            this.currentUserService = currentUserService;
            this.synchronizationDataManager = synchronizationDataManager;
            
            // This lock guards only the ServiceInstance reference and the flags read with it. The
            // instances' lock tables are protected separately by their SyncObj monitor.
            serviceInstanceAccessLock = new ReaderWriterLockSlim();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Null until Init runs and again after Dispose. It is read only through the Execute
        /// helpers, so a lock is held for the whole delegated call.
        /// </summary>
        LockServiceInstanceBase ServiceInstance { get; set; }

        #endregion

        #region Methods

        #region Public
        /// <summary>
        /// Chooses the role instance exactly once: a second call throws. A call after Dispose
        /// returns without creating anything and leaves initialized false, so any later delegated
        /// call throws "hasn't been initialized".
        /// </summary>
        public void Init()
        {
            using (serviceInstanceAccessLock.GetWriteLock())
            {
                if (initialized)
                {
                    throw new InvalidOperationException("Service has already been initialized.");
                }
                if (disposed)
                {
                    return;
                }
                // The role is fixed by IsMainCash at this moment. Constructing either instance
                // already loads persisted locks from storage, and the terminal instance also
                // subscribes to connection changes.
                if (!mainCashService.IsMainCash)
                {
                    ServiceInstance = new TerminalLockService(logger, mainCashService);
                }
                else
                {
                    ServiceInstance = new MainCashLockService(logger, synchronizationDataManager);
                }
                logger.LogDebug($"Initialized {ServiceInstance.GetType().Name} instance");
                initialized = true;
                logger.LogDebug($"{nameof(LockService)} initialized.");
            }
        }

        /// <summary>
        /// Must follow Init. On a terminal it disposes the holder built from locks found in storage
        /// at start, which releases them on the main cash unless another local holder covers them.
        /// On the main cash it does nothing. The lambda returns a dummy value only so it can reuse
        /// the function wrapper.
        /// </summary>
        public void CompleteInitialization()
        {
            ExecuteInstanceFunction(o =>
            {
                o.CompleteInitialization();
                return false;
            });
        }

        /// <summary>
        /// Checking disposed before taking the write lock lets repeated calls return cheaply. The
        /// flag itself is set inside the lock, so Init, which checks it under the same lock, always
        /// sees it.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            using (serviceInstanceAccessLock.GetWriteLock())
            {
                // Only an initialized service has an instance to dispose. Disposing it completes
                // the main cash's release stream, or unsubscribes the terminal from connection
                // events.
                if (initialized)
                {
                    ServiceInstance.Dispose();
                    ServiceInstance = null;
                }
                disposed = true;
                logger.LogDebug($"{nameof(LockService)} disposed.");
            }
        }

        /// <summary>
        /// With showErrorMessage false the callback is null, so a failed lock returns
        /// FailedLockHolder silently. Otherwise each failure becomes a localized message sent to
        /// the user. Callers must check IsSuccessLock on the returned holder, because failures are
        /// not thrown.
        /// </summary>
        public ILockHolder GetLock<T>(ILockedObjectsToken token, bool showErrorMessage, IReadOnlyCollection<T> lockingObjects) where T : class, ILockable
        {
            Action<ILockable, LockResultType, Guid, Guid> errorCallback = showErrorMessage ? ShowLockingErrorMessage : null;
            return GetLock(token, errorCallback, lockingObjects);
        }
        
        /// <summary>
        /// The callback runs synchronously inside GetLock, only on failure, and stores the locking
        /// terminal's name and user in the captured locals. Because C# evaluates constructor
        /// arguments left to right, GetLock has finished before lockedUser and nameOfLockedTerminal
        /// are read. DetailedLockHolder therefore receives the values the callback set; on success
        /// they stay null.
        /// </summary>
        public IDetailedLockHolder GetDetailedLock<T>(ILockedObjectsToken token, IReadOnlyCollection<T> lockingObjects) where T : class, ILockable
        {
            string nameOfLockedTerminal = null;
            IUser lockedUser = null;
            Action<ILockable, LockResultType, Guid, Guid> errorCallback = (_, _, lockedTerminalId, lockedUserId) =>
            {
                ITerminal lockedTerminal = entitiesManager.ServerEntities.TryGet<ITerminal>(lockedTerminalId);
                nameOfLockedTerminal = lockedTerminal?.FriendlyName;
                lockedUser = entitiesManager.ServerEntities.TryGet<IUser>(lockedUserId);
                // A conflict with another lock group on this terminal is reported with Guid.Empty
                // as the user id, so no user is found. In that case the user of this terminal's
                // active session is taken as the one holding the lock.
                if (lockedUser == null && localDevicesService.LocalTerminal == lockedTerminal)
                {
                    lockedUser = currentUserService.ActiveSession?.User;
                }
            };
            return new DetailedLockHolder(GetLock(token, errorCallback, lockingObjects), lockedUser, nameOfLockedTerminal);
        }

        /// <summary>
        /// Both public overloads end here. The role instance performs the validation, the dependent
        /// expansion and any main-cash round trip.
        /// </summary>
        private ILockHolder GetLock<T>(ILockedObjectsToken token, Action<ILockable, LockResultType, Guid, Guid> errorCallback, IReadOnlyCollection<T> lockingObjects) where T : class, ILockable
        {
            return ExecuteInstanceFunction(o => o.GetLock(token, errorCallback, lockingObjects));
        }
        
        /// <summary>
        /// Answers from the main cash's id-to-terminal map; on a terminal, the downcast inside
        /// ExecuteMainCashFunction throws InvalidCastException. Returns Guid.Empty for an object
        /// that no terminal has locked.
        /// </summary>
        public Guid GetLockedTerminalId(Guid objectId)
        {
            return ExecuteMainCashFunction(o => o.GetLockedTerminalId(objectId));
        }

        /// <summary>
        /// Looks only at local holders on either role. Returns true if any live holder on this
        /// machine includes the id, including ids added as dependents of the objects requested.
        /// </summary>
        public bool IsLockedByCurrentTerminal(Guid entityId)
        {
            return ExecuteInstanceFunction(o => o.IsLockedByCurrentTerminal(entityId));
        }

        #endregion

        #region Private
        /// <summary>
        /// Throws before touching the lock if Init has not succeeded. The read lock is held for the
        /// whole call, so Dispose cannot clear the instance while the function runs.
        /// </summary>
        private T ExecuteInstanceFunction<T>(Func<LockServiceInstanceBase, T> func)
        {
            if (!initialized)
            {
                throw new InvalidOperationException($"Service hasn't been initialized.");                    
            }
            using (serviceInstanceAccessLock.GetReadLock())
            {
                return func(ServiceInstance);
            }
        }

        /// <summary>
        /// Unlike ExecuteInstanceFunction, it does not check the initialized flag;
        /// RemotelyReleaseLock checks it before calling.
        /// </summary>
        private void ExecuteMainCashAction(Action<MainCashLockService> action)
        {
            using (serviceInstanceAccessLock.GetReadLock())
            {
                action((MainCashLockService)ServiceInstance);
            }
        }

        /// <summary>
        /// Adds a downcast to the main-cash instance on top of the initialized check and read lock.
        /// On a terminal the cast throws InvalidCastException.
        /// </summary>
        private T ExecuteMainCashFunction<T>(Func<MainCashLockService, T> func)
        {
            return ExecuteInstanceFunction(o => func((MainCashLockService)o));
        }
        #endregion

        #endregion
        #region Remote methods

        /// <summary>
        /// Each read of the property wraps the instance's subject in ObserveOn with a new
        /// EventLoopScheduler, which delivers on its own thread. Subscribers are therefore not
        /// called inline while the main-cash instance still holds SyncObj during a release.
        /// </summary>
        public IObservable<Guid> ReleasedLocks => ExecuteMainCashFunction(x => x.ReleasedLocks.ObserveOn(new EventLoopScheduler()));

        /// <summary>
        /// Entry point for terminals. Null arguments throw, but a main cash that is not yet
        /// initialized answers MainCashIsNotReady, so the terminal shows that message instead of a
        /// connection failure. Locking the same ids again for the same terminal succeeds; for a
        /// different terminal it returns AlreadyLocked.
        /// </summary>
        public LockResult RemotelyGetLock(LockInfo lockInfo, ExistingEntityInfo[] existingLockingObjects, Guid[] newLockingObjectsId)
        {
            if (lockInfo == null)
            {
                throw new ArgumentNullException(nameof(lockInfo));
            }
            if (existingLockingObjects == null)
            {
                throw new ArgumentNullException(nameof(existingLockingObjects));
            }
            if (newLockingObjectsId == null)
            {
                throw new ArgumentNullException(nameof(newLockingObjectsId));
            }
            if (!initialized)
            {                
                return new LockResult { ResultType = LockResultType.MainCashIsNotReady };
            }
            return ExecuteMainCashFunction(o => o.RemotelyGetLock(lockInfo, existingLockingObjects, newLockingObjectsId));
        }

        /// <summary>
        /// An empty id list is rejected as bad input. A disposed or not yet initialized service
        /// raises a ServiceUnavailable error instead, so the remote caller can tell "not ready"
        /// apart from bad input.
        /// </summary>
        public void RemotelyReleaseLock(Guid lockedTerminalId, params Guid[] lockedObjectsId)
        {
            if (lockedObjectsId == null)
            {
                throw new ArgumentNullException(nameof(lockedObjectsId));
            }
            if (lockedObjectsId.Length == 0)
            {
                throw new ArgumentException("There are no object ids to release locks", nameof(lockedObjectsId));
            }
            if (disposed)
            {
                throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has already been disposed.");
            }
            if (!initialized)
            {                
                throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Destination is not ready yet. Try again later...");                    
            }

            ExecuteMainCashAction(o => o.RemotelyReleaseLock(lockedTerminalId, lockedObjectsId));
        }

        /// <summary>
        /// The send is not awaited, so the lock call returns its failed holder without waiting for
        /// the message to be shown.
        /// </summary>
        private static void ShowLockingErrorMessage(ILockable lockingObject, LockResultType resultType, Guid lockedTerminalId, Guid lockedUserId)
        {
            string message = GetFriendlyErrorMessage(lockingObject, resultType, lockedTerminalId, lockedUserId);
            ServiceBase.Services.UserInteraction.SendErrorMessageAsync(message);
        }

        /// <summary>
        /// Maps a failed result to user text. A null object, or one without its own friendly
        /// wording, uses DefaultFriendlyEntity. Success is not a failure to describe, so it throws,
        /// and so does any result type not listed.
        /// </summary>
        private static string GetFriendlyErrorMessage(ILockable lockingObject, LockResultType resultType, Guid lockedTerminalId, Guid lockedUserId)
        {
            IFriendlyLockable entity = lockingObject?.AsFriendlyLockable() ?? DefaultFriendlyEntity;
            switch (resultType)
            {
                case LockResultType.Success: throw new InvalidOperationException();
                // Names are looked up by id and may be missing. For a conflict on this same
                // terminal the user id is Guid.Empty, so the default entity uses its terminal-only
                // format.
                case LockResultType.AlreadyLocked:
                    IServerEntitiesManager serverEntities = ServiceBase.Services.ServerEntities;
                    IUser lockedUser = serverEntities.TryGet<IUser>(lockedUserId);
                    ITerminal lockedTerminal = serverEntities.TryGet<ITerminal>(lockedTerminalId);
                    return entity.GetAlreadyLockedMessage(lockedTerminal?.FriendlyName, lockedUser?.Name);
                case LockResultType.TooSmallRevision: return entity.GetTooSmallRevisionMessage();
                case LockResultType.ObjectNotFound: return entity.GetObjectNotFoundMessage();
                // A new object id that the main cash knows as existing or as deleted produces the
                // same message.
                case LockResultType.NewObjectIsFound:
                case LockResultType.NewObjectIsDeleted: return entity.GetNewObjectIsFoundMessage();
                case LockResultType.ConnectionFailed: return LockServiceLocalResources.ConnectionFailed;
                case LockResultType.MainCashIsNotReady: return LockServiceLocalResources.MainCashIsNotReady;
                default: throw new NotSupportedException();
            }
        }
        #endregion

        #region ILockServiceDebugInfoProvider

        /// <summary>
        /// Returns null for entity types not listed and whenever building the text throws; the
        /// exception is logged only if log is non-null. IDeliveryOrder is tested before IBaseOrder,
        /// so an entity implementing both gets the delivery format.
        /// </summary>
        public string TryGetEntityDescription(IFrontEntity entity, log4net.ILog log)
        {
            try
            {
                if (entity is IDocument document)
                {
                    return String.Format(EmergencyOperationsLocalResources.LockedDocumentDescriptionFormat, document.Number,
                                         document.Type.Name);
                }
                if (entity is IDeliveryOrder deliveryOrder)
                {
                    // Uses the resolved customer's name when one is found, and otherwise the name
                    // stored on the delivery itself.
                    ICustomerEntity deliveryCustomer = deliveryOrder.Delivery.GetCustomer();
                    return String.Format(EmergencyOperationsLocalResources.LockedDeliveryDescriptionFormat, deliveryOrder.Number,
                                         deliveryOrder.Delivery.DeliverTime,
                                         deliveryCustomer?.NameSurname() ?? deliveryOrder.Delivery.CustomerName);
                }
                if (entity is IBaseOrder order)
                {
                    return String.Format(EmergencyOperationsLocalResources.LockedOrderDescriptionFormat, order.Number,
                                         order.Tables.First.Num, order.RestaurantSection.Name);
                }
                if (entity is IReserve reserve)
                {
                    // Only the first reserved table and its section are described. Banquets and
                    // ordinary reserves differ only in the format string used.
                    ITable reservedTable = reserve.ReservedTables.First;
                    IRestaurantSection reservedTableSection = reservedTable.GetSection();
                    return reserve.IsBanquet ?
                        String.Format(EmergencyOperationsLocalResources.LockedBanquetDescriptionFormat,
                            reserve.Number, reservedTable.Num, reservedTableSection.Name, reserve.DateTime) :
                        String.Format(EmergencyOperationsLocalResources.LockedReserveDescriptionFormat,
                            reserve.Number, reservedTable.Num, reservedTableSection.Name, reserve.DateTime);
                }
            }
            catch (Exception exc)
            {
                log?.ErrorFormat("Exception on describing entity of type {0} ({1}): {2}", entity.GetType().FullName, entity.Id, exc);
            }
            return null;
        }
        
        /// <summary>
        /// Each inner array holds one live local holder's ids, so an id appears in several arrays
        /// when locks are nested.
        /// </summary>
        Guid[][] ILockServiceDebugInfoProvider.GetCurrentLockGroups()
        {
            return ExecuteInstanceFunction(o => o.GetCurrentLockGroups());
        }

        /// <summary>
        /// Counts how many local holders include each id. For example, holders {A, B} and {A} give
        /// A→2 and B→1.
        /// </summary>
        IDictionary<Guid, int> ILockServiceDebugInfoProvider.GetCurrentLocksCounts()
        {
            return ExecuteInstanceFunction(o => o.GetCurrentLocksCounts());
        }

        /// <summary>
        /// Main cash only. Groups the authoritative map by owning terminal, including persisted
        /// remote locks that have no local holder.
        /// </summary>
        IDictionary<Guid, Guid[]> ILockServiceDebugInfoProvider.GetLocksByTerminals()
        {
            return ExecuteMainCashFunction(o => o.GetLocksByTerminals());
        }

        Guid[] ILockServiceDebugInfoProvider.GetLocksByTerminal(ITerminal terminal)
        {
            return ExecuteMainCashFunction(o => o.GetLocksByTerminal(terminal));
        }

        /// <summary>
        /// Locks are cleared first, then unclosed global orders among the same ids are rolled back.
        /// </summary>
        void ILockServiceDebugInfoProvider.ResetLocksAndRollbackEntities(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds)
        {
            ((ILockServiceDebugInfoProvider)this).ResetLocks(terminalId, lockedEntityIds);
            ServiceBase.Services.Orders.RollbackUnclosedGlobalOrders(lockedEntityIds);
        }

        /// <summary>
        /// Main cash only. Ids that are not locked, or are locked by a different terminal, are
        /// skipped and logged.
        /// </summary>
        void ILockServiceDebugInfoProvider.ResetLocks(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds)
        {
            ExecuteMainCashAction(o => o.ResetLocks(terminalId, lockedEntityIds));
        }

        /// <summary>
        /// Terminal only: the cast throws InvalidCastException on the main cash. The result
        /// includes ids held by holders that are waiting for deferred release.
        /// </summary>
        HashSet<Guid> ILockServiceDebugInfoProvider.GetCurrentTerminalLocks()
        {
            return ExecuteInstanceFunction(o => ((TerminalLockService)o).GetCurrentTerminalLocks());
        }

        #endregion

        #region Nested types
        /// <summary>
        /// Shared base for both roles. It keeps the set of live local holders and the SyncObj
        /// monitor that every derived method takes before touching holder sets or lock tables.
        /// Dispose runs DisposeCore at most once, under that monitor.
        /// </summary>
        private abstract class LockServiceInstanceBase : IDisposable
        {
            protected readonly ILogger Log;

            protected LockServiceInstanceBase(ILogger log)
            {
                Log = log;
            }

            protected bool Disposed { get; private set; }
            /// <summary>
            /// Holders created by GetLock stay here until they are disposed. Nested holders may
            /// share ids, and an id stays locked globally while any holder contains it.
            /// </summary>
            protected readonly HashSet<LockHolder> LockHolders = new();
            protected readonly object SyncObj = new();

            public void Dispose()
            {
                lock (SyncObj)
                {
                    if (Disposed)
                    {
                        return;
                    }
                    DisposeCore();

                    Disposed = true;
                }
            }

            /// <summary>
            /// Shared contract for both roles. Validate the input, expand dependents, and reject
            /// any object outside the token that another local group holds. Then either return a
            /// new LockHolder, or call errorCallback and return FailedLockHolder.Instance.
            /// </summary>
            public abstract ILockHolder GetLock<T>(ILockedObjectsToken token, Action<ILockable, LockResultType, Guid, Guid> errorCallback, IReadOnlyCollection<T> lockingObjects) where T : class, ILockable;
            /// <summary>
            /// Called from LockHolder.Dispose under no lock of its own; the implementations take
            /// SyncObj.
            /// </summary>
            public abstract void ReleaseLock(LockHolder lockHolder);
            /// <summary>
            /// Called from LockHolder.MarkDetached once the holder's last attachment is gone.
            /// </summary>
            public abstract void ReleaseLockDeferred(LockHolder lockHolder);
            protected abstract void DisposeCore();
            public abstract void CompleteInitialization();

            public bool IsLockedByCurrentTerminal(Guid entityId)
            {
                lock (SyncObj)
                {
                    return LockHolders.Any(lockHolder => lockHolder.LockedObjectsId.Contains(entityId));
                }
            }

            public Guid[][] GetCurrentLockGroups()
            {
                lock (SyncObj)
                {
                    return LockHolders.Select(lockHolder => lockHolder.LockedObjectsId.ToArray()).ToArray();
                }
            }

            public IDictionary<Guid, int> GetCurrentLocksCounts()
            {
                lock (SyncObj)
                {
                    return LockHolders.SelectMany(lockHolder => lockHolder.LockedObjectsId)
                                      .GroupBy(x => x)
                                      .ToDictionary(x => x.Key, x => x.Count());
                }
            }

            #region Static
            /// <summary>
            /// Resolved through the static service locator on every read, so the local terminal
            /// must be available before any lock is taken.
            /// </summary>
            protected static Guid LocalTerminalId => ServiceBase.Services.LocalDevices.LocalTerminal.Id;

            /// <summary>
            /// A caller without an active session locks with Guid.Empty as its user. The default
            /// conflict message then omits the user name.
            /// </summary>
            protected static LockInfo CreateLockInfo()
            {
                Guid userId = ServiceBase.Services.CurrentUser.ActiveSession?.User.Id ?? Guid.Empty;
                LockInfo lockInfo = new()
                {
                    LockedTerminalId = LocalTerminalId,
                    LockedUserId = userId
                };
                return lockInfo;
            }

            /// <summary>
            /// Used to split objects in two. Those whose synchronized form has a revision above
            /// zero are sent with that revision so the main cash can compare it. The rest are sent
            /// as new ids, which must not exist on the main cash.
            /// </summary>
            protected static bool IsNotSynchronizedLockableOrRevisionGreaterThanZero(ILockable lockableObject)
            {
                return lockableObject.AsSynchronizedLockable().SyncRevision > 0;
            }

            /// <summary>
            /// У объектов реализующих <see cref="ILockableWithDependents"/> получаем их зависимые объекты рекурсивно
            /// </summary>
            protected static IReadOnlyCollection<ILockable> GetLockingObjectsWithDependents(IReadOnlyCollection<ILockable> lockingObjects)
            {
                // Breadth-first closure over GetDependents, keyed by id so each object appears
                // once. Example: A has dependents B and C, and B also lists C; the result is A, B,
                // C, with the second C skipped. The initial ToDictionary requires unique input
                // ids, which both GetLock implementations check beforehand.
                Dictionary<Guid, ILockable> objectsById = lockingObjects.ToDictionary(l => l.Id);
                Queue<ILockableWithDependents> objectsWithDependentsWaitingForProcessing =
                    new(lockingObjects.OfType<ILockableWithDependents>());
                while (objectsWithDependentsWaitingForProcessing.Count > 0)
                {
                    ILockableWithDependents objectWithDependents = objectsWithDependentsWaitingForProcessing.Dequeue();
                    foreach (ILockable dependentObject in objectWithDependents.GetDependents())
                    {
                        if (dependentObject == null)
                        {
                            throw new InvalidOperationException("ILockableWithDependents.GetDependents can't return null objects");
                        }
                        // A repeated id is accepted only if both objects are equal or resolve to
                        // the same synchronized object. Otherwise one entity would be locked under
                        // two different identities, so the method throws.
                        if (objectsById.TryGetValue(dependentObject.Id, out ILockable alreadyFoundObject))
                        {
                            if (!object.Equals(dependentObject, alreadyFoundObject)
                                && !object.Equals(dependentObject.AsSynchronizedLockable(), alreadyFoundObject.AsSynchronizedLockable()))
                            {
                                throw new InvalidOperationException($"ILockable.AsSynchronizedLockable() returns different values for object of type {dependentObject.GetType()} with id {dependentObject.Id} and object of type {alreadyFoundObject.GetType()} with id {alreadyFoundObject.Id}");
                            }
                            continue;
                        }
                        objectsById[dependentObject.Id] = dependentObject;
                        // Only objects that have dependents of their own are queued. Because an id
                        // is added to the dictionary before queuing, each object is processed at
                        // most once and cycles terminate.
                        if (dependentObject is ILockableWithDependents dependentWithDependents)
                        {
                            objectsWithDependentsWaitingForProcessing.Enqueue(dependentWithDependents);
                        }
                    }
                }
                return objectsById.Values;
            }
            #endregion
        }
        
        /// <summary>
        /// One successful lock on this machine. Dispose releases it right away or, on a terminal,
        /// hands it to a running front update iteration. MarkAttached and MarkDetached then count
        /// how many iterations hold it, and the last detach completes the deferred release.
        /// </summary>
        private sealed class LockHolder : ILockHolder, IDeferredLockHolder
        {
            readonly LockServiceInstanceBase lockService;
            readonly LockedObjectsToken lockedObjects;

            public LockHolder(LockServiceInstanceBase lockService, IEnumerable<Guid> globalLockedIds)
            {
                if (lockService == null)
                {
                    throw new ArgumentNullException(nameof(lockService));
                }
                if (globalLockedIds == null)
                {
                    throw new ArgumentNullException(nameof(globalLockedIds));
                }
                this.lockService = lockService;

                // The token copies the ids into its own set. Callers pass it back as the token
                // argument to nest further locks inside this group.
                lockedObjects = new LockedObjectsToken(globalLockedIds);
            }

            public IEnumerable<Guid> LockedObjectsId => lockedObjects.Ids;
            public bool IsSubsetOf(LockHolder another)
            {
                return lockedObjects.IsSubsetOf(another.lockedObjects);
            }

            #region ILockTicket Members

            /// <summary>
            /// This class is created only for successful locks; failures return
            /// FailedLockHolder.Instance.
            /// </summary>
            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects => lockedObjects;
            
            public void MarkAttached()
            {
                attachCounter++;
            }

            /// <summary>
            /// Set by the role instance once the release has happened or has been judged
            /// unnecessary. MarkDetached checks it so a holder is never released twice.
            /// </summary>
            internal bool WasReleased { get; set; }

            /// <summary>
            /// Valid only after Dispose and while attached; each call drops one attachment.
            /// Example: attached twice, disposed, then detached twice. The first detach just
            /// decrements to 1; the second reaches 0, sets WasReleased and calls
            /// ReleaseLockDeferred.
            /// </summary>
            public void MarkDetached()
            {
                //Debug check
                if (attachCounter == 0)
                {
                    throw new InvalidOperationException("This lock holder isn't attached.");
                }
                if (!disposed)
                {
                    throw new InvalidOperationException("This lock holder is not disposed. Call Dispose method first.");
                }
                if (WasReleased)
                {
                    throw new InvalidOperationException("This lock has already been released. Cannot release it again.");
                }
                //Release code
                attachCounter--;
                if (attachCounter > 0)
                {
                    return;
                }
                WasReleased = true;
                lockService.ReleaseLockDeferred(this);
            }

            /// <summary>
            /// Idempotent. The token is invalidated first, so nested lock calls using it stop
            /// accepting these ids, and then the owning instance decides how to release.
            /// </summary>
            public void Dispose()
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                lockedObjects.IsValid = false;
                lockService.ReleaseLock(this);
            }
            #endregion

            bool disposed;
            int attachCounter;

            /// <summary>
            /// A set of ids plus a validity flag. CheckLock tells whether all given objects are
            /// inside this group while it is still valid.
            /// </summary>
            private sealed class LockedObjectsToken : ILockedObjectsToken
            {
                private readonly HashSet<Guid> lockedIds;
                
                public LockedObjectsToken(IEnumerable<Guid> lockedIds)
                {
                    if (lockedIds == null)
                    {
                        throw new ArgumentNullException(nameof(lockedIds));
                    }
                    this.lockedIds = new HashSet<Guid>(lockedIds);
                    // A token built from no ids is invalid from the start, so it never vouches for
                    // any object.
                    IsValid = Ids.Any();
                }

                public IEnumerable<Guid> Ids => lockedIds;

                public bool IsSubsetOf(LockedObjectsToken another)
                {
                    return lockedIds.IsSubsetOf(another.lockedIds);
                }

                /// <summary>
                /// Null or empty input is an argument error. After the owning holder is disposed,
                /// the answer is always false.
                /// </summary>
                public bool CheckLock(IReadOnlyCollection<ILockable> lockables)
                {
                    if (lockables == null)
                    {
                        throw new ArgumentNullException(nameof(lockables));
                    }
                    if (lockables.Count == 0)
                    {
                        throw new ArgumentException("Lockable entities sequence is empty.", nameof(lockables));
                    }
                    if (!IsValid)
                    {
                        return false;
                    }
                    return lockables.All(lockable => lockedIds.Contains(lockable.Id));
                }

                public bool IsValid { get; set; }
            }
        }
        
        /// <summary>
        /// Shared singleton returned on every failure. Its empty token and no-op Dispose let
        /// callers dispose it exactly like a real holder.
        /// </summary>
        private sealed class FailedLockHolder : ILockHolder
        {
            private FailedLockHolder()
            {
            }
            public static ILockHolder Instance { get; } = new FailedLockHolder();

            public bool IsSuccessLock => false;

            public ILockedObjectsToken LockedObjects => LockedObjectsTokenExtensions.Empty;

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Authoritative lock table on the main cash. activeLocks maps each locked entity to its
        /// owning terminal and user and is seeded from storage. Local callers go through GetLock
        /// and LockHolders; remote terminals use RemotelyGetLock and RemotelyReleaseLock. Local
        /// releases and remote releases both remove the entry and publish the id on ReleasedLocks.
        /// </summary>
        private sealed class MainCashLockService : LockServiceInstanceBase
        {
            #region Constructor
            public MainCashLockService(ILogger log, ISynchronizationDataManager synchronizationDataManager) : base(log)
            {
                this.synchronizationDataManager = synchronizationDataManager;

                // Persisted locks belong to remote terminals and get no LockHolder here. They stay
                // until that terminal releases them or ResetLocks clears them. Duplicate entity
                // ids in storage make ToDictionary throw.
                var locks = synchronizationDataManager.LoadEntityLocks();
                activeLocks = locks.ToDictionary(x => x.EntityId, x => new LockInfo
                {
                    LockedTerminalId = x.TerminalId,
                    LockedUserId = x.UserId
                });
                log.LogInformation($"Loaded {locks.Count} entity locks");
            }
            #endregion

            #region LockServiceInstanceBase methods
            /// <summary>
            /// Nothing to complete: persisted locks were already loaded in the constructor.
            /// </summary>
            public override void CompleteInitialization()
            {
                
            }
            
            public override ILockHolder GetLock<T>(ILockedObjectsToken token, Action<ILockable, LockResultType, Guid, Guid> errorCallback, IReadOnlyCollection<T> lockingObjects)
            {
                if (token == null)
                {
                    throw new ArgumentNullException(nameof(token));
                }
                if (lockingObjects == null)
                {
                    throw new ArgumentNullException(nameof(lockingObjects));
                }
                if (lockingObjects.Count == 0)
                {
                    throw new ArgumentException("There are no objects to lock.", nameof(lockingObjects));
                }
                if (lockingObjects.Any(x => x == null))
                {
                    throw new ArgumentNullException(nameof(lockingObjects));
                }
                // Duplicates are detected by entity equality. A second pass then collects every
                // repeated object for the message; for example, objects with ids A, B, A report A
                // once.
                if (lockingObjects.Distinct(EntityEqualityComparer.Default).Count() < lockingObjects.Count)
                {
                    HashSet<T> uniqueObjects = new(EntityEqualityComparer.Default);
                    IEnumerable<T> repeatedObjects = lockingObjects.Where(lockingObject => !uniqueObjects.Add(lockingObject));
                    throw new ArgumentException($"Locking objects' group must contain single object for any id. Duplicated ids:{Environment.NewLine}{repeatedObjects.Select(x => x.Id.ToString()).Join(", ")}", nameof(lockingObjects));
                }
                lock (SyncObj)
                {
                    LockResult lockResult;
                    IReadOnlyCollection<ILockable> globalObjectsToLock = GetLockingObjectsWithDependents(lockingObjects);
                    // Objects the token already covers belong to the caller's own group and may be
                    // locked again. Any other object held by a local holder belongs to a different
                    // group, so the request fails with AlreadyLocked, naming this terminal and an
                    // empty user id.
                    ILockable objectFromAnotherLockGroup = globalObjectsToLock.Where(o => !token.CheckLock(o)).FirstOrDefault(o => IsLockedByCurrentTerminal(o.Id));
                    //ошибка, если объект пытаются заблокировать объект, залоченный в другой группе на этом же терминале
                    if (objectFromAnotherLockGroup != null)
                    {
                        errorCallback?.Invoke(objectFromAnotherLockGroup, LockResultType.AlreadyLocked, LocalTerminalId, Guid.Empty);

                        return FailedLockHolder.Instance;
                    }
                    List<Guid> globalObjectIdsToLock = globalObjectsToLock.Select(x => x.Id).ToList();

                    // Ids already held by a local holder are already in activeLocks under this
                    // terminal, so only the rest go through CreateLock. When every id is already
                    // held, success is granted without touching the table.
                    List<ILockable> newObjectsToLock = globalObjectsToLock.Where(o => !GlobalLocks.Contains(o.Id)).ToList();
                    newObjectsToLock.Split(IsNotSynchronizedLockableOrRevisionGreaterThanZero, out var lockableObjects, out var otherObjects);
                    if (newObjectsToLock.Count == 0)
                    {
                        lockResult = new LockResult { ResultType = LockResultType.Success };
                    }
                    else
                    {
                        // Local locks on the main cash use isRemoteTerminal false, so they are
                        // kept in memory only and never saved to storage.
                        lockResult = CreateLock(CreateLockInfo(),
                            lockableObjects.Select(o => new ExistingEntityInfo { Id = o.Id, SyncRevision = o.AsSynchronizedLockable().SyncRevision }).ToArray(),
                            otherObjects.Select(o => o.Id).ToArray(),
                            isRemoteTerminal: false);
                    }
                    if (lockResult.ResultType != LockResultType.Success)
                    {
                        // The failing object is looked up among the expanded set because
                        // CreateLock may reject a dependent rather than one of the objects the
                        // caller passed.
                        errorCallback?.Invoke(globalObjectsToLock.FirstOrDefault(i => i.Id == lockResult.LockedObjectId), lockResult.ResultType, lockResult.LockedTerminalId, lockResult.LockedUserId);
                        return FailedLockHolder.Instance;
                    }

                    //объекты, которые залочились второй раз, но это не страшно, за этой блокировкой следит front update
                    List<Guid> repeatedIdsOfLockedObjects = globalObjectIdsToLock.Intersect(GlobalLocks).ToList();
                    // This runs against GlobalLocks before the new holder is added, so it lists
                    // the ids this group shares with older local groups.
                    if (repeatedIdsOfLockedObjects.Count > 0)
                    {
                        Log.LogTrace("Created inner lock for objects " + repeatedIdsOfLockedObjects.Select(id => id.ToString()).Join(", "));
                    }
                    // The holder keeps every id of the closure, including ids already held.
                    // Releasing an outer group therefore does not free ids this group still needs.
                    LockHolder result = new(this, globalObjectIdsToLock);
                    LockHolders.Add(result);
                    return result;
                }

            }

            /// <summary>
            /// Shared by local and remote requests and always called under SyncObj. Checks run in
            /// order: ownership by another terminal, then existence and revision of existing
            /// objects, then absence of new ids. The table changes only after all checks pass, so a
            /// rejected request leaves activeLocks untouched.
            /// </summary>
            private LockResult CreateLock(LockInfo newLockInfo, ExistingEntityInfo[] existingLockingObjects, Guid[] newLockingObjectsId, bool isRemoteTerminal)
            {
                LockInfo existingLockInfo = null;
                bool objectWasLockedBeforeByCurrentTerminal = false;
                Guid[] objectIdsToLock = existingLockingObjects.Select(lo => lo.Id).Concat(newLockingObjectsId).ToArray();
                // The Where predicate fills existingLockInfo as a side effect, so inside the loop
                // it holds the lock of the current id. The first id owned by another terminal
                // rejects the whole request.
                foreach (var id in objectIdsToLock.Where(id => activeLocks.TryGetValue(id, out existingLockInfo)))
                {
                    if (existingLockInfo.LockedTerminalId != newLockInfo.LockedTerminalId)
                    {
                        LockResult cannotLock = new()
                        {
                            ResultType = LockResultType.AlreadyLocked,
                            LockedObjectId = id,
                            LockedTerminalId = existingLockInfo.LockedTerminalId,
                            LockedUserId = existingLockInfo.LockedUserId
                        };
                        Log.LogDebug($"Cannot create lock for terminal {newLockInfo.LockedTerminalId}. {cannotLock}.");
                        return cannotLock;
                    }
                    objectWasLockedBeforeByCurrentTerminal = true;
                }
                // Ids this terminal already owns are dropped from objectIdsToLock, so they are
                // neither rewritten nor saved again. The LockInfo in the warning is the last one
                // matched.
                if (objectWasLockedBeforeByCurrentTerminal)
                {
                    Log.LogWarning($"Terminal {newLockInfo.LockedTerminalId} asked lock for objects {objectIdsToLock.Intersect(activeLocks.Keys).Select(id => id.ToString()).Join(", ")}, {existingLockInfo} that already locked by it.");
                    objectIdsToLock = objectIdsToLock.Except(activeLocks.Keys).ToArray();
                }
                // Every existing object is validated, including those just dropped as already
                // owned.
                foreach (var existingLockingObject in existingLockingObjects)
                {
                    ISynchronizedFrontEntity existingObjectOnMainCash = ServiceBase.Services.FrontEntities.TryGet<ISynchronizedFrontEntity>(existingLockingObject.Id);
                    if (existingObjectOnMainCash == null)
                    {
                        Log.LogDebug($"GetLock failed on {existingLockingObject.Id} with reason {LockResultType.ObjectNotFound}: object with this id doesn't exist on main cash, but caller has it in revision {existingLockingObject.SyncRevision}.");
                        return new LockResult { ResultType = LockResultType.ObjectNotFound, LockedObjectId = existingLockingObject.Id };
                    }
                    if (!(existingObjectOnMainCash is ILockable))
                    {
                        Log.LogDebug($"GetLock failed on {existingLockingObject.Id} with reason {LockResultType.ObjectNotFound}: entity with this id exists on main cash, but it's type doesn't support locking ({existingObjectOnMainCash.GetType()}).");
                        return new LockResult { ResultType = LockResultType.ObjectNotFound, LockedObjectId = existingLockingObject.Id };
                    }
                    int revision = existingObjectOnMainCash.SyncRevision;
                    // Example: the main cash is at revision 7 and the caller sends 6, so the
                    // caller's copy is stale and the lock is refused with TooSmallRevision. A
                    // caller at 8 against 7 is only logged, and the lock proceeds.
                    if (revision > existingLockingObject.SyncRevision)
                    {
                        Log.LogDebug($"GetLock failed on {existingLockingObject.Id} with reason {LockResultType.TooSmallRevision}: revision on main cash {revision}, caller's revision {existingLockingObject.SyncRevision}");
                        return new LockResult { ResultType = LockResultType.TooSmallRevision, LockedObjectId = existingLockingObject.Id };
                    }
                    if (revision < existingLockingObject.SyncRevision)
                    {
                        Log.LogError($"GetLock forced on {existingLockingObject.Id}: main cash has it in revision {revision}, but caller has it in greater revision {existingLockingObject.SyncRevision}");
                    }
                }
                // New ids must be unknown to the main cash. An existing entity with that id yields
                // NewObjectIsFound, and a previously deleted one yields NewObjectIsDeleted; only
                // the first match is reported.
                if (newLockingObjectsId.Any())
                {
                    foreach (var existingEntityOnMainCash in ServiceBase.Services.FrontEntities.TryGetByIds<ISynchronizedFrontEntity>(newLockingObjectsId))
                    {
                        Log.LogDebug($"GetLock failed on {existingEntityOnMainCash.Id} with reason {LockResultType.NewObjectIsFound}: main cash contains existing object of type {existingEntityOnMainCash.GetType()} with the same id");
                        return new LockResult { ResultType = LockResultType.NewObjectIsFound, LockedObjectId = existingEntityOnMainCash.Id };
                    }
                    Guid? firstAlreadyDeletedObject = ServiceBase.Services.FrontEntities.GetFirstOrDefaultDeletedEntityId(newLockingObjectsId);
                    if (firstAlreadyDeletedObject != null)
                    {
                        Log.LogDebug($"GetLock failed on {firstAlreadyDeletedObject} with reason {LockResultType.NewObjectIsDeleted}: main cash contains deleted object with the same id");
                        return new LockResult { ResultType = LockResultType.NewObjectIsDeleted, LockedObjectId = firstAlreadyDeletedObject.Value };
                    }
                }

                // If no ids are left because all were already owned, nothing is logged or stored
                // and a bare success is returned.
                if (objectIdsToLock.Length == 1)
                {
                    Log.LogDebug($"Created lock on {objectIdsToLock[0]}, {newLockInfo}");
                }
                else if (objectIdsToLock.Length > 1)
                {
                    StringBuilder resultLog = new StringBuilder($"Created lock ({newLockInfo}) on:");
                    for (int i = 0; i < objectIdsToLock.Length; i++)
                    {
                        resultLog.AppendLine();
                        resultLog.Append(objectIdsToLock[i]);
                    }
                    Log.LogDebug(resultLog.ToString());
                }
                for (int i = 0; i < objectIdsToLock.Length; i++)
                {
                    activeLocks[objectIdsToLock[i]] = newLockInfo;
                }
                // Only remote terminals' locks are persisted, so the constructor can rebuild
                // exactly those from storage.
                if (isRemoteTerminal)
                {
                    SaveEntityLocks(objectIdsToLock, newLockInfo);
                }

                // Details are filled in only for a single-id lock; a multi-id success carries no
                // object id or owner.
                return objectIdsToLock.Length == 1
                    ? new LockResult
                    {
                        ResultType = LockResultType.Success,
                        LockedObjectId = objectIdsToLock.First(),
                        LockedTerminalId = newLockInfo.LockedTerminalId,
                        LockedUserId = newLockInfo.LockedUserId
                    }
                    : new LockResult { ResultType = LockResultType.Success };
            }

            /// <summary>
            /// The holder is removed first so that GlobalLocks no longer counts it, which keeps ids
            /// still held by another local holder locked. Example: with holders {A, B} and {A},
            /// disposing the first frees only B and publishes B.
            /// </summary>
            public override void ReleaseLock(LockHolder lockHolder)
            {
                lock (SyncObj)
                {
                    LockHolders.Remove(lockHolder);
                    Log.LogTrace("Released inner lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", "));

                    Guid[] firstReleasedObjectsId = lockHolder.LockedObjectsId.Except(GlobalLocks).ToArray();
                    if (firstReleasedObjectsId.Any())
                    {
                        firstReleasedObjectsId.ForEach(id =>
                        {
                            activeLocks.Remove(id);
                            releasedLocksObservable.OnNext(id);
                        });
                        Log.LogTrace("Released real lock on " + firstReleasedObjectsId.Select(x => x.ToString()).Join(", "));
                    }
                }
            }

            /// <summary>
            /// The main-cash ReleaseLock never attaches holders to a front update iteration, so
            /// there is no deferred path on this side.
            /// </summary>
            public override void ReleaseLockDeferred(LockHolder lockHolder)
            {
                throw new NotSupportedException();
            }
            
            #endregion

            #region Public methods

            public Guid GetLockedTerminalId(Guid objectId)
            {
                lock (SyncObj)
                {
                    return activeLocks.TryGetValue(objectId, out LockInfo lockInfo) ? lockInfo.LockedTerminalId : Guid.Empty;
                }
            }
            #endregion
            #region Remote methods

            /// <summary>
            /// The monitor serializes remote requests with local GetLock and release calls on the
            /// same table.
            /// </summary>
            public LockResult RemotelyGetLock(LockInfo lockInfo, ExistingEntityInfo[] existingLockingObjects, Guid[] newLockingObjectsId)
            {
                lock (SyncObj)
                {
                    return CreateLock(lockInfo, existingLockingObjects, newLockingObjectsId, isRemoteTerminal: true);
                }
            }

            /// <summary>
            /// Освободить блокировку/блокировки. Блокировки, заведенные другим терминалом, пропускаются.
            /// </summary>
            public void RemotelyReleaseLock(Guid lockedTerminalId, params Guid[] lockedObjectsId)
            {
                // Each id is checked on its own, so a batch can partly succeed. Released ids are
                // deleted from storage in one call after the loop.
                lock (SyncObj)
                {
                    List<Guid> objectsToDeleteFromDatabase = new();
                    foreach (var objectId in lockedObjectsId)
                    {
                        if (!activeLocks.TryGetValue(objectId, out var lockInfo) || lockInfo.LockedTerminalId != lockedTerminalId)
                        {
                            Log.LogWarning($"Terminal {lockedTerminalId} tried to release lock on object {objectId}, but the terminal hadn't lock on this object.");
                            continue;
                        }
                        Log.LogTrace($"Start release lock on main cash. Caller: {lockedTerminalId} Existing lock: {lockInfo}");

                        activeLocks.Remove(objectId);
                        objectsToDeleteFromDatabase.Add(objectId);
                        releasedLocksObservable.OnNext(objectId);
                        
                        Log.LogDebug($"Lock released on main cash. Caller: {lockedTerminalId}, object id: {objectId}, {lockInfo}");
                    }

                    if (objectsToDeleteFromDatabase.Count > 0)
                    {
                        synchronizationDataManager.DeleteEntityLocks(objectsToDeleteFromDatabase);
                    }
                }
            }

            /// <summary>
            /// Returns fresh arrays and a fresh dictionary, which callers can read after the
            /// monitor is released.
            /// </summary>
            public IDictionary<Guid, Guid[]> GetLocksByTerminals()
            {
                lock (SyncObj)
                {
                    return activeLocks.GroupBy(x => x.Value.LockedTerminalId).ToDictionary(group => group.Key, group => group.Select(pair => pair.Key).ToArray());
                }
            }

            public Guid[] GetLocksByTerminal(ITerminal terminal)
            {
                if (terminal == null)
                {
                    throw new ArgumentNullException(nameof(terminal));
                }
                lock (SyncObj)
                {
                    return (from pair in activeLocks where pair.Value.LockedTerminalId == terminal.Id select pair.Key).ToArray();
                }
            }

            /// <summary>
            /// Forced cleanup for one terminal. It uses the same skip rules as a remote release,
            /// and the removed ids are deleted from storage in one batch.
            /// </summary>
            public void ResetLocks(Guid terminalId, IReadOnlyCollection<Guid> lockedEntityIds)
            {
                if (lockedEntityIds == null)
                {
                    throw new ArgumentNullException(nameof(lockedEntityIds));
                }

                lock (SyncObj)
                {
                    Log.LogWarning($"Begin resetting locks of terminal {terminalId}");

                    List<Guid> objectsToDeleteFromDatabase = new ();

                    foreach (var id in lockedEntityIds)
                    {
                        if (!activeLocks.TryGetValue(id, out LockInfo lockInfo))
                        {
                            Log.LogInformation($"Skip entity {id}: isn't locked");
                            continue;
                        }
                        if (lockInfo.LockedTerminalId != terminalId)
                        {
                            Log.LogInformation($"Skip entity {id}: locked by another terminal {lockInfo.LockedTerminalId}");
                            continue;
                        }

                        objectsToDeleteFromDatabase.Add(id);

                        activeLocks.Remove(id);
                        Log.LogWarning($"Unlocked entity {id}");
                    }

                    if (objectsToDeleteFromDatabase.Count > 0)
                    {
                        synchronizationDataManager.DeleteEntityLocks(objectsToDeleteFromDatabase);
                    }

                    Log.LogWarning($"End resetting locks of terminal {terminalId}");
                }
            }
            #endregion

            #region Internal properties and methods
            /// <summary>
            /// Глобальные объекты заблокированные всеми localServies
            /// </summary>
            private IEnumerable<Guid> GlobalLocks => LockHolders.SelectMany(x => x.LockedObjectsId).Distinct();

            /// <summary>
            /// Emits each id as its entry leaves activeLocks through a local or remote release. It
            /// is completed and disposed together with the instance.
            /// </summary>
            public IObservable<Guid> ReleasedLocks => releasedLocksObservable;
            #endregion

            #region Private methods

            /// <summary>
            /// Builds one storage record per id, all carrying the same terminal and user.
            /// </summary>
            void SaveEntityLocks(ICollection<Guid> entityIds, LockInfo lockInfo)
            {
                if (entityIds.Count == 0)
                {
                    return;
                }

                EntityLockInfo[] locksToSave = entityIds.Select(id =>
                    new EntityLockInfo
                    {
                        EntityId = id,
                        TerminalId = lockInfo.LockedTerminalId,
                        UserId = lockInfo.LockedUserId
                    }).ToArray();

                synchronizationDataManager.SaveEntityLocks(locksToSave);
            }
            #endregion

            #region IDisposable
            /// <summary>
            /// Completes the subject so subscribers see the end of the stream before it is
            /// disposed.
            /// </summary>
            protected override void DisposeCore()
            {
                releasedLocksObservable.OnCompleted();
                releasedLocksObservable.Dispose();
            }
            #endregion

            #region Fields
            private readonly ISynchronizationDataManager synchronizationDataManager;
            /// <summary>
            /// Entity id to owner, covering the main cash's own locks and those of remote
            /// terminals. The main cash's own locks also appear in LockHolders.
            /// </summary>
            private readonly Dictionary<Guid, LockInfo> activeLocks;
            private readonly Subject<Guid> releasedLocksObservable = new();
            #endregion
        }

        /// <summary>
        /// Terminal side. Every new global lock is requested from the main cash, and its ids are
        /// written to local storage before the request. A crash or lost reply therefore still
        /// leaves a record to release later. Ids whose release could not reach the main cash wait
        /// in objectsToReleaseOnMainCash and are sent again when the connection returns.
        /// </summary>
        private sealed class TerminalLockService : LockServiceInstanceBase
        {
            #region Constructor
            public TerminalLockService(ILogger log, IMainCashService mainCashService) : base(log)
            {
                // Ids found in storage when the instance starts are treated as possibly still
                // locked on the main cash. They are wrapped in one holder, so GetLock reports them
                // as held until CompleteInitialization disposes it.
                IReadOnlyCollection<Guid> hangedLocks = SynchronizationDataManager.Instance.LoadTerminalLocks();
                log.LogInformation($"Loaded {hangedLocks.Count} hanged locks");
                this.mainCashService = mainCashService;

                if (hangedLocks.Count > 0)
                {
                    currentPossiblyLockedObjectIds.AddRange(hangedLocks);
                    LockHolder hangedLockHolder = new(this, hangedLocks);
                    LockHolders.Add(hangedLockHolder);
                    this.hangedLockHolder = hangedLockHolder;
                }

                // Unsubscribed in DisposeCore.
                mainCashService.OnMainCashConnectionStatusChanged += OnMainCashConnectionChanged;
            }
            #endregion

            /// <summary>
            /// Disposing the startup holder goes through ReleaseLock. Its ids are released on the
            /// main cash unless another local holder or a running front update iteration still
            /// covers them.
            /// </summary>
            public override void CompleteInitialization()
            {
                hangedLockHolder?.Dispose();
            }

            #region LockServiceInstanceBase methods
            public override ILockHolder GetLock<T>(ILockedObjectsToken token, Action<ILockable, LockResultType, Guid, Guid> errorCallback, IReadOnlyCollection<T> lockingObjects)
            {
                if (token == null)
                {
                    throw new ArgumentNullException(nameof(token));
                }
                if (lockingObjects == null)
                {
                    throw new ArgumentNullException(nameof(lockingObjects));
                }
                if (lockingObjects.Count == 0)
                {
                    throw new ArgumentException("There are no objects to lock.", nameof(lockingObjects));
                }
                if (lockingObjects.Any(x => x == null))
                {
                    throw new ArgumentNullException(nameof(lockingObjects));
                }
                if (lockingObjects.Distinct(EntityEqualityComparer.Default).Count() < lockingObjects.Count)
                {
                    HashSet<T> uniqueObjects = new(EntityEqualityComparer.Default);
                    IEnumerable<T> repeatedObjects =
                        lockingObjects.Where(lockingObject => !uniqueObjects.Add(lockingObject));
                    throw new ArgumentException(
                        $"Locking objects' group must contain single object for any id. Duplicated ids:{Environment.NewLine}{repeatedObjects.Select(x => x.Id.ToString()).Join(", ")}",
                        nameof(lockingObjects));
                }
                lock (SyncObj)
                {
                    IReadOnlyCollection<ILockable> globalObjectsToLock = GetLockingObjectsWithDependents(lockingObjects);
                    // Same rule as on the main cash: a conflict arises only for objects outside
                    // the caller's token that another local group holds.
                    ILockable objectFromAnotherLockGroup = globalObjectsToLock.Where(o => !token.CheckLock(o))
                                                                              .FirstOrDefault(o => IsLockedByCurrentTerminal(o.Id));

                    //ошибка, если объект пытаются заблокировать объект, залоченный в другой группе на этом же терминале
                    if (objectFromAnotherLockGroup != null)
                    {
                        errorCallback?.Invoke(objectFromAnotherLockGroup, LockResultType.AlreadyLocked, LocalTerminalId, Guid.Empty);
                        return FailedLockHolder.Instance;
                    }

                    var globalObjectIdsToLock = globalObjectsToLock.Select(x => x.Id).ToList();
                    // Includes holders waiting for deferred release, so ids still attached to a
                    // front update iteration are not requested from the main cash again.
                    var globalLocks = GetCurrentTerminalLocks();

                    //только объекты, не залоченные в data flow
                    ILockable[] newObjectsToLock = globalObjectsToLock.Where(o => !globalLocks.Contains(o.Id)).ToArray();

                    // An empty array yields success without calling the main cash.
                    LockResult lockResult = CreateLock(newObjectsToLock);
                    if (lockResult.ResultType != LockResultType.Success)
                    {
                        errorCallback?.Invoke(globalObjectsToLock.FirstOrDefault(i => i.Id == lockResult.LockedObjectId),
                            lockResult.ResultType, lockResult.LockedTerminalId, lockResult.LockedUserId);
                        return FailedLockHolder.Instance;
                    }

                    //объекты, которые залочились второй раз, но это не страшно, за этой блокировкой следит front update
                    var repeatedIdsOfLockedObjects = globalObjectIdsToLock.Intersect(GlobalLocks).ToList();
                    if (repeatedIdsOfLockedObjects.Count > 0)
                    {
                        Log.LogTrace("Created inner lock for objects " + repeatedIdsOfLockedObjects.Select(id => id.ToString()).Join(", "));
                    }
                    // The holder keeps the full closure, including ids already held, for the same
                    // reason as on the main cash.
                    var result = new LockHolder(this, globalObjectIdsToLock);
                    LockHolders.Add(result);
                    return result;
                }
            }

            /// <summary>
            /// Returns the main cash's result unchanged. The surrounding bookkeeping keeps storage,
            /// currentPossiblyLockedObjectIds and objectsToReleaseOnMainCash consistent with the
            /// outcome.
            /// </summary>
            private LockResult CreateLock(ICollection<ILockable> globalObjectsToLock)
            {
                if (globalObjectsToLock.Count == 0)
                {
                    return new LockResult { ResultType = LockResultType.Success };
                }

                // Ids already recorded as possibly locked, for example ones left pending after a
                // failed release, are not saved again.
                Guid[] idsNotLockedOnMainCash = globalObjectsToLock.Select(x => x.Id).Except(currentPossiblyLockedObjectIds).ToArray();
                if (idsNotLockedOnMainCash.Length > 0)
                {
                    // Скорее всего данные из оперативки доступны не мгновенно после записи в БД (в транзакции),
                    // так что сразу записываем блокировки в БД, после этого изменяем их в оперативке.
                    SynchronizationDataManager.Instance.SaveTerminalLocks(idsNotLockedOnMainCash);
                    currentPossiblyLockedObjectIds.AddRange(idsNotLockedOnMainCash);
                }

                globalObjectsToLock.Split(IsNotSynchronizedLockableOrRevisionGreaterThanZero, out var lockableObjects, out var otherObjects);
                LockResult lockResult = GetLockFromMainCash(
                    lockableObjects.Select(o => new ExistingEntityInfo { Id = o.Id, SyncRevision = o.AsSynchronizedLockable().SyncRevision }).ToArray(),
                    otherObjects.Select(o => o.Id).ToArray());
                switch (lockResult.ResultType)
                {
                    case LockResultType.Success:
                        //если удалось создать лок в main cash, то удаляем залоченные объекты из objectsToReleaseOnMainCash
                        objectsToReleaseOnMainCash.Remove(globalObjectsToLock.Select(o => o.Id));
                        break;
                    // A lost reply leaves it unknown whether the main cash recorded the lock. All
                    // requested ids, not only the newly saved ones, are therefore queued for
                    // release, and their storage records stay.
                    case LockResultType.ConnectionFailed:
                        //если создать лок не смогли, то он всё ещё остался в main cash
                        objectsToReleaseOnMainCash.AddRange(globalObjectsToLock.Select(o => o.Id));
                        break;
                    default:
                        //мы знаем, что на main cash локов для объектов из newGlobalObjects не было, но нам ответили, что в main cash всё-таки уже есть часть локов из newGlobalObjects, 
                        //поэтому нам следует их отстрелить, чтобы не хранить в БД мусор
                        if (idsNotLockedOnMainCash.Length > 0)
                        {
                            // Only the ids saved by this call are removed; ids recorded earlier
                            // remain in storage and in memory.
                            SynchronizationDataManager.Instance.DeleteTerminalLocks(idsNotLockedOnMainCash);
                            currentPossiblyLockedObjectIds.Remove(idsNotLockedOnMainCash);
                        }
                        break;
                }

                return lockResult;
            }

            /// <summary>
            /// The timestamp is taken before the call so that SwitchToOffline learns when the
            /// failing request started. Only FrontConnectionException becomes ConnectionFailed; any
            /// other exception propagates to the caller.
            /// </summary>
            private LockResult GetLockFromMainCash(ExistingEntityInfo[] existingLockingObjects, Guid[] newLockingObjectsId)
            {
                LockInfo lockInfo = CreateLockInfo();
                TimeStamp requestStartTime = TimeStamp.Now();

                try
                {
                    var result = GetRemoteLockService().RemotelyGetLock(lockInfo, existingLockingObjects, newLockingObjectsId);
                    Log.LogDebug($"Got lock from main cash: {result}");
                    return result;
                }
                catch (FrontConnectionException exc)
                {
                    Log.LogError(exc, "Error on getting lock from main cash");
                    mainCashService.SwitchToOffline(requestStartTime);
                    return new LockResult { ResultType = LockResultType.ConnectionFailed };
                }
            }

            /// <summary>
            /// Removing the holder first lets ReleaseLockImmediate compare it only with other
            /// holders. A holder with no ids needs nothing. Otherwise, ids not covered by another
            /// live or deferred holder are released on the main cash.
            /// </summary>
            public override void ReleaseLock(LockHolder lockHolder)
            {
                lock (SyncObj)
                {
                    LockHolders.Remove(lockHolder);
                    if (!lockHolder.LockedObjectsId.Any() || !ReleaseLockImmediate(lockHolder))
                    {
                        return;
                    }

                    ReleaseLockOnMainCash(lockHolder.LockedObjectsId.Except(GlobalLocks));

                    Log.LogTrace("Released lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", "));
                }
            }

            /// <summary>
            /// Reached through MarkDetached after the last front update iteration lets the holder
            /// go. A holder missing from the deferred set is an error. Ids still covered by other
            /// holders remain locked.
            /// </summary>
            public override void ReleaseLockDeferred(LockHolder lockHolder)
            {
                lock (SyncObj)
                {
                    lockHolder.WasReleased = true;
                    if (!lockHoldersToReleaseDeffered.Remove(lockHolder))
                    {
                        throw new InvalidOperationException();
                    }
                    Log.LogTrace("Released deferred lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", "));
                    ReleaseLockOnMainCash(lockHolder.LockedObjectsId.Except(GlobalLocks));
                    Log.LogTrace("Released lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", "));
                }
            }

            /// <summary>
            /// Попытаться немедленно освободить блокировку. Если это невозможно,
            /// блокировка объектов окажется отложеной (как результат итерации data flow)
            /// </summary>
            /// <returns>true если попытка освобождения блокировки объектов удачная, иначе false</returns>
            private bool ReleaseLockImmediate(LockHolder lockHolder)
            {
                //если объекты заблокированы другой блокировкой на этом терминале, то снимать блокировку не нужно
                if (LockHolders.Any(lockHolder.IsSubsetOf))
                {
                    // The holder's ids all lie inside another live holder, for example {A} inside
                    // {A, B}. The larger holder keeps the global lock, so this one is finished
                    // without contacting the main cash.
                    lockHolder.WasReleased = true;
                    Log.LogTrace("Released inner lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", "));
                    return false;
                }
                //локи, привязанные к текущей исполняющейся итерации data flow - удалятся в конце этой итерации(отложенное освобождение)
                if (((ILockDeferrableFrontUpdateService)ServiceBase.Services.FrontUpdate).TryAttachLockHolder(lockHolder))
                {
                    // The holder waits in this set, counted by GlobalLocks, until MarkDetached
                    // calls ReleaseLockDeferred.
                    lockHoldersToReleaseDeffered.Add(lockHolder);
                    Log.LogTrace(
                        "Released lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", ") +
                        " tentatively: will deferred release really");
                    return false;
                }
                //ещё нет итерации, с которой надо будет связаться, сразу отрапортуем, что можно удалить лок
                lockHolder.WasReleased = true;
                Log.LogTrace(
                    "Released lock on " + lockHolder.LockedObjectsId.Select(x => x.ToString()).Join(", ") + " really");
                return true;
            }

            /// <summary>
            /// Снимаем блокировку на main cash. Никаких локальных блокировок не освобождаем
            /// </summary>
            private void ReleaseLockOnMainCash(IEnumerable<Guid> lockedObjectsId)
            {
                // Materialized once so the same ids go to the main cash, to storage and to both
                // sets.
                Guid[] idsToUnlock = lockedObjectsId.ToArray();
                if (idsToUnlock.Length == 0)
                {
                    return;
                }

                TimeStamp requestStartTime = TimeStamp.Now();

                try
                {
                    // If this throws a connection error, the ids stay in storage and in
                    // currentPossiblyLockedObjectIds and are queued for the next reconnect.
                    GetRemoteLockService().RemotelyReleaseLock(LocalTerminalId, idsToUnlock);
                }
                catch (FrontConnectionException exc)
                {
                    Log.LogWarning("Cannot release locks on " + idsToUnlock.Select(o => o.ToString()).Join(", ") + ": " + exc.Message);
                    objectsToReleaseOnMainCash.AddRange(idsToUnlock);
                    mainCashService.SwitchToOffline(requestStartTime);
                    return;
                }

                // сначала удаляем данные из БД, потом изменяем их в оперативке
                SynchronizationDataManager.Instance.DeleteTerminalLocks(idsToUnlock);
                currentPossiblyLockedObjectIds.Remove(idsToUnlock);
                objectsToReleaseOnMainCash.Remove(idsToUnlock);
            }

            /// <summary>
            /// Runs when the connection returns, and reschedules itself after RepeatCallDelay while
            /// SwitchToOffline returns false. Every pending id goes out in one request, and the
            /// queue is cleared only after that request succeeds.
            /// </summary>
            private void ReleaseHangedLocksOnMainCash()
            {
                lock (SyncObj)
                {
                    if (Disposed)
                    {
                        return;
                    }
                    if (objectsToReleaseOnMainCash.Count == 0)
                    {
                        return;
                    }
                    Guid localTerminalId = LocalTerminalId;
                    var remoteService = GetRemoteLockService();

                    TimeStamp requestStartTime = TimeStamp.Now();

                    try
                    {
                        remoteService.RemotelyReleaseLock(localTerminalId, objectsToReleaseOnMainCash.ToArray());
                    }
                    catch (FrontConnectionException exc)
                    {
                        Log.LogWarning("Cannot release hanged locks on " + objectsToReleaseOnMainCash.Select(o => o.ToString()).Join(", ") + ": " + exc.Message);
                        if (!mainCashService.SwitchToOffline(requestStartTime))
                        {
                            // The retry runs as a thread-pool continuation and takes SyncObj
                            // again. The Disposed check at the top stops further retries once the
                            // instance is disposed.
                            Task.Delay(RepeatCallDelay).ContinueWith(_ => ReleaseHangedLocksOnMainCash());
                        }
                        return;
                    }

                    Log.LogInformation("Released hanged locks on " + objectsToReleaseOnMainCash.Select(o => o.ToString()).Join(", "));

                    // сначала удаляем данные из БД, потом изменяем их в оперативке
                    SynchronizationDataManager.Instance.DeleteTerminalLocks(objectsToReleaseOnMainCash);
                    currentPossiblyLockedObjectIds.Remove(objectsToReleaseOnMainCash);
                    objectsToReleaseOnMainCash.Clear();
                }
            }

            private void OnMainCashConnectionChanged(object sender, MainCashConnectionStatusChangedEventArgs e)
            {
                if (e.IsConnected)
                {
                    ReleaseHangedLocksOnMainCash();
                }
            }

            /// <summary>
            /// Resolved from the container on each call, so the remote proxy is whatever is
            /// registered at that moment.
            /// </summary>
            private static IRemoteLockService GetRemoteLockService()
            {
                return DiHelper.Container.Resolve<IRemoteLockService>();
            }
            #endregion

            #region Public methods

            /// <summary>
            /// Returns a new set, which callers can use after the monitor is released.
            /// </summary>
            public HashSet<Guid> GetCurrentTerminalLocks()
            {
                lock (SyncObj)
                {
                    return GlobalLocks.ToHashSetImplicit();
                }
            }
            #endregion
        
            #region Internal props
            /// <summary>
            /// Глобальные объекты заблокированные всеми localServies
            /// </summary>
            private IEnumerable<Guid> GlobalLocks => LockHolders.SelectMany(x => x.LockedObjectsId)
                                                                .Concat(lockHoldersToReleaseDeffered.SelectMany(x => x.LockedObjectsId))
                                                                .Distinct();
            #endregion
        
            #region IDisposable

            /// <summary>
            /// Detaching the handler stops reconnect-triggered releases once the instance is
            /// disposed.
            /// </summary>
            protected override void DisposeCore()
            {
                mainCashService.OnMainCashConnectionStatusChanged -= OnMainCashConnectionChanged;
            }
            #endregion

            #region Fields
            /// <summary>
            /// Null when storage held no locks at start.
            /// </summary>
            private readonly IDisposable hangedLockHolder;
            private readonly IMainCashService mainCashService;
            /// <summary>
            /// Ids the main cash may still hold for this terminal; they are released when a request
            /// can get through.
            /// </summary>
            private readonly HashSet<Guid> objectsToReleaseOnMainCash = new();
            /// <summary>
            /// Mirrors the ids saved in local storage. Storage is written before this set grows and
            /// cleared before it shrinks.
            /// </summary>
            private readonly HashSet<Guid> currentPossiblyLockedObjectIds = new();
            /// <summary>
            /// Holders disposed while attached to a front update iteration; they stay here until
            /// their deferred release.
            /// </summary>
            private readonly HashSet<LockHolder> lockHoldersToReleaseDeffered = new();
            #endregion
        }

        /// <summary>
        /// Used when a locked object provides no friendly wording of its own. The user name is
        /// included only when it is known.
        /// </summary>
        private sealed class DefaultFriendlyLockableEntity : IFriendlyLockable
        {
            public string GetAlreadyLockedMessage(string terminalName, string userName)
            {
                return !string.IsNullOrEmpty(userName)
                    ? string.Format(LockServiceLocalResources.ObjectLockedOnTerminalByUser, terminalName, userName)
                    : string.Format(LockServiceLocalResources.ObjectLockedOnTerminal, terminalName);
            }

            public string GetTooSmallRevisionMessage()
            {
                return LockServiceLocalResources.ObjectRevisionIsTooSmall;
            }

            public string GetObjectNotFoundMessage()
            {
                return LockServiceLocalResources.ObjectNotFound;
            }

            public string GetNewObjectIsFoundMessage()
            {
                return LockServiceLocalResources.NewObjectIsFound;
            }
        }

        /// <summary>
        /// Wraps any holder. The extra details describe a failure, so reading them on a successful
        /// lock throws.
        /// </summary>
        private sealed class DetailedLockHolder : IDetailedLockHolder
        {
            private readonly ILockHolder lockHolder;
            private readonly IUser lockedUser;
            private readonly string lockedTerminalName;

            public DetailedLockHolder(ILockHolder lockHolder, IUser lockedUser, string lockedTerminalName)
            {
                this.lockHolder = lockHolder;
                this.lockedUser = lockedUser;
                this.lockedTerminalName = lockedTerminalName;
            }

            public ILockHolder LockHolder => lockHolder;

            public IUser LockedUser
            {
                get
                {
                    if (lockHolder.IsSuccessLock)
                    {
                        throw new InvalidOperationException("Lock is successful");
                    }
                    return lockedUser;
                }
            }

            public string LockedTerminalName
            {
                get
                {
                    if (lockHolder.IsSuccessLock)
                    {
                        throw new InvalidOperationException("Lock is successful");
                    }
                    return lockedTerminalName;
                }
            }
        }

        /// <summary>
        /// Shared stateless instance used by GetFriendlyErrorMessage.
        /// </summary>
        private static readonly IFriendlyLockable DefaultFriendlyEntity = new DefaultFriendlyLockableEntity();
        #endregion

        #region Fields

        private IMainCashService mainCashService;
        private ILogger<LockService> logger;
        private IEntitiesManager entitiesManager;
        private ILocalDevicesService localDevicesService;
        private ICurrentUserService currentUserService;
        private ISynchronizationDataManager synchronizationDataManager;

        /// <summary>
        /// Both flags are written under the write lock; ExecuteInstanceFunction and the remote
        /// entry points read them without it.
        /// </summary>
        bool initialized;
        bool disposed;

        readonly ReaderWriterLockSlim serviceInstanceAccessLock;
        #endregion
    }
}
