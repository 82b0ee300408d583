using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.CashServer.Sync.LockService;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Src;

namespace Brarovo.CashServer.Services.FrontUpdate.FrontUpdateService
{
    /// <summary>
    /// A terminal saves its changes at once and queues their ids (the synchronization data
    /// manager's queue, kept across restarts); an exchange sends the queued entities, each with
    /// the sync revision it was based on, to the main cash and applies the main cash's changes
    /// above the last revision taken. Exchanges run every <see cref="SyncInterval"/>, and sooner
    /// after a change as far as the <see cref="ExchangeThrottler"/> allows.
    /// </summary>
    internal sealed class TerminalFrontUpdateService : ITerminalFrontUpdateService, IDisposable
    {
        /// <summary>Our choice: how often the main cash's changes are asked for.</summary>
        internal static readonly TimeSpan SyncInterval = TimeSpan.FromSeconds(10);

        /// <summary>Our choice: exchanges allowed within one interval.</summary>
        internal const int MaxImmediateExchanges = 3;

        private static readonly ILog Log = LogFactory.Instance.GetLogger<TerminalFrontUpdateService>();

        private readonly object syncObj = new object();
        private readonly IServiceProvider serviceProvider;
        private readonly IEntitiesManager entitiesManager;
        private readonly IMainCashService mainCashService;
        private readonly ILocalDevicesService localDevicesService;
        private readonly ILockService lockService;
        private readonly ISerializationService serializationService;
        private readonly ISynchronizationDataManager synchronizationDataManager;
        private readonly ExchangeThrottler exchangeThrottler = new ExchangeThrottler(MaxImmediateExchanges, SyncInterval);
        private readonly AutoResetEvent exchangeRequested = new AutoResetEvent(false);
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();
        // Lock holders whose release waits for the next exchange, and the ids changed while one runs.
        private List<IDeferredLockHolder> waitingLockHolders = new List<IDeferredLockHolder>();
        private HashSet<Guid> changedDuringExchange;
        private Guid sessionId;
        private Guid expectedMainCashDatabaseId;
        private int lastSyncRevision;
        private Thread exchangeThread;

        public TerminalFrontUpdateService(IServiceProvider serviceProvider, IEntitiesManager entitiesManager, IMainCashService mainCashService,
            ILocalDevicesService localDevicesService, ILockService lockService, ISerializationService serializationService,
            ISynchronizationDataManager synchronizationDataManager)
        {
            this.serviceProvider = serviceProvider;
            this.entitiesManager = entitiesManager;
            this.mainCashService = mainCashService;
            this.localDevicesService = localDevicesService;
            this.lockService = lockService;
            this.serializationService = serializationService;
            this.synchronizationDataManager = synchronizationDataManager;
        }

        /// <summary>The last revision taken is the highest one the local entities and deletions hold.</summary>
        public void Init()
        {
            var frontEntities = entitiesManager.FrontEntities;
            lastSyncRevision = frontEntities.GetAllSynchronizedEntities().Select(entity => entity.SyncRevision)
                .Concat(frontEntities.GetDeletedSynchronizedFrontEntities().Values)
                .DefaultIfEmpty(0).Max();
            exchangeThread = new Thread(RunExchanges) { IsBackground = true, Name = nameof(TerminalFrontUpdateService) };
            exchangeThread.Start();
        }

        /// <summary>The entity keeps the revision it was based on; the main cash gives the next one.</summary>
        public void AddChangedEntities(IReadOnlyCollection<ISynchronizedFrontEntity> entities, Action saveEntitiesToEntityManager)
        {
            lock (syncObj)
            {
                var localTerminalId = localDevicesService.LocalTerminal.Id;
                foreach (var entity in entities)
                    ((SynchronizedFrontEntity)entity).LastChangedTerminalId = localTerminalId;
                saveEntitiesToEntityManager();
                if (entities.Count == 0)
                    return;
                var ids = entities.Select(entity => entity.Id).ToList();
                synchronizationDataManager.EnqueueUpdatingEntities(ids);
                changedDuringExchange?.UnionWith(ids);
            }
            exchangeRequested.Set();
        }

        /// <summary>
        /// While changes wait to be sent, the locks they were saved under are kept until the next
        /// exchange has taken them to the main cash.
        /// </summary>
        public bool TryAttachLockHolder(IDeferredLockHolder lockHolder)
        {
            lock (syncObj)
            {
                if (synchronizationDataManager.PeekUpdatingEntities().Count == 0)
                    return false;
                lockHolder.MarkAttached();
                waitingLockHolders.Add(lockHolder);
                return true;
            }
        }

        private void RunExchanges()
        {
            var handles = new[] { stopping.Token.WaitHandle, exchangeRequested };
            while (true)
            {
                var signalled = WaitHandle.WaitAny(handles, SyncInterval);
                if (signalled == 0)
                    return;
                // A change asks for an exchange at once; beyond the throttler's limit it waits for the interval.
                if (signalled == 1 && !exchangeThrottler.CanExchange())
                    continue;
                exchangeThrottler.RecordExchange();
                try
                {
                    Exchange();
                }
                catch (Exception e)
                {
                    Log.Error("Front update exchange failed", e);
                }
            }
        }

