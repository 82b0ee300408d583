/*
 * Declares the WCF contract for synchronizing entities between a terminal and the main cash
 * server. ConnectToSynchronizationSession sends check info for the entities, the terminal's
 * database id, the expected main cash database id and the terminal id, and returns a session Guid.
 * SynchronizeEntities sends wrapped updated entities with a sync revision and
 * FrontUpdateRequestProperties, and returns the updated collection. It can reject a call with
 * SynchronizationSessionMismatch, and both operations can refuse with revision, lock or database
 * mismatch faults.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.FrontUpdate
{
    /// <summary>
    /// Both operations are plain synchronous calls. Every exception listed in their doc tags is
    /// also declared as a FaultContract, so the client receives each one as a typed FaultException
    /// rather than a generic fault.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteFrontUpdateService : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="UnknownTerminal"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        /// <exception cref="CommonEntitiesTerminalLocalRevisionMismatch"/>
        /// <exception cref="CommonEntitiesMainCashLocalRevisionMismatch"/>
        /// <exception cref="EntityRevisionMismatch"/>
        /// <exception cref="MissingEntityLock"/>
        /// <exception cref="SynchronizationSessionMismatch"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(UnknownTerminal))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(CommonEntitiesTerminalLocalRevisionMismatch))]
        [FaultContract(typeof(CommonEntitiesMainCashLocalRevisionMismatch))]
        [FaultContract(typeof(EntityRevisionMismatch))]
        [FaultContract(typeof(MissingEntityLock))]
        [FaultContract(typeof(SynchronizationSessionMismatch))]
        UpdatedEntitiesCollection SynchronizeEntities(UpdatedEntityWrapper[] entities, int syncRevision,
            FrontUpdateRequestProperties requestProperties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="UnknownTerminal"/>
        /// <exception cref="InvalidEntityInfo"/>
        /// <exception cref="MissingEntityLock"/>
        /// <exception cref="EntityRevisionMismatch"/>
        /// <exception cref="DatabaseIdMismatch"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(UnknownTerminal))]
        [FaultContract(typeof(InvalidEntityInfo))]
        [FaultContract(typeof(MissingEntityLock))]
        [FaultContract(typeof(EntityRevisionMismatch))]
        [FaultContract(typeof(DatabaseIdMismatch))]
        Guid ConnectToSynchronizationSession(EntityCheckInfo[] entityCheckInfos, Guid terminalDbId,
            Guid expectedMainCashDbId, Guid terminalId);
    }
}
