/*
 * Declares the WCF contract for remote preliminary orders. It covers changing an order's number,
 * origin name and product lines, deleting orders by id, and connecting to a synchronization
 * session with a server id and entity check info. It also fetches updated orders by session id,
 * sync revision and RMS server revision, and offers WaitForPreliminaryOrdersScreenEnabled.
 * GetUpdatedOrders can reject a session id with SynchronizationSessionMismatch, or a stale RMS
 * revision with RmsServerRevisionMismatch.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.PreliminaryOrders
{
    /// <summary>
    /// Only two operations set AsyncPattern = false explicitly, which is WCF's default, so every
    /// operation here is a synchronous call. RemotelyChangeOrder is the only one that declares
    /// product, product size and order lookup faults.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemotePreliminaryOrdersService : IHostedRemoteService
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ProductNotFound"/>
        /// <exception cref="ProductSizeNotFound"/>
        /// <exception cref="OrderNotFound"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ProductNotFound))]
        [FaultContract(typeof(ProductSizeNotFound))]
        [FaultContract(typeof(OrderNotFound))]
        void RemotelyChangeOrder(
            Guid orderId, string newNumber, string newOriginName, PreliminaryOrderProductItemDto[] newProducts);

        /// <exception cref="ServiceUnavailable"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        void RemotelyDeleteOrders(Guid[] orderIds);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        [OperationContract]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(ServiceUnavailable))]
        SynchronizationSessionInfo ConnectToSynchronizationSession(
            Guid serverId, EntityCheckInfo[] entityCheckInfos);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="SynchronizationSessionMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch"/>
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(SynchronizationSessionMismatch))]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        PreliminaryOrderDto[] GetUpdatedOrders(
            Guid syncSessionId, int clientSyncRevision, int clientRmsServerRevision);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        void WaitForPreliminaryOrdersScreenEnabled(RequestProperties requestProperties);
    }
}
