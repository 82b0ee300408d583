using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Sync.LockService
{
    /// <summary>
    /// The lock service as the main register serves it to terminals: they take and release entity
    /// locks there (the local interface is ILockService).
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteLockService : IHostedRemoteService
    {
        /// <summary>
        /// Takes the lock on the main register for the terminal in <paramref name="lockInfo"/>.
        /// </summary>
        [OperationContract]
        LockResult RemotelyGetLock(LockInfo lockInfo, ExistingEntityInfo[] existingLockingObjects, Guid[] newLockingObjectsId);

        /// <summary>
        /// Releases the locks the terminal holds on the given objects.
        /// </summary>
        [OperationContract]
        void RemotelyReleaseLock(Guid lockedTerminalId, params Guid[] lockedObjectsId);
    }
}
