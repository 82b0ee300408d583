/*
 * Connects kitchen services that run on different cash agents. On the outbound side, private
 * helpers find the agent that owns a remote kitchen order through its RemoteMainCashId and resolve
 * that agent's network address. They then invoke the matching IRemoteKitchenService method there
 * through the service caller and block until it completes. On the inbound side, the public
 * Remotely* and synchronization methods forward each request to the current ServiceInstance, but
 * only when that instance is a MainCashKitchenService. ExecuteMainCashFunction makes that check
 * and runs the work under the read side of serviceInstanceAccessLock, which the constructor
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using log4net;
using Microsoft.Extensions.Hosting;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable, IRemoteKitchenService, IHostedRemoteService
	{
		/// <summary>
		/// Stores every injected service in a field for later use by the instance logic, and hands
		/// serviceProvider to RemoteServiceBase.
		/// </summary>
		public KitchenService(
			ICashServer cashServer,
			IEntitiesManager entitiesManager,
			IFrontEventsService frontEventsService,
			IPriceListService priceListService,
			ILockService lockService,
			IConfigService configService,
			ICookingTimeService cookingTimeService,
			IReadyOrderItemsService readyOrderItemsService,
			IOrderService orderService,
			MainCash.IMainCashService mainCashService,
			INetworkingService networkingService,
			ILocalDevicesService localDevicesService,
			IRmsEntitiesExchangeService rmsEntitiesExchangeService,
			ISerializationService serializationService,
			IMainThreadDispatcher mainThreadDispatcher,
			IServiceCaller serviceCaller,
			IHostApplicationLifetime hostApplicationLifetime,
			IServiceProvider serviceProvider) : base(serviceProvider)
		{
			_cashServer = cashServer;
			_entitiesManager = entitiesManager;
			_frontEventsService = frontEventsService;
			_priceListService = priceListService;
			_lockService = lockService;
			_configService = configService;
			_cookingTimeService = cookingTimeService;
			_readyOrderItemsService = readyOrderItemsService;
			_orderService = orderService;
			_mainCashService = mainCashService;
			_networkingService = networkingService;
			_localDevicesService = localDevicesService;
			_rmsEntitiesExchangeService = rmsEntitiesExchangeService;
			_serializationService = serializationService;
			_mainThreadDispatcher = mainThreadDispatcher;
			_serviceCaller = serviceCaller;
			_hostApplicationLifetime = hostApplicationLifetime;
			// ExecuteMainCashFunction takes the read side of this lock for every incoming remote
			// request, so it must exist before the service is reachable.
			serviceInstanceAccessLock = new ReaderWriterLockSlim();
		}

		#region private class MainCashKitchenService
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
		{
			/// <summary>
			/// Reference to a KitchenService, kept next to the services this instance uses
			/// directly.
			/// </summary>
			private readonly KitchenService kitchenService;
			private readonly IEntitiesManager entitiesManager;
			private readonly IFrontEntitiesManager frontEntitiesManager;
			private readonly IServerEntitiesManager serverEntitiesManager;
			private readonly IFrontEventsService frontEventsService;
			private readonly IConfigService configService;
			private readonly MainCash.IMainCashService mainCashService;
			private readonly INetworkingService networkingService;
			private readonly ILocalDevicesService localDevicesService;
			private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
			private readonly ISerializationService serializationService;
			private readonly IMainThreadDispatcher mainThreadDispatcher;
			private readonly IServiceCaller serviceCaller;
			private readonly ILog log;
			private readonly IHostApplicationLifetime hostApplicationLifetime;
			private readonly KitchenData data;
			/// <summary>
			/// A CompositeDisposable groups several disposables so that one Dispose call releases
			/// them all together.
			/// </summary>
			private readonly CompositeDisposable subscriptions;
			private DateTime previousCleanupTime;
			private ICrossGroupSynchronization crossGroupSynchronization;
			private bool disposed;

			private readonly FrontCommonSettings frontCommonSettings;
		}
		#endregion

		/// <summary>
		/// Asks the agent that owns the order to remove the given order-level keys and per-item
		/// keys in one call. This is the same pattern that CallRemoteOrderOwner generalises.
		/// </summary>
		private void RemoteComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder kitchenOrder, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
		{
			// RemoteMainCashId names the agent that owns the order; a null address means that
			// agent cannot be reached, and the method reports this as an argument error.
			var remoteAgent = _entitiesManager.ServerEntities.Get<IAgent>(kitchenOrder.RemoteMainCashId);
			var agentAddress = _networkingService.GetAgentAddress(remoteAgent);
			if (agentAddress == null)
				throw new ArgumentOutOfRangeException("remoteAgent", "Remote agent address not found");

			try
			{
				// If the order carries a nonzero RemoteOrderBaseOrderId, that id is sent, because
				// it is the order's id on the owning agent; otherwise BaseOrderId is used. For
				// example, RemoteOrderBaseOrderId = Guid.Empty and BaseOrderId = X sends X.
				// GetAwaiter().GetResult() blocks and rethrows the original exception unwrapped,
				// so the catch clauses below can match it by type.
				_serviceCaller.CallRemoteService<IRemoteKitchenService>(
					agentAddress,
					service => service.RemotelyComplexDeleteKitchenOrderAndItemsExternalData(kitchenOrder.RemoteOrderBaseOrderId != Guid.Empty
						? kitchenOrder.RemoteOrderBaseOrderId
						: kitchenOrder.BaseOrderId, orderExternalDataKeys, itemsExternalDataKeys)).GetAwaiter().GetResult();
			}
			catch (TimeoutException exception)
			{
				// Timeouts are logged only at debug level and then rethrown, so the caller still
				// decides how to handle the failure; exceptions of other types pass through
				// without logging.
				Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
			catch (BrarovoCommunicationException exception)
			{
				Log.DebugFormat("Cannot delete external data of remote order and its items on agent {0} ({1}) : {2}", remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
		}

		/// <summary>
		/// Each of these one-line wrappers supplies a human-readable operation text for the failure
		/// log and a factory that builds the remote call expression once the base order id is
		/// known.
		/// </summary>
		private void RemoteAddOrUpdateExternalData(IKitchenOrder kitchenOrder, string key, ExternalDataItem externalDataItem) =>
			CallRemoteOrderOwner(kitchenOrder, "add or update external data of remote order",
				baseOrderId => service => service.RemotelyAddOrUpdateExternalData(baseOrderId, key, externalDataItem));

		private void RemoteDeleteExternalData(IKitchenOrder kitchenOrder, string key) =>
			CallRemoteOrderOwner(kitchenOrder, "delete external data of remote order",
				baseOrderId => service => service.RemotelyDeleteExternalData(baseOrderId, key));

		private void RemoteAddOrUpdateOrderItemExternalData(IKitchenOrder kitchenOrder, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem) =>
			CallRemoteOrderOwner(kitchenOrder, "add or update external data of remote order item",
				baseOrderId => service => service.RemotelyAddOrUpdateOrderItemExternalData(baseOrderId, baseOrderItemId, key, externalDataItem));

		private void RemoteDeleteOrderItemExternalData(IKitchenOrder kitchenOrder, Guid baseOrderItemId, string key) =>
			CallRemoteOrderOwner(kitchenOrder, "delete external data of remote order item",
				baseOrderId => service => service.RemotelyDeleteOrderItemExternalData(baseOrderId, baseOrderItemId, key));

		private void RemoteComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder kitchenOrder, IDictionary<string, ExternalDataItem> orderExternalData,
			IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData) =>
			CallRemoteOrderOwner(kitchenOrder, "add or update external data of remote order and its items",
				baseOrderId => service => service.RemotelyComplexAddOrUpdateKitchenOrderAndItemsExternalData(baseOrderId, orderExternalData, itemsExternalData));

		/// <summary>
		/// Makes the external data call on the agent that owns the remote order, as
		/// RemoteComplexDeleteKitchenOrderAndItemsExternalData does: an unknown agent or address
		/// throws, timeout and communication errors are logged and rethrown.
		/// </summary>
		private void CallRemoteOrderOwner(IKitchenOrder kitchenOrder, string operation, Func<Guid, Expression<Action<IRemoteKitchenService>>> call)
		{
			var remoteAgent = _entitiesManager.ServerEntities.Get<IAgent>(kitchenOrder.RemoteMainCashId);
			var agentAddress = _networkingService.GetAgentAddress(remoteAgent);
			if (agentAddress == null)
				throw new ArgumentOutOfRangeException("remoteAgent", "Remote agent address not found");

			try
			{
				// The factory receives the resolved base order id (RemoteOrderBaseOrderId when
				// nonzero, else BaseOrderId) and returns the expression that the service caller
				// sends to the agent.
				_serviceCaller.CallRemoteService(agentAddress, call(kitchenOrder.RemoteOrderBaseOrderId != Guid.Empty
					? kitchenOrder.RemoteOrderBaseOrderId
					: kitchenOrder.BaseOrderId)).GetAwaiter().GetResult();
			}
			catch (TimeoutException exception)
			{
				Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
			catch (BrarovoCommunicationException exception)
			{
				// The operation text fills the log message, so one message shape covers every
				// wrapper.
				Log.DebugFormat("Cannot {0} on agent {1} ({2}) : {3}", operation, remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
		}

		/// <summary>
		/// Unlike the other outbound helpers, this one never throws for connectivity problems: a
		/// missing agent, a missing address, a timeout or a communication error each produce a null
		/// result.
		/// </summary>
		private Task<ItemIdAndRevision[]> SetRemoteOrderItemsAmount(IKitchenOrder kitchenOrder, KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId)
		{
			// TryGet is used here instead of Get, so an unknown agent id leads to the null result
			// instead of an exception.
			var remoteAgent = _entitiesManager.ServerEntities.TryGet<IAgent>(kitchenOrder.RemoteMainCashId);
			if (remoteAgent == null)
				return Task.FromResult<ItemIdAndRevision[]>(null);
			var remoteAgentAddress = _networkingService.GetAgentAddress(remoteAgent);
			if (remoteAgentAddress == null)
				return Task.FromResult<ItemIdAndRevision[]>(null);

			// The blocking remote call runs on a thread-pool thread, so the caller gets a task at
			// once. Exceptions other than the two caught below fault that task.
			return Task.Run(() =>
			{
				try
				{
					// This remote call takes item ids and amounts only, with no order id, so the
					// base order id resolution used by the other helpers does not apply here.
					return _serviceCaller.CallRemoteService<IRemoteKitchenService, ItemIdAndRevision[]>(remoteAgentAddress,
						service => service.RemotelySetOrderItemsAmount(itemsIdWithAmount, userId)).GetAwaiter().GetResult();
				}
				catch (TimeoutException e)
				{
					Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, remoteAgentAddress, e.Message);
					return null;
				}
				catch (BrarovoCommunicationException e)
				{
					Log.DebugFormat("Cannot set amount of remote order items on agent {0} ({1}) : {2}", remoteAgent.Id, remoteAgentAddress, e.Message);
					return null;
				}
			});
		}

		/// <summary>
		/// Renames the tab of a remote order on its owning agent, with the same address lookup, id
		/// choice and log-and-rethrow handling as the external data helpers.
		/// </summary>
		private void RemoteChangeTab(IKitchenOrder kitchenOrder, string tabName)
		{
			var remoteAgent = _entitiesManager.ServerEntities.Get<IAgent>(kitchenOrder.RemoteMainCashId);
			var agentAddress = _networkingService.GetAgentAddress(remoteAgent);
			if (agentAddress == null)
				throw new ArgumentOutOfRangeException("remoteAgent", "Remote agent address not found");

			try
			{
				_serviceCaller.CallRemoteService<IRemoteKitchenService>(
					agentAddress,
					service => service.RemotelyChangeTab(kitchenOrder.RemoteOrderBaseOrderId != Guid.Empty
						? kitchenOrder.RemoteOrderBaseOrderId
						: kitchenOrder.BaseOrderId, tabName)).GetAwaiter().GetResult();
			}
			catch (TimeoutException exception)
			{
				Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
			catch (BrarovoCommunicationException exception)
			{
				Log.DebugFormat("Cannot change tab of remote order items on agent {0} ({1}) : {2}", remoteAgent.Id, agentAddress, exception.Message);
				throw;
			}
		}

		#region IKitchenService

		/// <summary>
		/// Incoming counterpart to the outbound helpers. Each void method wraps its work in a
		/// lambda that returns Unit.Default, so it fits the Func-based ExecuteMainCashFunction.
		/// </summary>
		public void RemotelySetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.SetOrderProcessingStatus(baseOrderId, newStatus);
										return Unit.Default;
									});
		}

		public ItemIdAndRevision[] RemotelySetOrderItemsProcessingStatus(ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus)
		{
			// Reading .Result blocks this request thread until the instance's task completes; a
			// failure there surfaces wrapped in an AggregateException, which
			// ExecuteMainCashFunction logs as unexpected.
			return ExecuteMainCashFunction(
				mainCashInstance => mainCashInstance.SetOrderItemsProcessingStatus(itemsInfo, newStatus, false).Result);
		}

		public void RemotelySetOrderItemsCooked(Guid orderId, Guid[] itemsIds)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.SetOrderItemsCooked(orderId, itemsIds);
										return Unit.Default;
									});
		}

		public void RemotelyChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.ChangeKitchenOrderItemsStatusToProcessed(itemsIds);
										return Unit.Default;
									});
		}

		public void RemotelyAddOrUpdateExternalData(Guid baseOrderId, string key, ExternalDataItem externalDataItem)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.AddOrUpdateExternalData(baseOrderId, key, externalDataItem);
										return Unit.Default;
									});
		}

		public void RemotelyDeleteExternalData(Guid baseOrderId, string key)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.DeleteExternalData(baseOrderId, key);
										return Unit.Default;
									});
		}

		public void RemotelyAddOrUpdateOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.AddOrUpdateOrderItemExternalData(baseOrderId, baseOrderItemId, key, externalDataItem);
										return Unit.Default;
									});
		}

		public void RemotelyDeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.DeleteOrderItemExternalData(baseOrderId, baseOrderItemId, key);
										return Unit.Default;
									});
		}

		public void RemotelyComplexAddOrUpdateKitchenOrderAndItemsExternalData(Guid baseOrderId, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData)
		{
			ExecuteMainCashFunction(mainCashInstance =>
			{
				mainCashInstance.ComplexAddOrUpdateOrderAndItemsExternalData(baseOrderId, orderExternalData, itemsExternalData);
				return Unit.Default;
			});
		}

		public void RemotelyComplexDeleteKitchenOrderAndItemsExternalData(Guid baseOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
		{
			ExecuteMainCashFunction(mainCashInstance =>
			{
				mainCashInstance.ComplexDeleteOrderAndItemsExternalData(baseOrderId, orderExternalDataKeys, itemsExternalDataKeys);
				return Unit.Default;
			});
		}

		/// <summary>
		/// A null parentBaseOrderId is passed on unchanged, and the instance decides what it means.
		/// </summary>
		public void RemotelyChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.ChangeGroupKitchenOrderId(currentBaseOrderId, parentBaseOrderId);
										return Unit.Default;
									});
		}

		public ItemIdAndRevision[] RemotelySetOrderItemsAmount(KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId)
		{
			// Blocks on the instance task in the same way as the processing status update; this is
			// the method that SetRemoteOrderItemsAmount calls on the owning agent.
			return ExecuteMainCashFunction(
				mainCashInstance => mainCashInstance.SetOrderItemsAmount(itemsIdWithAmount, userId).Result);
		}

		public void RemotelyChangeTab(Guid baseOrderId, string tabName)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.ChangeTab(baseOrderId, tabName);
										return Unit.Default;
									});
		}

		/// <summary>
		/// The settings timestamp, settings id and optional user and terminal ids are forwarded as
		/// received to the instance's internal time-mode setter.
		/// </summary>
		public void RemotelySetKitchenTimeMode(
			bool? isManualTimePeak,
			DateTime settingsModified,
			Guid settingsGuid,
			Guid? userId,
			Guid? terminalId)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.SetKitchenTimeModeInternal(isManualTimePeak, settingsModified, settingsGuid, userId, terminalId);
										return Unit.Default;
									});
		}

		public void RemotelyDeleteKitchenOrderItemsFromApi(Guid baseOrderId)
		{
			ExecuteMainCashFunction(mainCashInstance =>
									{
										mainCashInstance.DeleteKitchenOrderItemsFromApi(baseOrderId);
										return Unit.Default;
									});
		}

		/// <summary>
		/// Returns the Guid that the instance produces for the created kitchen order.
		/// </summary>
		public Guid RemotelyCreateKitchenOrderFromApi(KitchenOrderDto kitchenOrder)
		{
			return ExecuteMainCashFunction(mainCashInstance => mainCashInstance.CreateKitchenOrderFromApi(kitchenOrder));
		}

		/// <summary>
		/// A synchronous facade: it starts the request with no callback or state and then waits on
		/// the same IAsyncResult for the orders.
		/// </summary>
		public RemoteKitchenOrder[] GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId,
			int rmsServerRevision)
		{
			var asyncResult = BeginGetUpdatedOrders(kitchenClientRevision, synchronizationSessionId, rmsServerRevision,
				null, null);
			return EndGetUpdatedOrders(asyncResult);
		}

		/// <summary>
		/// Validation runs before any lock is taken. A client revision of 0 is accepted, but an
		/// rmsServerRevision of 0 is rejected, and so is an empty session id.
		/// </summary>
		private IAsyncResult BeginGetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int rmsServerRevision, AsyncCallback callback, object state)
		{
			if (kitchenClientRevision < 0)
				throw new ArgumentOutOfRangeException(nameof(kitchenClientRevision), kitchenClientRevision,
					"Client revision cannot be less than zero.");

			if (synchronizationSessionId == Guid.Empty)
				throw new ArgumentException("Session id is empty", nameof(synchronizationSessionId));

			if (rmsServerRevision <= 0)
				throw new ArgumentOutOfRangeException(nameof(rmsServerRevision), rmsServerRevision, "Rms server revision must be greater than zero.");

			// The instance returns an IAsyncResult instead of the orders, so the work may still be
			// running when this method returns.
			return ExecuteMainCashFunction<IAsyncResult>(mainCashInstance =>
				mainCashInstance.GetUpdatedOrders(kitchenClientRevision, synchronizationSessionId, rmsServerRevision));
		}

		private RemoteKitchenOrder[] EndGetUpdatedOrders(IAsyncResult asyncResult)
		{
			// WaitForCompletion turns the pending IAsyncResult into the typed array that the
			// instance's operation produced.
			return WaitForCompletion<RemoteKitchenOrder[]>(asyncResult);
		}

		public RemoteKitchenSettings GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision,
			RequestProperties requestProperties)
		{
			// Follows the same start-then-wait shape as GetUpdatedOrders, but in one expression
			// and without argument checks.
			return WaitForCompletion<RemoteKitchenSettings>(ExecuteMainCashFunction<IAsyncResult>(mainCashInstance =>
				mainCashInstance.GetUpdatedSettings(kitchenClientRevision, requestProperties)));
		}

		/// <summary>
		/// The null check on entityCheckInfos runs before the empty id check, so a call failing
		/// both reports the null argument.
		/// </summary>
		public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos)
		{
			if (entityCheckInfos == null)
				throw new ArgumentNullException(nameof(entityCheckInfos));

			if (kitchenServerId == Guid.Empty)
				throw new ArgumentException("Server id is empty", nameof(kitchenServerId));

			return ExecuteMainCashFunction(mainCashInstance =>
				mainCashInstance.ConnectToSynchronizationSession(kitchenServerId, entityCheckInfos));
		}

		/// <summary>
		/// Every incoming request passes through here. The disposed flag, ServiceInstance and the
		/// call itself are all checked or run while the read lock is held, so concurrent requests
		/// can proceed together but no writer of serviceInstanceAccessLock can run until they
		/// finish. Each refusal raises a ServiceUnavailable fault: after disposal, before an
		/// instance exists, or when the instance is some other kind.
		/// </summary>
		private T ExecuteMainCashFunction<T>(Func<MainCashKitchenService, T> func)
		{
			using (serviceInstanceAccessLock.GetReadLock())
			{
				if (disposed)
					throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has already been disposed.");

				if (ServiceInstance == null)
					throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service is not ready yet. Try again later...");

				var mainCash = ServiceInstance as MainCashKitchenService;

				// Interpolating ServiceInstance uses its ToString to name the current mode in the
				// fault text.
				if (mainCash == null)
					throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), $"Destination works in {ServiceInstance} mode");

				try
				{
					return func(mainCash);
				}
				catch (FaultException)
				{
					throw;
				}
				catch (Exception exception)
				{
					// Any other exception is logged as an error and rethrown to the remote caller.
					Log.Error("Remote request led to unexpected exception", exception);
					// The same exception is also thrown again inside a delegate scheduled on the
					// main thread dispatcher, so it surfaces there as well as in the reply to the
					// caller.
					_mainThreadDispatcher.ExecuteAsync(() => { throw ExceptionHelper.PrepareForRethrow(exception); });
					throw;
				}
			}
		}
		#endregion
	}
}
