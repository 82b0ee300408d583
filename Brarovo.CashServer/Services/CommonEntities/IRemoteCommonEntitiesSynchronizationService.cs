/*
 * Declares the WCF contract for remote synchronization of common entities. It has a metadata
 * request, offered both as a blocking call and as a Begin/End asynchronous pair, and an entities
 * request. Each operation takes RequestProperties alongside its request. Failures reach the caller
 * as the typed faults declared on each operation, and only GetEntities adds
 * RmsServerRevisionMismatch. The contract also inherits IHostedRemoteService and IInitable.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.CommonEntities.ServiceContracts;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;
using DatabaseIdMismatch = Brarovo.CashServer.Services.CommonEntities.ServiceContracts.DatabaseIdMismatch;

namespace Brarovo.CashServer.Services.CommonEntities
{
    /// <summary>
    /// The namespace comes from RemoteServiceNamespace, and it must be the same on client and
    /// service for WCF to dispatch messages to these operations.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteCommonEntitiesSynchronizationService : IHostedRemoteService, IInitable
    {
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="DatabaseIdMismatch" />
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(DatabaseIdMismatch))]
        MetadataResponse GetMetadata(MetadataRequest request, RequestProperties properties);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="DatabaseIdMismatch" />
        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(DatabaseIdMismatch))]
        IAsyncResult BeginGetMetadata(MetadataRequest request, RequestProperties properties,
            AsyncCallback callback, object state);

        /// <summary>
        /// Has no OperationContract of its own, because WCF pairs it with BeginGetMetadata by name.
        /// Call it with the IAsyncResult that Begin returned to get the response, or the fault
        /// raised by the call.
        /// </summary>
        MetadataResponse EndGetMetadata(IAsyncResult asyncResult);

        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="DatabaseIdMismatch" />
        /// <exception cref="RmsServerRevisionMismatch"/>
        [OperationContract]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(DatabaseIdMismatch))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        EntitiesResponse GetEntities(EntitiesRequest request, RequestProperties properties);
    }
}
