/*
 * Declares the WCF contract for license transfer between servers, which rates license usage for
 * given module ids and transfers connections. It also declares a client proxy contract that adds
 * Begin/End asynchronous forms of both operations.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.Licensing.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;

namespace Brarovo.CashServer.Services.Licensing
{
    /// <summary>
    /// Unlike the listening contract, this one has no IHostedRemoteService base. ServerIdMismatch
    /// is its only declared fault.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface ILicenseTransferService
    {
        /// <exception cref="ServerIdMismatch"/>
        [FaultContract(typeof(ServerIdMismatch))]
        [OperationContract]
        AvailableModuleInfo[] GetLicenseUsageRating(Guid serverId, int[] moduleIds);

        /// <exception cref="ServerIdMismatch"/>
        [FaultContract(typeof(ServerIdMismatch))]
        [OperationContract]
        void TransferConnections(Guid serverId, Guid clientId, ConnectionTransferInfo[] transferInfos);
    }

    /// <summary>
    /// The Name is set to the base contract's name so that messages sent through the proxy carry
    /// ILicenseTransferService and reach its operations. Without it, WCF would publish
    /// ILicenseTransferServiceProxy.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE, Name = "ILicenseTransferService")]
    internal interface ILicenseTransferServiceProxy : ILicenseTransferService
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLicenseUsageRating(Guid serverId, int[] moduleIds,
            AsyncCallback callback, object state);

        /// <summary>
        /// Paired with BeginGetLicenseUsageRating by name. Call it with that IAsyncResult to get
        /// the ratings or the fault.
        /// </summary>
        AvailableModuleInfo[] EndGetLicenseUsageRating(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginTransferConnections(Guid serverId, Guid clientId, ConnectionTransferInfo[] transferInfos,
            AsyncCallback callback, object state);

        void EndTransferConnections(IAsyncResult asyncResult);
    }
}