        /// <summary>
        /// One exchange. The lock holders attached before it starts are released once it has
        /// succeeded; after a failure they wait for the next one.
        /// </summary>
        internal void Exchange()
        {
            List<IDeferredLockHolder> lockHolders;
            ICollection<Guid> queuedIds;
            lock (syncObj)
            {
                lockHolders = waitingLockHolders;
                waitingLockHolders = new List<IDeferredLockHolder>();
                queuedIds = synchronizationDataManager.PeekUpdatingEntities();
                changedDuringExchange = new HashSet<Guid>();
            }
            var succeeded = false;
            var requestStartTime = TimeStamp.Now();
            try
            {
                var remoteService = serviceProvider.GetRequiredService<IRemoteFrontUpdateService>();
                var terminalId = localDevicesService.LocalTerminal.Id;
                if (sessionId == Guid.Empty)
                {
                    sessionId = remoteService.ConnectToSynchronizationSession(GetEntityCheckInfos(queuedIds),
                        entitiesManager.CommonEntities.DatabaseId, GetExpectedMainCashDatabaseId(), terminalId);
                }
                var answer = remoteService.SynchronizeEntities(GetWrappers(queuedIds), lastSyncRevision, GetRequestProperties(terminalId));
                ApplyAnswer(answer, queuedIds);
                succeeded = true;
                if (answer.IsIncomplete)
                    exchangeRequested.Set();
            }
            catch (FaultException<SynchronizationSessionMismatch>)
            {
                Log.Info("Front update session of the main cash has changed, connecting again");
                sessionId = Guid.Empty;
                exchangeRequested.Set();
            }
            catch (FaultException<DatabaseIdMismatch> e)
            {
                // Another main cash database: its revisions are another sequence, so all is taken anew.
                Log.WarnFormat("Main cash database is {0}, not {1}: taking all its front entities", e.Detail.ActualDatabaseId, e.Detail.WrongDatabaseId);
                expectedMainCashDatabaseId = e.Detail.ActualDatabaseId;
                lastSyncRevision = 0;
                exchangeRequested.Set();
            }
            catch (FaultException<EntityRevisionMismatch> e)
            {
                DropChange(e.Detail.EntityId, $"revision {e.Detail.TerminalEntityRevision} is not the main cash's {e.Detail.MainCashEntityRevision}");
            }
            catch (FaultException<MissingEntityLock> e)
            {
                DropChange(e.Detail.EntityId, $"the main cash has it locked by {e.Detail.LockedTerminalId}");
            }
            catch (FaultException<InvalidEntityInfo> e)
            {
                DropChange(e.Detail.EntityId, $"revision {e.Detail.Revision} is unknown to the main cash");
            }
            catch (FaultException e)
            {
                // Not ready, unknown terminal, or the main cash lacks products or customers the
                // changes refer to (or the other way round): tried again after the interval.
                Log.Info($"Front update refused by the main cash: {e.Message}");
            }
            catch (FrontConnectionException e)
            {
                Log.Warn("No connection to the main cash for the front update", e);
                mainCashService.SwitchToOffline(requestStartTime);
            }
            finally
            {
                lock (syncObj)
                {
                    changedDuringExchange = null;
                    if (!succeeded)
                    {
                        waitingLockHolders.AddRange(lockHolders);
                        lockHolders.Clear();
                    }
                }
                // Released outside syncObj: the lock service calls in here under its own lock.
                lockHolders.ForEach(lockHolder => lockHolder.MarkDetached());
            }
        }

        /// <summary>
        /// The main cash refuses this change for good: it leaves the queue, and the main cash's copy
        /// is taken again from the revision the change was based on.
        /// </summary>
        private void DropChange(Guid entityId, string reason)
        {
            Log.ErrorFormat("Front update: change of entity {0} is dropped: {1}", entityId, reason);
            lock (syncObj)
            {
                var baseRevision = GetBaseRevision(entityId) ?? 0;
                lastSyncRevision = Math.Max(0, Math.Min(lastSyncRevision, baseRevision - 1));
                synchronizationDataManager.DequeueUpdatingEntity(entityId);
            }
            exchangeRequested.Set();
        }

        private int? GetBaseRevision(Guid entityId)
        {
            var entity = entitiesManager.FrontEntities.TryGet<IFrontEntity>(entityId) as ISynchronizedFrontEntity;
            if (entity != null)
                return entity.SyncRevision;
            return entitiesManager.FrontEntities.GetDeletedSynchronizedFrontEntities().TryGetValue(entityId, out var revision)
                ? revision
                : null;
        }

        private EntityCheckInfo[] GetEntityCheckInfos(ICollection<Guid> queuedIds)
        {
            return queuedIds
                .Select(id => (Id: id, Revision: GetBaseRevision(id)))
                .Where(info => info.Revision.HasValue)
                .Select(info => new EntityCheckInfo { EntityId = info.Id, Revision = info.Revision.Value, HasLock = lockService.IsLockedByCurrentTerminal(info.Id) })
                .ToArray();
        }

