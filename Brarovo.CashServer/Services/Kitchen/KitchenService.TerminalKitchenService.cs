/*
 * Forwards kitchen order operations from a terminal to a remote kitchen service instead of
 * handling them locally. TerminalKitchenService resolves IRemoteKitchenService from the DI
 * container on first use, caches it, and passes each call's arguments through unchanged. Each
 * method catches FrontConnectionException and logs it, then reacts in one of three ways. Status
 * and cooking setters swallow the failure, external-data, API and tab calls rethrow it, and the
 * two Task-returning calls give null while SetKitchenTimeMode gives false. IKitchenServiceInstance
 * is the shared contract that this class and MainCashKitchenService both declare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using IpcServiceFramework.Interfaces;
using log4net;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable, IExternalIpcService, IIpcService, IRemoteKitchenService, IHostedRemoteService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
        {
            /// <summary>
            /// Synchronization calls for the main cash instance. ConnectToSynchronizationSession
            /// returns a SynchronizationSessionInfo holding a SessionId and the DeletedOrders ids,
            /// and GetUpdatedOrders takes a synchronization session id as a parameter.
            /// </summary>
            private interface ICrossGroupSynchronization : IDisposable
            {
                SynchronizationSessionInfo ConnectToSynchronizationSession(Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos);
                /// <summary>
                /// Returns an IAsyncResult, so the caller gets a pending asynchronous operation
                /// rather than the orders themselves, selected by two integer revision counters.
                /// </summary>
                IAsyncResult GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int clientServerRevision);
                void DeleteOutdatedRemoteKitchenOrders(DateTime signalTime);
                /// <summary>
                /// Settings freshness is expressed as a KitchenSettingsRevision, which orders by
                /// Modified and then by Guid.
                /// </summary>
                IAsyncResult GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision, RequestProperties requestProperties);
            }
        }

        /// <summary>
        /// Terminal-side implementation that holds no kitchen state of its own. Only the remote
        /// proxy reference is cached, and every operation is a remote call wrapped in
        /// connection-failure handling.
        /// </summary>
        private sealed class TerminalKitchenService : IKitchenServiceInstance, IDisposable
        {
            /// <summary>
            /// Null until RemoteService is first read, and set back to null by Dispose.
            /// </summary>
            private IRemoteKitchenService remoteService;
            private readonly ILog log;

            public TerminalKitchenService(ILog log)
            {
                this.log = log;
            }

            /// <summary>
            /// A connection failure is only logged, so the caller cannot tell that the status was
            /// not sent.
            /// </summary>
            public void SetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus)
            {
                try
                {
                    RemoteService.RemotelySetOrderProcessingStatus(baseOrderId, newStatus);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot set kitchen order status", e);
                }
            }

            public Task<ItemIdAndRevision[]> SetOrderItemsProcessingStatus(ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus, bool needDelayToPrint = false)
            {
                // Arguments are checked before Task.Run, so ArgumentNullException or
                // ArgumentException is thrown directly to the caller instead of faulting the
                // returned task.
                if (itemsInfo == null)
                    throw new ArgumentNullException("itemsInfo");
                if (itemsInfo.Any(itemInfo => itemInfo == null))
                    throw new ArgumentException("itemsInfo contains null values", "itemsInfo");

                // Runs the remote call on the thread pool. A FrontConnectionException completes
                // the task with a null array instead of faulting it, so awaiting callers must
                // check for null, while any other exception faults the task.
                return Task.Run(() =>
                {
                    try
                    {
                        return RemoteService.RemotelySetOrderItemsProcessingStatus(itemsInfo, newStatus);
                    }
                    catch (FrontConnectionException e)
                    {
                        log.Error(string.Format("Cannot update order items processing status {0}", newStatus), e);
                        return null;
                    }
                });
            }

            /// <summary>
            /// The failure is logged and swallowed, the same as the other status setters.
            /// </summary>
            public void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds)
            {
                try
                {
                    RemoteService.RemotelySetOrderItemsCooked(orderId, itemsIds);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update order items status", e);
                }
            }

            public void ChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds)
            {
                try
                {
                    RemoteService.RemotelyChangeKitchenOrderItemsStatusToProcessed(itemsIds);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update kitchen order item status", e);
                }
            }

            /// <summary>
            /// Unlike the status setters, this logs and then rethrows, so the caller sees the
            /// connection failure.
            /// </summary>
            public void AddOrUpdateExternalData(Guid baseOrderId, string key, ExternalDataItem externalDataItem)
            {
                try
                {
                    RemoteService.RemotelyAddOrUpdateExternalData(baseOrderId, key, externalDataItem);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update kitchen order external data", e);
                    throw;
                }
            }

            public void DeleteKitchenOrderItemsFromApi(Guid baseOrderId)
            {
                try
                {
                    RemoteService.RemotelyDeleteKitchenOrderItemsFromApi(baseOrderId);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot delete kitchen order`s items", e);
                    throw;
                }
            }

            /// <summary>
            /// The created order's Guid comes from the remote side. A FaultException from the
            /// service is also logged and rethrown, besides a connection failure.
            /// </summary>
            public Guid CreateKitchenOrderFromApi(KitchenOrderDto kitchenOrder)
            {
                try
                {
                    return RemoteService.RemotelyCreateKitchenOrderFromApi(kitchenOrder);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot create kitchen order", e);
                    throw;
                }
                catch (FaultException e)
                {
                    log.Error("Cannot create kitchen order", e);
                    throw;
                }
            }

            public void DeleteExternalData(Guid baseOrderId, string key)
            {
                try
                {
                    RemoteService.RemotelyDeleteExternalData(baseOrderId, key);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot delete kitchen order external data", e);
                    throw;
                }
            }

            public void AddOrUpdateOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
            {
                try
                {
                    RemoteService.RemotelyAddOrUpdateOrderItemExternalData(baseOrderId, baseOrderItemId, key, externalDataItem);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update kitchen order item external data", e);
                    throw;
                }
            }

            public void DeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key)
            {
                try
                {
                    RemoteService.RemotelyDeleteOrderItemExternalData(baseOrderId, baseOrderItemId, key);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot delete kitchen order item external data", e);
                    throw;
                }
            }

            public void ComplexAddOrUpdateOrderAndItemsExternalData(Guid baseOrderId, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData)
            {
                try
                {
                    RemoteService.RemotelyComplexAddOrUpdateKitchenOrderAndItemsExternalData(baseOrderId, orderExternalData, itemsExternalData);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update external data of the kitchen order and its items", e);
                    throw;
                }
            }

            public void ComplexDeleteOrderAndItemsExternalData(Guid baseOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
            {
                try
                {
                    RemoteService.RemotelyComplexDeleteKitchenOrderAndItemsExternalData(baseOrderId, orderExternalDataKeys, itemsExternalDataKeys);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot delete external data of the kitchen order and its items", e);
                    throw;
                }
            }

            /// <summary>
            /// A connection failure is logged and swallowed, so the regrouping is silently not
            /// applied.
            /// </summary>
            public void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId)
            {
                try
                {
                    RemoteService.RemotelyChangeGroupKitchenOrderId(currentBaseOrderId, parentBaseOrderId);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot get kitchen order", e);
                }
            }

            /// <summary>
            /// Rethrows after logging, so a failed tab change reaches the caller.
            /// </summary>
            public void ChangeTab(Guid baseOrderId, string tabName)
            {
                try
                {
                    RemoteService.RemotelyChangeTab(baseOrderId, tabName);
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot add tab to kitchen order", e);
                    throw;
                }
            }

            /// <summary>
            /// The array is not validated here and goes to the remote call as given. A connection
            /// failure makes the task result null rather than a fault.
            /// </summary>
            public Task<ItemIdAndRevision[]> SetOrderItemsAmount(KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId)
            {
                return Task.Run(() =>
                {
                    try
                    {
                        return RemoteService.RemotelySetOrderItemsAmount(itemsIdWithAmount, userId);
                    }
                    catch (FrontConnectionException e)
                    {
                        log.Error("Cannot set amount of order items", e);
                        return null;
                    }
                });
            }

            /// <summary>
            /// Reports success as a bool. It returns true only when the remote call returned
            /// without an exception, and false after a logged connection failure.
            /// </summary>
            public bool SetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId)
            {
                try
                {
                    RemoteService.RemotelySetKitchenTimeMode(isManualTimePeak, settingsModified, settingsGuid, userId, terminalId);
                    return true;
                }
                catch (FrontConnectionException e)
                {
                    log.Error("Cannot update terminal settings: Kitchen mode", e);
                    return false;
                }
            }

            /// <summary>
            /// Resolved lazily and cached. For example, the first call resolves the proxy and
            /// stores it, later calls reuse it, and after Dispose the next call resolves a fresh
            /// one.
            /// </summary>
            private IRemoteKitchenService RemoteService
            {
                get { return remoteService ?? (remoteService = DiHelper.Container.Resolve<IRemoteKitchenService>()); }
            }

            /// <summary>
            /// Only drops the cached reference. The resolved proxy itself is not disposed here.
            /// </summary>
            public void Dispose()
            {
                remoteService = null;
            }
        }

        /// <summary>
        /// Contract shared by both kitchen service variants, so KitchenService can forward each
        /// call to whichever instance it holds.
        /// </summary>
        private interface IKitchenServiceInstance : IDisposable
        {
            Task<ItemIdAndRevision[]> SetOrderItemsProcessingStatus(ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus, bool needDelayToPrint = false);
            void SetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus);
            void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds);
            void ChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds);
            Task<ItemIdAndRevision[]> SetOrderItemsAmount(KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId);
            void ChangeTab(Guid baseOrderItemId, string tabName);
            bool SetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId);
            void AddOrUpdateExternalData(Guid baseOrderId, string key, ExternalDataItem externalDataItem);
            void DeleteKitchenOrderItemsFromApi(Guid baseOrderId);
            Guid CreateKitchenOrderFromApi(KitchenOrderDto kitchenOrder);
            void DeleteExternalData(Guid baseOrderId, string key);
            void AddOrUpdateOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem);
            void DeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key);
            void ComplexAddOrUpdateOrderAndItemsExternalData(Guid baseOrderId, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData);
            void ComplexDeleteOrderAndItemsExternalData(Guid baseOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys);
            void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId);
        }
    }
}
