/*
 * Declares the WCF contract for remote kitchen operations. Most operations change orders or items
 * addressed by base order or item Guids: processing status, cooked and processed flags, amounts,
 * tabs, group parent, time mode, and external data stored under string keys per order and per
 * item. Every mutating operation except RemotelyCreateKitchenOrderFromApi declares no
 * FaultContract, so its failures reach clients only as undeclared faults. GetUpdatedOrders,
 * GetUpdatedSettings and ConnectToSynchronizationSession carry revision or session parameters and
 * declare typed faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Kitchen
{
    /// <summary>
    /// Contract namespace from RemoteServiceNamespace keeps client and service aligned.
    /// </summary>
    [ServiceContract(Namespace = RemoteServiceNamespace.SERVICE)]
    internal interface IRemoteKitchenService : IHostedRemoteService
    {
        /// <summary>
        /// The status parameter is nullable, so a caller can send the order id with no status value
        /// at all.
        /// </summary>
        [OperationContract]
        void RemotelySetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus);

        /// <summary>
        /// Items go in as ItemIdAndRevision pairs with one new status for all of them, and
        /// ItemIdAndRevision pairs come back to the caller.
        /// </summary>
        [OperationContract]
        ItemIdAndRevision[] RemotelySetOrderItemsProcessingStatus(
            ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus);

        [OperationContract]
        void RemotelySetOrderItemsCooked(Guid orderId, Guid[] itemsIds);

        [OperationContract]
        void RemotelyChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds);

        [OperationContract]
        void RemotelyAddOrUpdateExternalData(
            Guid baseOrderId, string key, ExternalDataItem externalDataItem);

        [OperationContract]
        void RemotelyDeleteExternalData(Guid baseOrderId, string key);

        [OperationContract]
        void RemotelyAddOrUpdateOrderItemExternalData(
            Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem);

        [OperationContract]
        void RemotelyDeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key);

        /// <summary>
        /// Batch form of the add-or-update calls. Order-level entries are keyed by string, and
        /// item-level entries are keyed first by item Guid and then by string, so one call can
        /// cover an order and many of its items.
        /// </summary>
        [OperationContract]
        void RemotelyComplexAddOrUpdateKitchenOrderAndItemsExternalData(Guid baseOrderId,
            IDictionary<string, ExternalDataItem> orderExternalData,
            IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData);

        /// <summary>
        /// Batch delete counterpart, which takes a set of order-level keys and a key set for each
        /// item Guid.
        /// </summary>
        [OperationContract]
        void RemotelyComplexDeleteKitchenOrderAndItemsExternalData(
            Guid baseOrderId, HashSet<string> orderExternalDataKeys,
            IDictionary<Guid, HashSet<string>> itemsExternalDataKeys);

        /// <summary>
        /// The parent id is nullable, so the current order can be sent with no parent group.
        /// </summary>
        [OperationContract]
        void RemotelyChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId);

        /// <summary>
        /// Amounts travel as an array of item-id/decimal pairs together with the acting user id.
        /// The result returns ItemIdAndRevision pairs, just as the status call does.
        /// </summary>
        [OperationContract]
        ItemIdAndRevision[] RemotelySetOrderItemsAmount(KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId);

        [OperationContract]
        void RemotelyChangeTab(Guid baseOrderId, string tabName);

        [OperationContract]
        void RemotelySetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId);

        [OperationContract]
        void RemotelyDeleteKitchenOrderItemsFromApi(Guid baseOrderId);

        /// <exception cref="EntityNotFound"/>
        [OperationContract]
        [FaultContract(typeof(EntityNotFound))]
        Guid RemotelyCreateKitchenOrderFromApi(KitchenOrderDto kitchenOrder);

        /// <exception cref="ServiceUnavailable" />
        /// <exception cref="ServiceDisabled" />
        /// <exception cref="SynchronizationSessionMismatch"/>
        /// <exception cref="RmsServerRevisionMismatch" />
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(SynchronizationSessionMismatch))]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServiceDisabled))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        RemoteKitchenOrder[] GetUpdatedOrders(int kitchenClientRevision,
                                              Guid synchronizationSessionId,
                                              int rmsServerRevision);

        /// <exception cref="ServiceUnavailable" />
        /// <exception cref="ServiceDisabled" />
        /// <exception cref="RmsServerRevisionMismatch" />
        /// <exception cref="ServerIdMismatch" />
        [OperationContract(AsyncPattern = false)]
        [FaultContract(typeof(SynchronizationSessionMismatch))]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServiceDisabled))]
        [FaultContract(typeof(RmsServerRevisionMismatch))]
        [FaultContract(typeof(ServerIdMismatch))]
        RemoteKitchenSettings GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision, RequestProperties requestProperties);

        /// <exception cref="RevisionMismatch"/>
        /// <exception cref="ServerIdMismatch"/>
        /// <exception cref="ServiceUnavailable"/>
        /// <exception cref="ServiceDisabled"/>
        [OperationContract]
        [FaultContract(typeof(ServerIdMismatch))]
        [FaultContract(typeof(ServiceUnavailable))]
        [FaultContract(typeof(ServiceDisabled))]
        [FaultContract(typeof(RevisionMismatch))]
        SynchronizationSessionInfo ConnectToSynchronizationSession(
            Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos);
    }
}
