using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Sync.DataManager
{
    /// <summary>
    /// The synchronization store of the cash server: entity and terminal locks and the queue of
    /// entities being updated, kept across restarts.
    /// </summary>
    public interface ISynchronizationDataManager
    {
        /// <summary>Opens the store; <paramref name="verifyDatabase"/> checks it after an incorrect shutdown.</summary>
        void Init(bool verifyDatabase);

        IReadOnlyCollection<EntityLockInfo> LoadEntityLocks();

        void SaveEntityLocks(ICollection<EntityLockInfo> entityLocks);

        void DeleteEntityLocks(ICollection<Guid> lockedEntityIds);

        IReadOnlyCollection<Guid> LoadTerminalLocks();

        void SaveTerminalLocks(ICollection<Guid> terminalLocks);

        void DeleteTerminalLocks(ICollection<Guid> terminalLocks);

        void EnqueueUpdatingEntities(IEnumerable<Guid> entityIds);

        ICollection<Guid> PeekUpdatingEntities();

        void DequeueUpdatingEntity(Guid entityId);
    }
}
