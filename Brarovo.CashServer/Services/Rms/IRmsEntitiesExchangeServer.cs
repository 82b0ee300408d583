/*
 * Declares a WCF operation that returns RMS entities for an exchange server id and an RMS server
 * id, resuming from the ExchangeContinuationPosition the caller passes.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Rms
{
    /// <summary>
    /// The explicit Name fixes the published contract name even if the interface is renamed.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE, Name = "IRmsEntitiesExchangeServer")]
    internal interface IRmsEntitiesExchangeServer : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="RmsServerIdMismatch"/>
        /// <exception cref="ServerIdMismatch"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(RmsServerIdMismatch))]
        [FaultContract(typeof(ServerIdMismatch))]
        RmsEntitiesCollection GetRmsEntities(Guid entitiesExchangeServerId, Guid rmsServerId,
            ExchangeContinuationPosition continuationPosition);
    }
}
