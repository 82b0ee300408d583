using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using log4net;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync.LockService;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Services.FrontUpdate.FrontUpdateService
{
    /// <summary>
    /// The main cash keeps the one sequence of sync revisions: each change, its own or a terminal's,
    /// takes the next revision and the id of the terminal that made it. A terminal's change is taken
    /// only when the terminal saw the main cash's latest copy (same revision) and holds the entity's
    /// lock here; the answer holds every change above the terminal's last revision.
    /// </summary>
    internal sealed class MainCashFrontUpdateService : IMainCashFrontUpdateService
    {
        /// <summary>
        /// Our choice: an answer carries at most this many changes; the terminal asks again for the
        /// rest (IsIncomplete).
        /// </summary>
        internal const int MaxEntitiesPerAnswer = 500;

        private static readonly ILog Log = LogFactory.Instance.GetLogger<MainCashFrontUpdateService>();

        private readonly object syncObj = new object();
        private readonly IEntitiesManager entitiesManager;
        private readonly ILockService lockService;
        private readonly ILocalDevicesService localDevicesService;
        private readonly ISerializationService serializationService;
        private Guid sessionId;
        private int currentRevision;

        public MainCashFrontUpdateService(IEntitiesManager entitiesManager, ILockService lockService,
            ILocalDevicesService localDevicesService, ISerializationService serializationService)
        {
            this.entitiesManager = entitiesManager;
            this.lockService = lockService;
            this.localDevicesService = localDevicesService;
            this.serializationService = serializationService;
        }

        /// <summary>
        /// Revisions go on from the highest live or deleted one; a new session tells the terminals
        /// that connected before a restart to connect again.
        /// </summary>
        public void Init()
        {
            lock (syncObj)
            {
                var frontEntities = entitiesManager.FrontEntities;
                currentRevision = frontEntities.GetAllSynchronizedEntities().Select(entity => entity.SyncRevision)
                    .Concat(frontEntities.GetDeletedSynchronizedFrontEntities().Values)
                    .DefaultIfEmpty(0).Max();
                sessionId = Guid.NewGuid();
                Log.InfoFormat("Front update session {0} started at revision {1}", sessionId, currentRevision);
            }
        }

        public void AddChangedEntities(IReadOnlyCollection<ISynchronizedFrontEntity> entities, Action saveEntitiesToEntityManager)
        {
            lock (syncObj)
            {
                var localTerminalId = localDevicesService.LocalTerminal.Id;
                foreach (var entity in entities)
                    SetRevision(entity, ++currentRevision, localTerminalId);
                saveEntitiesToEntityManager();
            }
        }

        /// <summary>The main cash sends nothing, so a lock is never kept for an exchange.</summary>
        public bool TryAttachLockHolder(IDeferredLockHolder lockHolder)
        {
            return false;
        }

        public Guid ConnectToSynchronizationSession(EntityCheckInfo[] entityCheckInfos, Guid terminalDbId,
            Guid expectedMainCashDbId, Guid terminalId)
        {
            CheckTerminal(terminalId);
            var databaseId = entitiesManager.CommonEntities.DatabaseId;
            // A terminal that never met a main cash knows no id to expect.
            if (expectedMainCashDbId != Guid.Empty && expectedMainCashDbId != databaseId)
                throw new FaultException<DatabaseIdMismatch>(new DatabaseIdMismatch { ActualDatabaseId = databaseId, WrongDatabaseId = expectedMainCashDbId });

            lock (syncObj)
            {
                IReadOnlyDictionary<Guid, int> deletedRevisions = null;
                foreach (var info in entityCheckInfos ?? Array.Empty<EntityCheckInfo>())
                {
                    // A revision this main cash has not given yet comes from another sequence.
                    if (info.Revision > currentRevision)
                        throw new FaultException<InvalidEntityInfo>(new InvalidEntityInfo { EntityId = info.EntityId, Revision = info.Revision });
                    var current = entitiesManager.FrontEntities.TryGet<IFrontEntity>(info.EntityId) as ISynchronizedFrontEntity;
                    CheckRevision(info.EntityId, current, info.Revision, current?.GetType().Name, ref deletedRevisions);
                    if (info.HasLock)
                        CheckLock(info.EntityId, current?.GetType().Name, terminalId);
                }
                Log.InfoFormat("Terminal {0} (database {1}) connected to front update session {2}", terminalId, terminalDbId, sessionId);
                return sessionId;
            }
        }

        public UpdatedEntitiesCollection SynchronizeEntities(UpdatedEntityWrapper[] entities, int syncRevision,
            FrontUpdateRequestProperties requestProperties)
        {
            if (requestProperties == null)
                throw new ArgumentNullException(nameof(requestProperties));
            var terminalId = requestProperties.ClientId;
            CheckTerminal(terminalId);

            lock (syncObj)
            {
                if (requestProperties.SynchronizationSessionId != sessionId)
                    throw new FaultException<SynchronizationSessionMismatch>(new SynchronizationSessionMismatch { ServerSessionId = sessionId, ClientSessionId = requestProperties.SynchronizationSessionId });

                // The terminal's entities may refer to products it has and this main cash hasn't yet.
                var rmsRevision = entitiesManager.ServerEntities.EntitiesUpdateRevision;
                if (requestProperties.RmsRevision < rmsRevision)
                    throw new FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch { ServerRevision = rmsRevision, ClientRevision = requestProperties.RmsRevision });

                // Both sides must hold each other's customers and streets the entities may refer to.
                var commonEntities = entitiesManager.CommonEntities;
                var terminalCommonRevision = commonEntities.GetSyncRevisionsOf(terminalId).ExistingRevision;
                if (terminalCommonRevision < requestProperties.CommonEntitiesTerminalRevision)
                    throw new FaultException<CommonEntitiesTerminalLocalRevisionMismatch>(new CommonEntitiesTerminalLocalRevisionMismatch { MainCashRevision = terminalCommonRevision, TerminalRevision = requestProperties.CommonEntitiesTerminalRevision });
                if (requestProperties.CommonEntitiesMainCashRevision < commonEntities.CurrentRevision)
                    throw new FaultException<CommonEntitiesMainCashLocalRevisionMismatch>(new CommonEntitiesMainCashLocalRevisionMismatch { MainCashRevision = commonEntities.CurrentRevision, TerminalRevision = requestProperties.CommonEntitiesMainCashRevision });

                ApplyTerminalChanges(entities ?? Array.Empty<UpdatedEntityWrapper>(), terminalId);
                return GetChangesAfter(syncRevision);
            }
        }

        /// <summary>All the changes are checked before any is applied, so a refused request changes nothing.</summary>
        private void ApplyTerminalChanges(UpdatedEntityWrapper[] entities, Guid terminalId)
        {
            var frontEntities = entitiesManager.FrontEntities;
            IReadOnlyDictionary<Guid, int> deletedRevisions = null;
            var changes = new List<(ISynchronizedFrontEntity Current, ISynchronizedFrontEntity Received)>(entities.Length);
            foreach (var wrapper in entities)
            {
                var current = frontEntities.TryGet<IFrontEntity>(wrapper.EntityId) as ISynchronizedFrontEntity;
                // A wrapper without an entity tells of a deletion on the terminal.
                var received = wrapper.SerializedEntity == null
                    ? null
                    : (ISynchronizedFrontEntity)serializationService.FromXml(wrapper.SerializedEntity, typeof(object), new DeserializationContext());
                var entityType = (received ?? current)?.GetType().Name;
                CheckRevision(wrapper.EntityId, current, wrapper.SyncRevision, entityType, ref deletedRevisions);
                if ((received ?? current) is ILockable)
                    CheckLock(wrapper.EntityId, entityType, terminalId);
                changes.Add((current, received));
            }

            var created = new List<ISynchronizedFrontEntity>();
            var updated = new Dictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity>();
            var deleted = new List<ISynchronizedFrontEntity>();
            foreach (var (current, received) in changes)
            {
                if (received == null)
                {
                    // Deleted here too (or never sent here): nothing is left to delete.
                    if (current == null)
                        continue;
                    SetRevision(current, ++currentRevision, terminalId);
                    deleted.Add(current);
                    continue;
                }
                SetRevision(received, ++currentRevision, terminalId);
                if (current == null)
                    created.Add(received);
                else
                    updated.Add(current, received);
            }
            if (created.Count + updated.Count + deleted.Count > 0)
                frontEntities.UpdateEntities(created, updated, deleted);
        }

        /// <summary>Live and deleted entities above the revision, oldest first.</summary>
        private UpdatedEntitiesCollection GetChangesAfter(int syncRevision)
        {
            var frontEntities = entitiesManager.FrontEntities;
            var changes = frontEntities.GetAllSynchronizedEntities(entity => entity.SyncRevision > syncRevision)
                .Select(entity => (Id: entity.Id, Revision: entity.SyncRevision, Entity: entity))
                .Concat(frontEntities.GetDeletedSynchronizedFrontEntities(syncRevision, int.MaxValue)
                    .Select(pair => (Id: pair.Key, Revision: pair.Value, Entity: (ISynchronizedFrontEntity)null)))
                .OrderBy(change => change.Revision)
                .ToList();
            return new UpdatedEntitiesCollection
            {
                UpdatedEntities = changes.Take(MaxEntitiesPerAnswer).Select(change => new UpdatedEntityWrapper
                {
                    EntityId = change.Id,
                    SyncRevision = change.Revision,
                    LastChangedTerminalId = change.Entity?.LastChangedTerminalId ?? Guid.Empty,
                    SerializedEntity = change.Entity == null ? null : serializationService.ToXml(change.Entity)
                }).ToArray(),
                IsIncomplete = changes.Count > MaxEntitiesPerAnswer
            };
        }

        private void CheckTerminal(Guid terminalId)
        {
            if (entitiesManager.ServerEntities.TryGet<ITerminal>(terminalId) == null)
                throw new FaultException<UnknownTerminal>(new UnknownTerminal { TerminalId = terminalId });
        }

        /// <summary>
        /// The terminal's revision must be the main cash's one: the live entity's, the deletion's,
        /// or 0 for an entity the main cash has never had.
        /// </summary>
        private void CheckRevision(Guid entityId, ISynchronizedFrontEntity current, int terminalRevision, string entityType,
            ref IReadOnlyDictionary<Guid, int> deletedRevisions)
        {
            int revision;
            if (current != null)
            {
                revision = current.SyncRevision;
            }
            else
            {
                deletedRevisions = deletedRevisions ?? entitiesManager.FrontEntities.GetDeletedSynchronizedFrontEntities();
                deletedRevisions.TryGetValue(entityId, out revision);
            }
            if (revision != terminalRevision)
                throw new FaultException<EntityRevisionMismatch>(new EntityRevisionMismatch { EntityId = entityId, EntityType = entityType, MainCashEntityRevision = revision, TerminalEntityRevision = terminalRevision });
        }

        private void CheckLock(Guid entityId, string entityType, Guid terminalId)
        {
            var lockedTerminalId = lockService.GetLockedTerminalId(entityId);
            if (lockedTerminalId != terminalId)
                throw new FaultException<MissingEntityLock>(new MissingEntityLock { EntityId = entityId, EntityType = entityType, LockedTerminalId = lockedTerminalId });
        }

        private static void SetRevision(ISynchronizedFrontEntity entity, int revision, Guid terminalId)
        {
            var synchronizedEntity = (SynchronizedFrontEntity)entity;
            synchronizedEntity.SyncRevision = revision;
            synchronizedEntity.LastChangedTerminalId = terminalId;
        }
    }
}
