/*
 * Declares a synchronous WCF operation that returns delivery terminal information for a client
 * revision Guid and RequestProperties.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Delivery
{
    /// <summary>
    /// Callers must handle ServiceUnavailable and ServerIdMismatch as typed faults.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteDeliveryTerminalsService : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch" />
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        DeliveryTerminalInfo GetDeliveryTerminalInfo(
            Guid clientRevision, RequestProperties requestProperties);
    }
}