        /// <summary>A deleted entity goes without its content; an id found nowhere leaves the queue.</summary>
        private UpdatedEntityWrapper[] GetWrappers(ICollection<Guid> queuedIds)
        {
            var frontEntities = entitiesManager.FrontEntities;
            IReadOnlyDictionary<Guid, int> deletedRevisions = null;
            var localTerminalId = localDevicesService.LocalTerminal.Id;
            var wrappers = new List<UpdatedEntityWrapper>(queuedIds.Count);
            foreach (var id in queuedIds)
            {
                if (frontEntities.TryGet<IFrontEntity>(id) is ISynchronizedFrontEntity entity)
                {
                    wrappers.Add(new UpdatedEntityWrapper { EntityId = id, SyncRevision = entity.SyncRevision, LastChangedTerminalId = entity.LastChangedTerminalId, SerializedEntity = serializationService.ToXml(entity) });
                    continue;
                }
                deletedRevisions = deletedRevisions ?? frontEntities.GetDeletedSynchronizedFrontEntities();
                if (deletedRevisions.TryGetValue(id, out var revision))
                    wrappers.Add(new UpdatedEntityWrapper { EntityId = id, SyncRevision = revision, LastChangedTerminalId = localTerminalId });
                else
                    synchronizationDataManager.DequeueUpdatingEntity(id);
            }
            return wrappers.ToArray();
        }

        private FrontUpdateRequestProperties GetRequestProperties(Guid terminalId)
        {
            var commonEntities = entitiesManager.CommonEntities;
            var mainCashAgent = mainCashService.MainCashAgent;
            return new FrontUpdateRequestProperties
            {
                RmsRevision = entitiesManager.ServerEntities.EntitiesUpdateRevision,
                CommonEntitiesTerminalRevision = commonEntities.CurrentRevision,
                CommonEntitiesMainCashRevision = mainCashAgent == null ? 0 : commonEntities.GetSyncRevisionsOf(mainCashAgent.Id).ExistingRevision,
                ClientId = terminalId,
                SynchronizationSessionId = sessionId
            };
        }

        private Guid GetExpectedMainCashDatabaseId()
        {
            if (expectedMainCashDatabaseId == Guid.Empty && mainCashService.MainCashAgent != null)
                expectedMainCashDatabaseId = entitiesManager.CommonEntities.GetDatabaseIdOf(mainCashService.MainCashAgent.Id) ?? Guid.Empty;
            return expectedMainCashDatabaseId;
        }

        /// <summary>
        /// Takes the main cash's changes. An entity changed here again while the exchange ran keeps
        /// its local change (still queued); when the answer is its own change coming back, it takes
        /// the new revision, so that the next change is based on it.
        /// </summary>
        private void ApplyAnswer(UpdatedEntitiesCollection answer, ICollection<Guid> sentIds)
        {
            var frontEntities = entitiesManager.FrontEntities;
            var localTerminalId = localDevicesService.LocalTerminal.Id;
            var created = new List<ISynchronizedFrontEntity>();
            var updated = new Dictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity>();
            var deleted = new List<ISynchronizedFrontEntity>();
            lock (syncObj)
            {
                var wrappers = answer.UpdatedEntities ?? Array.Empty<UpdatedEntityWrapper>();
                foreach (var wrapper in wrappers)
                {
                    var current = frontEntities.TryGet<IFrontEntity>(wrapper.EntityId) as SynchronizedFrontEntity;
                    if (changedDuringExchange.Contains(wrapper.EntityId))
                    {
                        if (current != null && wrapper.LastChangedTerminalId == localTerminalId)
                        {
                            current.SyncRevision = wrapper.SyncRevision;
                            frontEntities.SaveSyncRevisionAfterLocalChange(current);
                        }
                        continue;
                    }
                    if (wrapper.SerializedEntity == null)
                    {
                        if (current == null)
                            continue;
                        current.SyncRevision = wrapper.SyncRevision;
                        deleted.Add(current);
                        continue;
                    }
                    var received = (SynchronizedFrontEntity)serializationService.FromXml(wrapper.SerializedEntity, typeof(object), new DeserializationContext());
                    received.SyncRevision = wrapper.SyncRevision;
                    received.LastChangedTerminalId = wrapper.LastChangedTerminalId;
                    if (current == null)
                        created.Add(received);
                    else
                        updated.Add(current, received);
                }
                if (created.Count + updated.Count + deleted.Count > 0)
                    frontEntities.UpdateEntities(created, updated, deleted);
                if (wrappers.Length > 0)
                    lastSyncRevision = Math.Max(lastSyncRevision, wrappers.Max(wrapper => wrapper.SyncRevision));
                foreach (var id in sentIds.Where(id => !changedDuringExchange.Contains(id)))
                    synchronizationDataManager.DequeueUpdatingEntity(id);
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                if (stopping.IsCancellationRequested)
                    return;
                stopping.Cancel();
            }
            exchangeThread?.Join();
        }
    }
}
