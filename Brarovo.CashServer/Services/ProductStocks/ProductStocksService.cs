/*
 * Keeps a per-group product stock (cooked batches, writeoffs and products released to orders) and
 * picks a role for this server from the group configuration. A stream of group changes is reduced
 * to a GroupsConfiguration value. Each distinct value disposes the current role and creates one of
 * two roles. A MasterGroupService owns the persisted stock matrix and edits it under a lock. A
 * SlaveGroupService forwards edits to the master by remote calls and mirrors its state. Local
 * calls and remote requests reach the role through a reader-writer lock, so a call never sees a
 * half-replaced role. On the master every saved change bumps a revision that slaves poll for, and
 * slaves deliver consumed products in a persisted two-stage queue whose request id lets the master
 * drop repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.ProductStocks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.ProductStocks.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using log4net;
using Pair = Brarovo.Framework.Common.Pair<Brarovo.CashServer.Services.Data.ProductStocks.ProductStock, Brarovo.CashServer.Services.Data.ProductStocks.ProductStock>;
using ReleasedProduct = Brarovo.CashServer.Services.ProductStocks.ServiceContracts.ReleasedProduct;
using ReturnedProduct = Brarovo.CashServer.Services.ProductStocks.ServiceContracts.ReturnedProduct;
using ReleasedProductEntity = Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks.ReleasedProduct;
using ReturnedProductEntity = Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks.ReturnedProduct;

namespace Brarovo.CashServer.Services.ProductStocks
{
	/// <summary>
	/// Holds at most one role object at a time in `instance`. Every entry point reads it under
	/// serviceInstanceAccessLock, and UpdateServiceInstance replaces it under the write lock. Local
	/// callers come in through IProductStocksService. Remote terminals come in through the explicit
	/// IRemoteProductStocksService members, which are accepted only while the role is master.
	/// </summary>
	internal sealed class ProductStocksService : RemoteServiceBase, IProductStocksService, Core.IInitable, IRemoteProductStocksService
	{
		/// <summary>
		/// A shared, already finished task returned by master-role operations and by
		/// ExecuteInstanceFunction when no role exists, so callers can always await the result.
		/// </summary>
		private static readonly Task CompletedTask = TaskUtils.ToCompletedTask<object>(null, null);

		private readonly ICashServer cashServer;
		private readonly IConfigService configService;
		private readonly IEntitiesManager entitiesManager;
		private readonly IFrontEventsService frontEventsService;
		private readonly IServiceCaller serviceCaller;
		private readonly INetworkingService networkingService;
		private readonly ILocalDevicesService localDevicesService;
		private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
		private readonly ISerializationService serializationService;
		private readonly IMainThreadDispatcher mainThreadDispatcher;
		private readonly IMainCashService mainCashService;
		private readonly IHostApplicationLifetime hostApplicationLifetime;
		/// <summary>
		/// Recursion is supported because Init holds the write lock while Subscribe runs
		/// UpdateServiceInstance synchronously, and that method takes the same write lock again on
		/// the same thread.
		/// </summary>
		private readonly ReaderWriterLockSlim serviceInstanceAccessLock;
		/// <summary>
		/// Set once under the write lock. Afterwards every entry point either returns, throws
		/// ObjectDisposedException or throws a ServiceUnavailable fault.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// Null until Init runs, so it also marks that Init has already been called.
		/// </summary>
		private IDisposable subscriptions;
		/// <summary>
		/// The current role; null when the configuration is empty, before Init and after Dispose.
		/// </summary>
		private IProductStocksServiceRole instance;

		public ProductStocksService(ICashServer cashServer,
			IConfigService configService,
			IEntitiesManager entitiesManager,
			IFrontEventsService frontEventsService,
			IServiceCaller serviceCaller,
			INetworkingService networkingService,
			ILocalDevicesService localDevicesService,
			IRmsEntitiesExchangeService rmsEntitiesExchangeService,
			ISerializationService serializationService,
			IMainThreadDispatcher mainThreadDispatcher,
			IMainCashService mainCashService,
			IHostApplicationLifetime hostApplicationLifetime,
			IServiceProvider serviceProvider) : base(serviceProvider)
		{
			this.cashServer = cashServer;
			this.configService = configService;
			this.entitiesManager = entitiesManager;
			this.frontEventsService = frontEventsService;
			this.serviceCaller = serviceCaller;
			this.networkingService = networkingService;
			this.localDevicesService = localDevicesService;
			this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
			this.serializationService = serializationService;
			this.mainThreadDispatcher = mainThreadDispatcher;
			this.mainCashService = mainCashService;
			this.hostApplicationLifetime = hostApplicationLifetime;
			serviceInstanceAccessLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		}

		/// <summary>
		/// Starts watching the group configuration. It throws when called after Dispose or a second
		/// time.
		/// </summary>
		public void Init()
		{
			using (serviceInstanceAccessLock.GetWriteLock())
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().Name);
				if (subscriptions != null)
					throw new InvalidOperationException("Service has already been initialized.");

				// A change to the current group, or to any batch-server IGroup entity, triggers a
				// recalculation. StartWith emits one value immediately, so the first role is
				// created inside this call. DistinctUntilChanged relies on
				// GroupsConfiguration.Equals, so a role is rebuilt only when the master group,
				// master agent, settings or master flag differ.
				subscriptions = Observable.Merge(configService.Group.ChangesObservable, BatchServerEntityChanged.GetObservable<IGroup>())
					.StartWith(Unit.Default)
					.Select(_ => CalculateConfiguration())
					.DistinctUntilChanged()
					.Subscribe(UpdateServiceInstance);
			}
		}

		/// <summary>
		/// The early check avoids the lock on repeated calls. Inside the lock the role is disposed
		/// before the subscription, and disposed is set last.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
				return;

			using (serviceInstanceAccessLock.GetWriteLock())
			{
				if (instance != null)
				{
					instance.Dispose();
					instance = null;
				}
				if (subscriptions != null)
				{
					subscriptions.Dispose();
				}
				disposed = true;
			}

			Log.Debug("Disposed");
		}

		/// <summary>
		/// Resolves which group holds the stock matrix and whether this server's agent is that
		/// group's main cash agent. It returns an empty configuration when the master group has no
		/// product stock settings or no main cash agent is found.
		/// </summary>
		private GroupsConfiguration CalculateConfiguration()
		{
			var currentGroup = configService.Group.Current;
			// A group without ProductStocksMasterGroup is its own master. For example, a
			// standalone group A gives masterGroup = A, while a group B pointing to A works on A's
			// stocks.
			var masterGroup = currentGroup.ProductStocksMasterGroup ?? currentGroup;
			var settings = masterGroup.ProductStocksSettings;
			var masterAgent = mainCashService.TryGetMainCashAgent(masterGroup);
			var currentAgentId = configService.CashServerConfig.AgentId;
			// Example: if the master group's main cash agent has the same Id as
			// CashServerConfig.AgentId, the flag is true and a MasterGroupService is built;
			// otherwise a SlaveGroupService is built.
			if (settings != null && masterAgent != null)
				return new GroupsConfiguration(masterGroup, masterAgent, masterAgent.Id == currentAgentId, settings);
			// The default struct has a null masterGroup, which IsEmpty reports as true.
			return default(GroupsConfiguration);
		}

		/// <summary>
		/// Observer of the configuration stream. It runs on whatever thread the stream emits on, so
		/// all of its work happens under the write lock.
		/// </summary>
		private void UpdateServiceInstance(GroupsConfiguration configuration)
		{
			// Must replace service instance and all references to it atomically
			// because initialization may require references to be replaced already.
			using (serviceInstanceAccessLock.GetWriteLock())
			{
				// An emission that waited for the lock while Dispose ran sees disposed here and
				// creates nothing.
				if (disposed)
					return;

				// Release service instance when new one is about to be intialized
				// to avoid holding several instances at the same moment.
				if (instance != null)
				{
					instance.Dispose();
					instance = null;
				}

				// An empty configuration leaves instance null. Local calls then become no-ops, and
				// remote requests get a ServiceUnavailable fault.
				if (configuration.IsEmpty)
				{
					Log.Debug("Groups configuration is empty, service is switched off.");
					return;
				}

				// The role constructors set themselves up immediately (loading or creating
				// containers, starting synchronization), and that setup runs while the write lock
				// is held.
				instance = configuration.IsCurrentAgentMaster
					? new MasterGroupService(entitiesManager.ServerEntities, entitiesManager.FrontEntities, frontEventsService,
                        cashServer, localDevicesService, serializationService, configService, configuration.MasterAgent, configuration.MasterGroup, configuration.Settings, hostApplicationLifetime)
                    : new SlaveGroupService(entitiesManager, entitiesManager.ServerEntities, entitiesManager.FrontEntities, serviceCaller, networkingService, localDevicesService,
						rmsEntitiesExchangeService, serializationService, mainThreadDispatcher, configuration.MasterAgent, configuration.MasterGroup, hostApplicationLifetime);
				Log.DebugFormat("Initialized service as {0}", instance.GetType().Name);
			}
		}

		/// <summary>
		/// Null arguments are rejected even when no role is active, so misuse surfaces whatever the
		/// configuration.
		/// </summary>
		public void ReleaseProducts(IEnumerable<IProductOrderItemBuilder> orderItems)
		{
			if (orderItems == null)
				throw new ArgumentNullException("orderItems");
			ExecuteInstanceFunction(x => x.ReleaseProducts(orderItems));
		}

		public void ReturnProducts(IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime)
		{
			if (orderEntriesWithPrintTime == null)
				throw new ArgumentNullException("orderEntriesWithPrintTime");
			ExecuteInstanceFunction(x => x.ReturnProducts(orderEntriesWithPrintTime));
		}

		public void DeleteProducts(IEnumerable<IDishOrderEntry> deletedEntries)
		{
			if (deletedEntries == null)
				throw new ArgumentNullException("deletedEntries");
			ExecuteInstanceFunction(x => x.DeleteProducts(deletedEntries));
		}

		/// <summary>
		/// On the master, or when no role is active, the returned task is the shared completed one;
		/// on a slave it tracks the remote call. Only the user's Id is passed down to the role.
		/// </summary>
		public Task AddProductBatch(IProduct product, decimal amount, IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (product == null)
				throw new ArgumentNullException("product");
			return ExecuteInstanceFunction(x => x.AddProductBatch(product, amount, user.Id));
		}

		public Task EditLastProductBatch(IProduct product, DateTime editTime, decimal newAmount, IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (product == null)
				throw new ArgumentNullException("product");
			return ExecuteInstanceFunction(x => x.EditLastProductBatch(product, editTime, newAmount, user.Id));
		}

		public Task WriteoffProduct(IProduct product, decimal amount, IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (product == null)
				throw new ArgumentNullException("product");
			return ExecuteInstanceFunction(x => x.WriteoffProduct(product, amount, user.Id));
		}

		public Task EditLastWriteoff(IProduct product, DateTime editTime, decimal newAmount, IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (product == null)
				throw new ArgumentNullException("product");
			return ExecuteInstanceFunction(x => x.EditLastWriteoff(product, editTime, newAmount, user.Id));
		}

		public Task WriteoffAll(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			return ExecuteInstanceFunction(x => x.WriteoffAll(user.Id));
		}

		/// <summary>
		/// Runs a void role operation under the read lock, so the role cannot be disposed or
		/// replaced while it runs. When no role exists, the call is dropped without error.
		/// </summary>
		private void ExecuteInstanceFunction(Action<IProductStocksServiceRole> action)
		{
			using (serviceInstanceAccessLock.GetReadLock())
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().Name);

				// Instance may be unavailable being replaced or not initialized before method is called.
				if (instance == null)
					return;
				action(instance);
			}
		}

		/// <summary>
		/// The read lock covers only the synchronous part of the action. A slave's remote call may
		/// still be running after the lock is released.
		/// </summary>
		private Task ExecuteInstanceFunction(Func<IProductStocksServiceRole, Task> action)
		{
			using (serviceInstanceAccessLock.GetReadLock())
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().Name);

				// Instance may be unavailable being replaced or not initialized before method is called.
				if (instance == null)
					return CompletedTask;
				return action(instance);
			}
		}

		/// <summary>
		/// Remote poll entry point. The master's synchronization server returns an IAsyncResult for
		/// the client's revision, whose answer may be deferred, and WaitForCompletion turns it into
		/// the response for the caller.
		/// </summary>
		ProductStocksResponse IRemoteProductStocksService.GetProductStocks(int revision, RequestProperties properties)
		{
			var asyncResult = ExecuteMasterFunction(masterGroup => masterGroup.GetProductStocks(revision, properties), properties);
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");
			return WaitForCompletion<ProductStocksResponse>(asyncResult);
		}

		/// <summary>
		/// Remote edits pass the caller's ClientId as the terminal that performed the edit, and
		/// answer with the full stock state after the edit.
		/// </summary>
		ProductStocksResponse IRemoteProductStocksService.AddProductBatch(Guid productId, decimal amount, Guid userId, RequestProperties properties)
		{
			return ExecuteMasterFunction(x => x.AddProductBatch(productId, amount, userId, properties.ClientId), properties);
		}

		ProductStocksResponse IRemoteProductStocksService.EditLastProductBatch(Guid productId, DateTime editTime, decimal newAmount, Guid userId, RequestProperties properties)
		{
			return ExecuteMasterFunction(x => x.EditLastProductBatch(productId, editTime, newAmount, userId, properties.ClientId), properties);
		}

		ProductStocksResponse IRemoteProductStocksService.WriteoffProduct(Guid productId, decimal amount, Guid userId, RequestProperties properties)
		{
			return ExecuteMasterFunction(x => x.WriteoffProduct(productId, amount, userId, properties.ClientId), properties);
		}

		ProductStocksResponse IRemoteProductStocksService.EditLastWriteoff(Guid productId, DateTime editTime, decimal newAmount, Guid userId, RequestProperties properties)
		{
			return ExecuteMasterFunction(x => x.EditLastWriteoff(productId, editTime, newAmount, userId, properties.ClientId), properties);
		}

		ProductStocksResponse IRemoteProductStocksService.WriteoffAll(Guid userId, RequestProperties properties)
		{
			return ExecuteMasterFunction(x => x.WriteoffAll(userId, properties.ClientId), properties);
		}

		/// <summary>
		/// Remote delivery of a slave's consumed products queue. It passes false, so a queue is
		/// accepted even when the sender's RmsServerRevision is older than this server's.
		/// </summary>
		void IRemoteProductStocksService.ApplyConsumedProducts(ReleasedProduct[] releasedProducts,
			ReturnedProduct[] returnedProducts,
			Guid[] deletedProducts,
			Guid requestId,
			RequestProperties properties)
		{
			// The generic helper needs a result, so the void call is wrapped to return null.
			ExecuteMasterFunction<object>(service =>
			{
				service.ApplyConsumedProducts(releasedProducts, returnedProducts, deletedProducts, properties.ClientId, requestId);
				return null;
			}, properties, false);
		}

		/// <summary>
		/// Shared gate for remote requests. It checks that the role is an active master addressed
		/// by the caller, optionally compares revisions, then runs the action under the read lock.
		/// Domain exceptions become typed faults, which SynchronizationClient.Execute maps back on
		/// the slave.
		/// </summary>
		private TResult ExecuteMasterFunction<TResult>(Func<MasterGroupService, TResult> action, RequestProperties requestProperties, bool actionRequiresRmsServerRevisionMatching = true)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			if (requestProperties == null)
				throw new ArgumentNullException("requestProperties");

			using (serviceInstanceAccessLock.GetReadLock())
			{
				if (disposed)
					throw FaultException(new ServiceUnavailable(), "Service has already been disposed.");
				if (instance == null)
					throw FaultException(new ServiceUnavailable(), "Service is not ready yet. Try again later...");
				var masterGroup = instance as MasterGroupService;
				if (masterGroup == null)
					throw FaultException(new ServiceUnavailable(), "Destination works in slave mode.");

				// A caller that resolved the master's address to another server gets
				// ServerIdMismatch with both ids. The slave's QueueEditor then invalidates that
				// address.
				if (masterGroup.Agent.Id != requestProperties.ServerId)
					throw FaultException(new ServerIdMismatch
					{
						ActualServerId = masterGroup.Agent.Id,
						ClientExpectedServerId = requestProperties.ServerId
					});

				var currentServerRevision = entitiesManager.ServerEntities.EntitiesUpdateRevision;
				// RmsServerRevision is nullable; a null value makes the lifted comparison false,
				// so the check passes. Example: client 41 against server 42 gives a mismatch
				// fault, while client 42 or 43 proceeds.
				if (actionRequiresRmsServerRevisionMatching && requestProperties.RmsServerRevision < currentServerRevision)
					throw FaultException(new RmsServerRevisionMismatch { ClientRevision = requestProperties.RmsServerRevision.Value, ServerRevision = currentServerRevision });

				try
				{
					return action(masterGroup);
				}
				catch (ProductNotMaintainedException exception)
				{
					throw FaultException(new ProductNotMaintainedFault(), exception.Message);
				}
				catch (ExpiredBatchEditException exception)
				{
					throw FaultException(new ExpiredBatchEditFault(), exception.Message);
				}
				catch (ExpiredWriteoffEditException exception)
				{
					throw FaultException(new ExpiredWriteoffEditFault(), exception.Message);
				}
				catch (NotEnoughProductAmountException exception)
				{
					throw FaultException(new NotEnoughProductAmountFault { AvailableAmount = exception.AvailableAmount }, exception.Message);
				}
				catch (InvalidCookingPlaceTypeSettingsException exception)
				{
					throw FaultException(new InvalidCookingPlaceTypeSettingsFault { ProductId = exception.Product.Id });
				}
				catch (InvalidCookingPlaceMapSettingsException exception)
				{
					throw FaultException(new InvalidCookingPlaceMapSettingsFault { ProductId = exception.Product.Id, GroupId = exception.Group.Id, CookingPlaceTypeId = exception.CookingPlaceType.Id });
				}
				catch (InvalidCookingPlaceStoreSettingsException exception)
				{
					throw FaultException(new InvalidCookingPlaceStoreSettingsFault { ProductId = exception.Product.Id, CookingPlaceId = exception.CookingPlace.Id });
				}
				catch (Exception exception)
				{
					// Any other exception is logged and posted to the main thread dispatcher to be
					// thrown there. It is also rethrown to the remote caller.
					Log.Error("Remote request led to unexpected exception", exception);
					mainThreadDispatcher.ExecuteAsync(() => { throw ExceptionHelper.PrepareForRethrow(exception); });
					throw;
				}
			}
		}

		/// <summary>
		/// Describes the chosen role. Two values are equal when their groups, agents and settings
		/// are equal and the master flag matches; this is what DistinctUntilChanged in Init
		/// compares.
		/// </summary>
		private struct GroupsConfiguration : IEquatable<GroupsConfiguration>
		{
			private readonly IGroup masterGroup;
			private readonly IAgent masterAgent;
			private readonly IProductStocksSettings settings;
			private readonly bool isCurrentAgentMaster;

			/// <summary>
			/// All references are required, so only default(GroupsConfiguration) can be empty.
			/// </summary>
			public GroupsConfiguration(IGroup masterGroup, IAgent masterAgent, bool isCurrentAgentMaster, IProductStocksSettings settings)
			{
				if (masterGroup == null)
					throw new ArgumentNullException("masterGroup");
				if (masterAgent == null)
					throw new ArgumentNullException("masterAgent");
				if (settings == null)
					throw new ArgumentNullException("settings");

				this.masterGroup = masterGroup;
				this.masterAgent = masterAgent;
				this.settings = settings;
				this.isCurrentAgentMaster = isCurrentAgentMaster;
			}

			public bool IsEmpty
			{
				get { return masterGroup == null; }
			}

			public IGroup MasterGroup
			{
				get { return masterGroup; }
			}

			public IAgent MasterAgent
			{
				get { return masterAgent; }
			}

			public IProductStocksSettings Settings
			{
				get { return settings; }
			}

			public bool IsCurrentAgentMaster
			{
				get { return isCurrentAgentMaster; }
			}

			public bool Equals(GroupsConfiguration other)
			{
				return object.Equals(masterGroup, other.masterGroup)
					&& object.Equals(masterAgent, other.masterAgent)
					&& object.Equals(settings, other.settings)
					&& isCurrentAgentMaster == other.isCurrentAgentMaster;
			}

			public override bool Equals(object obj)
			{
				return obj is GroupsConfiguration && Equals((GroupsConfiguration) obj);
			}

			/// <summary>
			/// A non-empty value never has null fields, so the field hashes below cannot hit a
			/// null. They are combined by repeated multiplication by 397 and XOR.
			/// </summary>
			public override int GetHashCode()
			{
				return IsEmpty
					? 0 // Consistency with Equals method above.
					: ((masterGroup.GetHashCode() * 397
						^ masterAgent.GetHashCode()) * 397
						^ settings.GetHashCode()) * 397
						^ isCurrentAgentMaster.GetHashCode();
			}
		}

		/// <summary>
		/// Master role. It owns the persisted ProductStocksContainer through ProductStocksEditor,
		/// serves local and remote edits, and publishes each new revision through a state
		/// synchronization server. Once a minute it prunes stale data.
		/// </summary>
		private sealed class MasterGroupService : IProductStocksServiceRole
		{
			private static readonly ILog Log = LogFactory.Instance.GetLogger<MasterGroupService>();

			private readonly IServerEntitiesManager serverEntitiesManager;
			private readonly ISerializationService serializationService;
			private readonly IAgent masterAgent;
			private readonly ProductStocksEditor editor;
			/// <summary>
			/// Products listed in the settings. Consumed items for any other product are filtered
			/// out before they reach the editor.
			/// </summary>
			private readonly HashSet<IProduct> maintainedProducts;
			private readonly IDisposable subscription;
			/// <summary>
			/// Holds the latest serialized state and revision for slaves polling GetProductStocks.
			/// </summary>
			private readonly StateSynchronizationServer<ProductStocksResponse, int> synchronizationServer;
			/// <summary>
			/// Its Id is recorded as the terminal for edits made on the master itself.
			/// </summary>
			private readonly ITerminal localTerminal;

			public MasterGroupService(IServerEntitiesManager serverEntitiesManager,
				IFrontEntitiesManager frontEntitiesManager,
				IFrontEventsService frontEventsService,
				ICashServer cashServer,
				ILocalDevicesService localDevicesService,
				ISerializationService serializationService,
				IConfigService configService,
				IAgent masterAgent,
				IGroup masterGroup,
				IProductStocksSettings settings,
				IHostApplicationLifetime hostApplicationLifetime)
			{
				if (masterAgent == null)
					throw new ArgumentNullException("masterAgent");
				if (masterGroup == null)
					throw new ArgumentNullException("masterGroup");
				if (settings == null)
					throw new ArgumentNullException("settings");

				this.serverEntitiesManager = serverEntitiesManager;
				this.serializationService = serializationService;
				this.masterAgent = masterAgent;
				localTerminal = localDevicesService.LocalTerminal;
				// How long the last cook or writeoff stays editable before PruneOutdatedInfo
				// reports it to the server and clears it.
				var expirationDuration = configService.CashServerConfig.ProductStocksEditInfoExpirationDuration;

				// Reuses the persisted container when one exists. A new one starts at revision 1,
				// which is above a slave's initial revision 0, so the slave's first poll receives
				// it.
				var container = frontEntitiesManager.TryGetSingleton<ProductStocksContainer>();
				if (container == null)
					container = InitializeEmptyMatrix(settings);
				else
					UpgradeExistingMatrix(container, settings);

				// Seeded with the current state so a poll can be answered before any edit. The
				// server is tied to ApplicationStopping.
				synchronizationServer = new StateSynchronizationServer<ProductStocksResponse, int>(
					ConvertToResponse(container), container.Revision,
					new ServerBehaviour(),
					Log, serverEntitiesManager, configService,
					hostApplicationLifetime.ApplicationStopping);
				// The editor reports each saved container here. The observer serializes it and
				// publishes the new revision to polling slaves.
				var containerChanges = Observer.Create<ProductStocksContainer>(
					container2 => synchronizationServer.OnNext(ConvertToResponse(container2), container2.Revision));

				editor = new ProductStocksEditor(serverEntitiesManager, frontEventsService, cashServer,
					serializationService, container, containerChanges, expirationDuration, masterGroup, settings);
				// Built once per role from the settings' product list.
				maintainedProducts = settings.Products.ToHashSetImplicit();
				// Every minute the editor prunes expired edit info and old distributed products.
				subscription = Ticker.Instance.CreateMinuteElapsedObservable().Subscribe(CreateDocuments);
				Log.DebugFormat("Master terminal is “{0}” ({1}), current revision {2} ({3}), edit info expiration duration is {4}.",
					masterAgent.Name, masterAgent.Id, container.Revision, container.Id, expirationDuration);
			}

			/// <summary>
			/// Stops the minute timer and the synchronization server. The container stays persisted
			/// for the next role.
			/// </summary>
			public void Dispose()
			{
				subscription.Dispose();
				synchronizationServer.Dispose();
			}

			public IAgent Agent
			{
				get { return masterAgent; }
			}

			/// <summary>
			/// Picks maintained products to release from local order items. An empty selection
			/// skips the editor, whose ApplyConsumedProducts rejects all-empty input.
			/// </summary>
			public void ReleaseProducts(IEnumerable<IProductOrderItemBuilder> orderItems)
			{
				var products = ConsumedProductsSelectionHelper.SelectProductsToRelease(orderItems, maintainedProducts.Contains);
				if (products.Count == 0)
					return;
				// No ClientRevision is passed, so local consumption is never deduplicated and
				// never recorded in ClientRevisions.
				editor.ApplyConsumedProducts(products, Array.Empty<ReturnedProductInfo>(), Array.Empty<Guid>());
			}

			public void ReturnProducts(IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime)
			{
				var returnedProducts = ConsumedProductsSelectionHelper.SelectProductsToReturn(orderEntriesWithPrintTime, maintainedProducts.Contains);
				if (returnedProducts.Count == 0)
					return;
				editor.ApplyConsumedProducts(Array.Empty<ReleasedProductInfo>(), returnedProducts, Array.Empty<Guid>());
			}

			public void DeleteProducts(IEnumerable<IDishOrderEntry> deletedEntries)
			{
				var deletedProducts = ConsumedProductsSelectionHelper.SelectProductsToDelete(deletedEntries, maintainedProducts.Contains);
				if (deletedProducts.Count == 0)
					return;
				editor.ApplyConsumedProducts(Array.Empty<ReleasedProductInfo>(), Array.Empty<ReturnedProductInfo>(), deletedProducts);
			}

			/// <summary>
			/// Local edits on the master run synchronously. Any exception from the editor is thrown
			/// by this call itself rather than stored in the returned task.
			/// </summary>
			public Task AddProductBatch(IProduct product, decimal amount, Guid userId)
			{
				editor.AddProductBatch(localTerminal.Id, userId, product, amount);
				return CompletedTask;
			}

			public Task EditLastProductBatch(IProduct product, DateTime editTime, decimal newAmount, Guid userId)
			{
				editor.EditLastProductBatch(localTerminal.Id, userId, product, editTime, newAmount);
				return CompletedTask;
			}

			public Task WriteoffProduct(IProduct product, decimal amount, Guid userId)
			{
				editor.WriteoffProduct(localTerminal.Id, userId, product, amount);
				return CompletedTask;
			}

			public Task EditLastWriteoff(IProduct product, DateTime editTime, decimal newAmount, Guid userId)
			{
				editor.EditLastWriteoff(localTerminal.Id, userId, product, editTime, newAmount);
				return CompletedTask;
			}

			public Task WriteoffAll(Guid userId)
			{
				editor.WriteoffAll(localTerminal.Id, userId);
				return CompletedTask;
			}

			/// <summary>
			/// Delegates to the synchronization server, which uses ServerBehaviour to decide from
			/// the client's revision whether to answer now.
			/// </summary>
			public IAsyncResult GetProductStocks(int revision, RequestProperties requestProperties)
			{
				return synchronizationServer.GetCurrentState(revision, requestProperties);
			}

			/// <summary>
			/// Resolves the product by id, performs the edit for the calling terminal and turns the
			/// snapshot taken inside the editor's lock into a response.
			/// </summary>
			public ProductStocksResponse AddProductBatch(Guid productId, decimal amount, Guid userId, Guid terminalId)
			{
				var product = serverEntitiesManager.Get<IProduct>(productId);
				var snapshot = editor.AddProductBatch(terminalId, userId, product, amount);
				return snapshot.ToResponse();
			}

			public ProductStocksResponse EditLastProductBatch(Guid productId, DateTime editTime, decimal newAmount, Guid userId, Guid terminalId)
			{
				var product = serverEntitiesManager.Get<IProduct>(productId);
				var snapshot = editor.EditLastProductBatch(terminalId, userId, product, editTime, newAmount);
				return snapshot.ToResponse();
			}

			public ProductStocksResponse WriteoffProduct(Guid productId, decimal amount, Guid userId, Guid terminalId)
			{
				var product = serverEntitiesManager.Get<IProduct>(productId);
				var snapshot = editor.WriteoffProduct(terminalId, userId, product, amount);
				return snapshot.ToResponse();
			}

			public ProductStocksResponse EditLastWriteoff(Guid productId, DateTime editTime, decimal newAmount, Guid userId, Guid terminalId)
			{
				var product = serverEntitiesManager.Get<IProduct>(productId);
				var snapshot = editor.EditLastWriteoff(terminalId, userId, product, editTime, newAmount);
				return snapshot.ToResponse();
			}

			public ProductStocksResponse WriteoffAll(Guid userId, Guid terminalId)
			{
				var snapshot = editor.WriteoffAll(terminalId, userId);
				return snapshot.ToResponse();
			}

			/// <summary>
			/// Validates a slave's queued consumption, resolves the product ids and drops products
			/// this master does not keep. The rest is applied with the slave's terminal and request
			/// id, so repeats are ignored.
			/// </summary>
			public void ApplyConsumedProducts(IReadOnlyCollection<ReleasedProduct> releasedProducts, IReadOnlyCollection<ReturnedProduct> returnedProducts, IReadOnlyCollection<Guid> deletedProducts, Guid terminalId, Guid requestId)
			{
				if (releasedProducts == null)
					throw new ArgumentNullException("releasedProducts");
				if (returnedProducts == null)
					throw new ArgumentNullException("returnedProducts");
				if (deletedProducts == null)
					throw new ArgumentNullException("deletedProducts");
				// An all-empty delivery is rejected. QueueEditor only ever queues non-empty input,
				// so its queues are never empty.
				if (releasedProducts.Count == 0 && returnedProducts.Count == 0 && deletedProducts.Count == 0)
					throw new ArgumentException("All released, returned and deleted products are empty.");
				if (terminalId == Guid.Empty)
					throw new ArgumentException("Terminal id is empty.", "terminalId");
				if (requestId == Guid.Empty)
					throw new ArgumentException("RequestId id is empty.", "requestId");

				// Products are looked up with TryGet through a Cache keyed by product id.
				var products = new Cache<Guid, IProduct>(serverEntitiesManager.TryGet<IProduct>);

				List<ReleasedProductInfo> releasedMaintainedProducts, releasedUnmaintainedProducts;
				// Split separates items whose product is maintained from the rest. For example,
				// three released items where one refers to an unlisted product give two maintained
				// items and one unmaintained.
				releasedProducts
					.Select(releasedProduct => new ReleasedProductInfo(releasedProduct.Id, products[releasedProduct.ProductId], releasedProduct.Amount))
					.Split(x => maintainedProducts.Contains(x.Product), out releasedMaintainedProducts, out releasedUnmaintainedProducts);

				List<ReturnedProductInfo> returnedMaintainedProducts, returnedUnmaintainedProducts;
				returnedProducts
					.Select(returnedProduct => new ReturnedProductInfo(returnedProduct.Id, products[returnedProduct.ProductId], returnedProduct.Amount, returnedProduct.PrintTime))
					.Split(x => maintainedProducts.Contains(x.Product), out returnedMaintainedProducts, out returnedUnmaintainedProducts);

				// Ignored items are only logged, with product, id, amount and item id.
				if (releasedUnmaintainedProducts.Count > 0 || returnedUnmaintainedProducts.Count > 0)
				{
					var messages = releasedUnmaintainedProducts.Select(x => string.Format("  “{0}” ({1}): {2}, {3}", x.Product, x.Product.Id, x.Amount, x.Id))
						.Concat(returnedUnmaintainedProducts.Select(x => string.Format("  “{0}” ({1}): {2}, {3}, {4}", x.Product, x.Product.Id, x.Amount, x.Id, x.PrintTime)))
						.Join(Environment.NewLine);
					Log.WarnFormat("Ignored {0} released and {1} returned products from {2}:{3}{4}",
						releasedUnmaintainedProducts.Count, returnedUnmaintainedProducts.Count, terminalId, Environment.NewLine, messages);
				}

				// When every item was unmaintained nothing is saved: the request id is not
				// recorded and the revision stays the same.
				if (releasedMaintainedProducts.Count == 0 && returnedMaintainedProducts.Count == 0 && deletedProducts.Count == 0)
					return;

				editor.ApplyConsumedProducts(releasedMaintainedProducts, returnedMaintainedProducts, deletedProducts, new ClientRevision(terminalId, requestId));
			}

			private void CreateDocuments(DateTime now)
			{
				editor.PruneOutdatedInfo(now);
			}

			/// <summary>
			/// Creates a slot for each configured product, where a null product becomes an empty
			/// slot. The matrix is saved at revision 1 and returned.
			/// </summary>
			private static ProductStocksContainer InitializeEmptyMatrix(IProductStocksSettings settings)
			{
				if (settings == null)
					throw new ArgumentNullException("settings");

				var container = new ProductStocksContainer(new ProductStocksMatrix(settings.Products.Select(CreateEmptyProductStock), settings.RowsCount, settings.ColumnsCount)) { Revision = 1 };
				container.Save();

				Log.Debug("Created product stocks matrix");
				return container;
			}

			/// <summary>
			/// Brings a stored matrix in line with the current settings when its dimensions or
			/// product order differ. The stock of every product that remains is kept.
			/// </summary>
			private static void UpgradeExistingMatrix(ProductStocksContainer existingContainer, IProductStocksSettings settings)
			{
				if (existingContainer == null)
					throw new ArgumentNullException("existingContainer");
				if (settings == null)
					throw new ArgumentNullException("settings");

				var productStocksMatrix = existingContainer.ProductStocks;
				var actualProducts = settings.Products;
				// The comparison is slot by slot. Swapping two products, or turning a product slot
				// into an empty one, counts as a change and rebuilds the matrix.
				if (productStocksMatrix.RowsCount == settings.RowsCount
					&& productStocksMatrix.ColumnsCount == settings.ColumnsCount
					&& productStocksMatrix.Stocks.Select(productStock => productStock?.Product).SequenceEqual(actualProducts))
					return;

				// Existing stocks are keyed by product, so a product moved to another slot keeps
				// its batches. Stocks of products no longer in the settings are dropped.
				var existingStocks = productStocksMatrix.Stocks.Where(productStock => productStock != null).ToDictionary(productStock => productStock.Product);
				var newStocks = actualProducts.Select(
					product => product != null
							? existingStocks.GetOrDefault(product) ?? CreateEmptyProductStock(product)
							: null);
				existingContainer.ProductStocks = new ProductStocksMatrix(newStocks, settings.RowsCount, settings.ColumnsCount);
				// The rebuild bumps the revision so polling slaves receive the new layout.
				existingContainer.Revision += 1;
				existingContainer.Save();

				Log.Debug("Upgraded existing product stocks matrix");
			}

			private static ProductStock CreateEmptyProductStock(IProduct product)
			{
				return product != null ? new ProductStock(product) : null;
			}

			/// <summary>
			/// Serializes the matrix to XML together with the revision and the per-terminal request
			/// ids. This is the shape that slaves deserialize in ApplyUpdates.
			/// </summary>
			private ProductStocksResponse ConvertToResponse(ProductStocksContainer container)
			{
				if (container == null)
					throw new ArgumentNullException("container");

				var serializedProductStocks = serializationService.ToXml(container.ProductStocks);
				return new ProductStocksResponse { Revision = container.Revision, SerializedProductStocks = serializedProductStocks, ClientRevisions = container.ClientRevisions };
			}

			/// <summary>
			/// Captures the matrix, revision and client revisions while the editor lock is held, so
			/// ToResponse can serialize them after the lock is released. SaveStocks assigns a new
			/// matrix and a new client revision dictionary on each save, so a captured snapshot
			/// keeps its own.
			/// </summary>
			private struct ContainerSnapshot
			{
				private readonly ISerializationService serializationService;
				private readonly ProductStocksMatrix productStocks;
				private readonly int revision;
				private readonly Dictionary<Guid, Guid> clientRevisions;

				public ContainerSnapshot(ISerializationService serializationService, ProductStocksContainer container)
				{
					if (container == null)
						throw new ArgumentNullException("container");

					this.serializationService = serializationService;
					this.productStocks = container.ProductStocks;
					this.revision = container.Revision;
					this.clientRevisions = container.ClientRevisions;
				}

				public ProductStocksResponse ToResponse()
				{
					var serializedProductStocks = serializationService.ToXml(productStocks);
					return new ProductStocksResponse { Revision = revision, SerializedProductStocks = serializedProductStocks, ClientRevisions = clientRevisions };
				}
			}

			/// <summary>
			/// Names the terminal and delivery a change came from. The default value means no
			/// client, and SaveStocks then leaves ClientRevisions untouched.
			/// </summary>
			private struct ClientRevision
			{
				private readonly Guid terminalId;
				private readonly Guid requestId;

				public ClientRevision(Guid terminalId, Guid requestId)
				{
					// Both ids must be empty or both set, because the XOR is true exactly when one
					// of them is empty. For example, a real terminal id with Guid.Empty as request
					// id throws.
					if (terminalId == Guid.Empty ^ requestId == Guid.Empty)
						throw new ArgumentException(string.Format("Terminal and request ids are inconsistent: {0}, {1}.", terminalId, requestId));

					this.terminalId = terminalId;
					this.requestId = requestId;
				}

				public Guid TerminalId
				{
					get { return terminalId; }
				}

				public Guid RequestId
				{
					get { return requestId; }
				}

				public static ClientRevision Empty
				{
					get { return default(ClientRevision); }
				}
			}

			/// <summary>
			/// All stock changes go through syncObj. Each change builds new ProductStock values
			/// from the old ones, puts them into a new matrix, bumps the revision, saves and
			/// notifies containerChanges.
			/// </summary>
			private sealed class ProductStocksEditor
			{
				/// <summary>
				/// PruneOutdatedInfo drops distributed products cooked this long ago or earlier.
				/// </summary>
				private static readonly TimeSpan DistributedProductStoringPeriod = TimeSpan.FromDays(15);
				private readonly object syncObj = new object();
				private readonly TimeSpan editInfoExpirationDuration;
				private readonly IGroup masterGroup;
				private readonly IProductStocksSettings settings;
				private readonly ProductStocksContainer container;
				private readonly IObserver<ProductStocksContainer> containerChanges;
				private readonly IServerEntitiesManager serverEntitiesManager;
				private readonly IFrontEventsService frontEventsService;
				private readonly ICashServer cashServer;
				private readonly ISerializationService serializationService;

				public ProductStocksEditor(IServerEntitiesManager serverEntitiesManager, IFrontEventsService frontEventsService, ICashServer cashServer,
					ISerializationService serializationService, ProductStocksContainer container, IObserver<ProductStocksContainer> containerChanges,
					TimeSpan editInfoExpirationDuration, IGroup masterGroup, IProductStocksSettings settings)
				{
					if (container == null)
						throw new ArgumentNullException("container");
					if (masterGroup == null)
						throw new ArgumentNullException("masterGroup");
					if (settings == null)
						throw new ArgumentNullException("settings");

					this.serverEntitiesManager = serverEntitiesManager;
					this.frontEventsService = frontEventsService;
					this.cashServer = cashServer;
					this.serializationService = serializationService;
					this.container = container;
					this.containerChanges = containerChanges;
					this.editInfoExpirationDuration = editInfoExpirationDuration;
					this.masterGroup = masterGroup;
					this.settings = settings;
				}

				/// <summary>
				/// Records a new cooked batch. The old stock's last edit info is reported as a
				/// server event before the new batch replaces the stock.
				/// </summary>
				public ContainerSnapshot AddProductBatch(Guid terminalId, Guid userId, IProduct product, decimal amount)
				{
					if (product == null)
						throw new ArgumentNullException("product");

					lock (syncObj)
					{
						// Can throw ProductNotMaintainedException if product becomes unmaintained in stock
						var oldStock = GetProductStock(product);

						// Materialized with ToList before the stock is replaced, so the events
						// describe the previous cook or writeoff.
						var events = CreateEventsForServer(oldStock).ToList();

						// Truncated to whole milliseconds. The same value identifies the batch in
						// the stock, the front event and the log.
						var cookingTime = GetTruncatedCurrentTime();
						var newStock = oldStock.Cook(userId, cookingTime, amount);
						ReplaceStockAndSave(oldStock, newStock);

						SendEventsToServer(events);
						frontEventsService.FireProductCook(cookingTime, terminalId, userId, product, amount);
						Log.DebugFormat("Created batch {0} of “{1}” ({2}) with amount {3}", cookingTime, product.Name, product.Id, amount);

						// Taken inside the lock, so the response shows the state right after this
						// edit.
						return TakeSnapshot();
					}
				}

				/// <summary>
				/// Changes the amount of the last cooked batch while its edit info is still
				/// editable. No server event is sent here; the edit info stays pending and is
				/// reported later, when it is superseded or pruned.
				/// </summary>
				public ContainerSnapshot EditLastProductBatch(Guid terminalId, Guid userId, IProduct product, DateTime editTime, decimal newAmount)
				{
					if (product == null)
						throw new ArgumentNullException("product");

					lock (syncObj)
					{
						var now = GetTruncatedCurrentTime();

						// Can throw ProductNotMaintainedException if product becomes unmaintained in stock
						var oldStock = GetProductStock(product);

						// May throw ExpiredBatchEditException if edit is outdated
						var newStock = oldStock.EditCook(userId, editTime, now, newAmount);

						// Return old stock if no edit is actually applied
						if (ReferenceEquals(oldStock, newStock))
							return TakeSnapshot();

						// Only reached when EditCook produced a different stock. An unchanged
						// result returns a snapshot without bumping the revision.
						ReplaceStockAndSave(oldStock, newStock);

						// oldStock still holds the previous edit info, so the front event reports
						// the original user, time and amount next to the new amount.
						var editInfo = (ProductStockCookingEditInfo) oldStock.LastEditInfo; //cast is safe, check in "EditCook" call above
						frontEventsService.FireProductCookEdit(now, terminalId, editInfo.UserId, userId, editInfo.EditTime, product, editInfo.Amount, newAmount);
						Log.DebugFormat("Edited amount of batch {0} of “{1}” ({2}) from {3} to {4}", editInfo.CreateTime, product.Name, product.Id, editInfo.Amount, newAmount);

						return TakeSnapshot();
					}
				}

				/// <summary>
				/// Writes off part of a product's stock. Like AddProductBatch, it first reports the
				/// old stock's last edit info to the server.
				/// </summary>
				public ContainerSnapshot WriteoffProduct(Guid terminalId, Guid userId, IProduct product, decimal amount)
				{
					if (product == null)
						throw new ArgumentNullException("product");

					lock (syncObj)
					{
						// Can throw ProductNotMaintainedException if product becomes unmaintained in stock
						var oldStock = GetProductStock(product);

						var events = CreateEventsForServer(oldStock).ToList();

						var now = GetTruncatedCurrentTime();
						var newStock = oldStock.Writeoff(userId, now, amount, masterGroup);
						ReplaceStockAndSave(oldStock, newStock);

						frontEventsService.FireProductWriteoff(now, terminalId, userId, product, amount);
						SendEventsToServer(events);
						Log.DebugFormat("Created writeoff {0} of “{1}” ({2}), amount {3}", now, product.Name, product.Id, amount);

						return TakeSnapshot();
					}
				}

				/// <summary>
				/// Counterpart of EditLastProductBatch for writeoffs. The front event and log use
				/// TotalAmount from the previous writeoff edit info.
				/// </summary>
				public ContainerSnapshot EditLastWriteoff(Guid terminalId, Guid userId, IProduct product, DateTime editTime, decimal newAmount)
				{
					if (product == null)
						throw new ArgumentNullException("product");

					lock (syncObj)
					{
						var now = GetTruncatedCurrentTime();

						// Can throw ProductNotMaintainedException if product becomes unmaintained in stock
						var oldStock = GetProductStock(product);

						// May throw ExpiredWriteoffEditException if edit is outdated
						var newStock = oldStock.EditWriteoff(userId, editTime, now, newAmount);

						// Return old stock if no edit is actually applied
						if (ReferenceEquals(oldStock, newStock))
							return TakeSnapshot();

						ReplaceStockAndSave(oldStock, newStock);
						var editInfo = (ProductStockWriteoffEditInfo) oldStock.LastEditInfo; //cast is safe, check in "EditWriteoff" call above
						frontEventsService.FireProductWriteoffEdit(now, terminalId, editInfo.UserId, userId, editInfo.EditTime, product, editInfo.TotalAmount, newAmount);
						Log.DebugFormat("Edited amount of writeoff {0} of “{1}” ({2}) from {3} to {4}", editInfo.CreateTime, product.Name, product.Id, editInfo.TotalAmount, newAmount);

						return TakeSnapshot();
					}
				}

				/// <summary>
				/// Writes off every batch of every stock in one revision. Server events cover all
				/// pending edit infos plus one writeoff per product with batches; for example,
				/// batches of 3 and 2 give a writeoff event of 5.
				/// </summary>
				public ContainerSnapshot WriteoffAll(Guid terminalId, Guid userId)
				{
					lock (syncObj)
					{
						// Empty matrix slots are null and are skipped.
						var stocks = container.ProductStocks.Stocks.Where(stock => stock != null).ToArray();
						var user = serverEntitiesManager.Get<IUser>(userId);
						// Unlike the single-product edits, this uses the untruncated current time
						// for the events and the front notification.
						var now = DateTime.Now;
						var writeoffProducts = (from stock in stocks where stock.Batches.Any() select new { stock.Product, Amount = stock.Batches.Sum(batch => batch.Amount) }).ToList();
						var events = CreateEventsForServer(stocks).Concat(
							writeoffProducts.Select(x => CreateWriteoffEvent(user, x.Product, x.Amount, now, ProductStock.GetStoreToWriteoffFrom(x.Product, masterGroup)))).ToList();
						var newStocks = stocks.Select(stock => stock.WriteoffAll()).ToDictionary(stock => stock.Product);
						// Not tied to a terminal delivery, so ClientRevisions stays as it is.
						ReplaceStocksAndSave(newStocks, ClientRevision.Empty);
						frontEventsService.FireAllProductsWriteoff(now, terminalId, userId, writeoffProducts.Select(x => Tuples.Pair(x.Product, x.Amount)));
						SendEventsToServer(events);
						return TakeSnapshot();
					}
				}

				/// <summary>
				/// Applies released, returned and deleted items in one revision. With a
				/// ClientRevision it first drops a repeated delivery, and it records the request id
				/// when saving.
				/// </summary>
				public void ApplyConsumedProducts(IReadOnlyCollection<ReleasedProductInfo> releasedProducts, IReadOnlyCollection<ReturnedProductInfo> returnedProducts, IReadOnlyCollection<Guid> deletedProducts, ClientRevision clientRevision = default(ClientRevision))
				{
					if (releasedProducts == null)
						throw new ArgumentNullException("releasedProducts");
					if (returnedProducts == null)
						throw new ArgumentNullException("returnedProducts");
					if (releasedProducts.Count == 0 && returnedProducts.Count == 0 && deletedProducts.Count == 0)
						throw new ArgumentException("All released, returned and deleted products are empty.");

					lock (syncObj)
					{
						if (clientRevision.TerminalId != Guid.Empty)
						{
							// Only the last request id per terminal is stored. If terminal T last
							// sent R1, a second R1 is ignored, while R2 is applied and replaces
							// R1.
							var currentClientRevision = container.ClientRevisions.GetOrDefault(clientRevision.TerminalId, Guid.Empty);
							if (clientRevision.RequestId == currentClientRevision)
							{
								Log.DebugFormat("Ignored duplicated request {0} from {1}.", clientRevision.RequestId, clientRevision.TerminalId);
								return;
							}
						}

						// Holds one new stock per product across the three steps. Later steps
						// start from an earlier step's result, so a product touched twice keeps
						// both changes.
						var changedStocks = new Dictionary<IProduct, ProductStock>();

						if (releasedProducts.Count > 0)
						{
							// Enumerating to the end also runs ReleaseProducts' trailing code
							// (expired sale events and log) before the save below. GroupBy yields
							// each product once, so Add sees no duplicates.
							foreach (var releasedStock in ReleaseProducts(releasedProducts, GetProductStock))
								changedStocks.Add(releasedStock.Product, releasedStock);
						}

						if (returnedProducts.Count > 0)
						{
							// A return starts from the released result when the same product was
							// also released in this delivery; otherwise it starts from the stored
							// stock.
							foreach (var returnedStock in ReturnProducts(returnedProducts, product => changedStocks.GetOrDefault(product) ?? GetProductStock(product)))
								changedStocks[returnedStock.Product] = returnedStock;
						}

						if (deletedProducts.Count > 0)
						{
							// Deletion visits every stored stock, using its changed version when
							// there is one. Stocks for which ClearDistributedReleasedProducts
							// returns null are skipped.
							foreach (var deletedStock in DeleteProducts(deletedProducts, product => changedStocks.GetOrDefault(product)))
								changedStocks[deletedStock.Product] = deletedStock;
						}

						// When no stock changed, ReplaceStocksAndSave saves nothing, so the
						// request id is not recorded either.
						ReplaceStocksAndSave(changedStocks, clientRevision);
					}
				}

				/// <summary>
				/// An iterator. The argument checks, grouping and releases run only as the caller
				/// enumerates, and the expired-product events and the log run after the last
				/// product has been yielded.
				/// </summary>
				private IEnumerable<ProductStock> ReleaseProducts(IReadOnlyCollection<ReleasedProductInfo> releasedProducts, Func<IProduct, ProductStock> getProductStock)
				{
					if (releasedProducts == null)
						throw new ArgumentNullException("releasedProducts");
					if (releasedProducts.Count == 0)
						throw new ArgumentException("Released products sequence is empty.", "releasedProducts");

					var pairs = new List<Pair>();

					foreach (var group in releasedProducts.GroupBy(item => item.Product))
					{
						// Here getProductStock is GetProductStock. A product missing from the
						// matrix throws ProductNotMaintainedException and aborts the whole
						// delivery before anything is saved.
						var oldStock = getProductStock(group.Key);
						// Items for the same product are applied in sequence. For example,
						// releases of 1 and 2 run ReleaseProduct(id1, 1), then ReleaseProduct(id2,
						// 2) on that result.
						var newStock = group.Aggregate(oldStock, (current, releasedProduct) => current.ReleaseProduct(releasedProduct.Id, releasedProduct.Amount));
						// The old and new stock are kept to find which distributed products this
						// release added.
						pairs.Add(Tuples.Pair(oldStock, newStock));

						yield return newStock;
					}

					var now = DateTime.Now;
					var writeoffEvents = new List<ProductStockEvent>();

					// Only stocks that had batches before the release are checked for expired
					// sales.
					foreach (var pair in pairs.Where(pair => pair.First.Batches.Any()))
					{
						var expirationTime = pair.First.Product.ExpirationTime;
						// A zero ExpirationTime means the product does not expire.
						if (expirationTime == TimeSpan.Zero)
							continue;

						// Distributed products beyond the old count are taken as the ones added by
						// this release. One counts as expired when cooking time plus expiration
						// time is before now; for example, cooked at 10:00 with 2 hours, it counts
						// when sold at 12:30.
						var expiredProducts = pair.Second.DistributedProducts.Skip(pair.First.DistributedProducts.Count()).Where(distributedProduct => distributedProduct.CookingTime + expirationTime < now);
						foreach (var distributedProduct in expiredProducts)
						{
							frontEventsService.FireExpiredProductSell(now, pair.First.Product, distributedProduct.Amount, distributedProduct.CookingTime, distributedProduct.CookingTime + expirationTime);
							writeoffEvents.Add(CreateExpiredProductSaleEvent(pair.First.Product, distributedProduct.Amount, distributedProduct.CookingTime, expirationTime, now));
						}
					}

					// Expired sale events are queued to the server during enumeration, before the
					// caller saves the new stocks.
					SendEventsToServer(writeoffEvents);

					//log
					{
						var messages = new StringBuilder();
						messages.AppendFormat("Released {0} products:", releasedProducts.Count);
						messages.AppendLine();
						foreach (var releasedProduct in releasedProducts)
						{
							messages.AppendFormat("  “{0}” ({1}): {2}, {3}", releasedProduct.Product.Name, releasedProduct.Product.Id, releasedProduct.Amount,
								releasedProduct.Id);
							messages.AppendLine();
						}
						Log.Info(messages);
					}
				}

				/// <summary>
				/// An iterator like ReleaseProducts. Returns for one product are chained in order
				/// with their print times, and the log is written after the last stock is yielded.
				/// </summary>
				private static IEnumerable<ProductStock> ReturnProducts(IReadOnlyCollection<ReturnedProductInfo> returnedProducts, Func<IProduct, ProductStock> getProductStock)
				{
					if (returnedProducts == null)
						throw new ArgumentNullException("returnedProducts");
					if (returnedProducts.Count == 0)
						throw new ArgumentException("Returned products sequence is empty", "returnedProducts");

					foreach (var group in returnedProducts.GroupBy(item => item.Product))
					{
						var stock = getProductStock(group.Key);
						var newStock = group.Aggregate(stock, (current, returnedProduct) => current.ReturnProduct(returnedProduct.Id, returnedProduct.PrintTime, returnedProduct.Amount));
						yield return newStock;
					}

					//log
					{
						var messages = new StringBuilder();
						messages.AppendFormat("Returned {0} products:", returnedProducts.Count);
						messages.AppendLine();
						foreach (var releasedProduct in returnedProducts)
						{
							messages.AppendFormat("  “{0}” ({1}): {2}, {3}, {4}", releasedProduct.Product.Name, releasedProduct.Product.Id, releasedProduct.Amount,
								releasedProduct.Id, releasedProduct.PrintTime);
							messages.AppendLine();
						}
						Log.Info(messages);
					}
				}

				/// <summary>
				/// A deferred query over all stored stocks. Deleted ids are put into a hash set
				/// that each stock checks against.
				/// </summary>
				private IEnumerable<ProductStock> DeleteProducts(IEnumerable<Guid> deletedProducts, Func<IProduct, ProductStock> tryGetChangedProductStock)
				{
					var deletedProductIds = deletedProducts.ToHashSetImplicit();
					return from stock in container.ProductStocks.Stocks
						where stock != null
						let changedStock = tryGetChangedProductStock(stock.Product) ?? stock
						let modifiedStock = changedStock.ClearDistributedReleasedProducts(deletedProductIds)
						where modifiedStock != null
						select modifiedStock;
				}

				/// <summary>
				/// Called every minute. It selects stocks whose last edit info is older than
				/// editInfoExpirationDuration, or that hold distributed products cooked 15 days ago
				/// or earlier. Expired edit infos are reported as server events, and the pruned
				/// stocks are saved in one revision.
				/// </summary>
				public void PruneOutdatedInfo(DateTime now)
				{
					lock (syncObj)
					{
						var outdatedStocks = container.ProductStocks.Stocks
							.Where(productStock => productStock != null)
							.Select(productStock =>
							{
								// A strict comparison. With a 10 minute duration, an edit made at
								// 12:00 is still kept at the 12:10 tick and expires at 12:11.
								var hasExpiredEditInfo = productStock.LastEditInfo != null && now - productStock.LastEditInfo.EditTime > editInfoExpirationDuration;
								var distributedProductExpirationTime = now - DistributedProductStoringPeriod;
								// An inclusive cutoff. At noon on the 16th, a product cooked at
								// noon on the 1st is exactly 15 days old and is dropped.
								var hasExpiredDistributedProducts = productStock.DistributedProducts.Any(product => product.CookingTime <= distributedProductExpirationTime);
								return new { productStock, hasExpiredEditInfo, distributedProductExpirationTime, hasExpiredDistributedProducts };
							})
							.Where(x => x.hasExpiredEditInfo || x.hasExpiredDistributedProducts)
							.ToList();

						// Nothing stale means no save, so the revision moves only when something
						// is pruned.
						if (outdatedStocks.IsEmpty())
							return;

						// Events are built from the edit infos still present, before the stocks
						// are replaced.
						var events = CreateEventsForServer(outdatedStocks.Where(x => x.hasExpiredEditInfo).Select(x => x.productStock).ToArray()).ToList();

						var modifiedProductStocks = outdatedStocks.Select(x =>
						{
							// Stocks pruned only for their edit info keep all their distributed
							// products.
							var distributedProducts = x.hasExpiredDistributedProducts
								? x.productStock.DistributedProducts.Where(product => product.CookingTime > x.distributedProductExpirationTime)
								: x.productStock.DistributedProducts;
							return x.productStock.PruneOutdatedInfo(distributedProducts);
						}).ToDictionary(productStock => productStock.Product);

						ReplaceStocksAndSave(modifiedProductStocks, ClientRevision.Empty);

						SendEventsToServer(events);
					}
				}

				/// <summary>
				/// Finds a product's stock by product equality, skipping empty slots.
				/// SingleOrDefault throws if the product occupies two slots.
				/// </summary>
				private ProductStock GetProductStock(IProduct product)
				{
					var productStock = container.ProductStocks.Stocks.SingleOrDefault(stock => stock != null && stock.Product == product);
					if (productStock == null)
						throw new ProductNotMaintainedException();
					return productStock;
				}

				/// <summary>
				/// Replaces stocks by product while keeping slot positions and empty slots.
				/// </summary>
				private void ReplaceStocksAndSave(Dictionary<IProduct, ProductStock> productToNewStock, ClientRevision clientRevision)
				{
					if (productToNewStock.Count == 0)
						return; // nothing changed

					var newStocks = container.ProductStocks.Stocks.Select(productStock => productStock != null ? productToNewStock.GetOrDefault(productStock.Product) ?? productStock : null);
					SaveStocks(newStocks, clientRevision);
				}

				/// <summary>
				/// Replaces one stock by reference. Used by single-product edits, which are not
				/// linked to a terminal delivery.
				/// </summary>
				private void ReplaceStockAndSave(ProductStock oldStock, ProductStock newStock)
				{
					var updatedStocks = container.ProductStocks.Stocks.Select(productStock => ReferenceEquals(productStock, oldStock) ? newStock : productStock);
					SaveStocks(updatedStocks, ClientRevision.Empty);
				}

				/// <summary>
				/// The only place the container is written. It records the client's request id in a
				/// copied dictionary, installs a new matrix with the same dimensions, bumps the
				/// revision, persists and notifies containerChanges.
				/// </summary>
				private void SaveStocks(IEnumerable<ProductStock> newStocks, ClientRevision clientRevision)
				{
					if (clientRevision.TerminalId != Guid.Empty)
					{
						var newClientRevisions = new Dictionary<Guid, Guid>(container.ClientRevisions);
						newClientRevisions[clientRevision.TerminalId] = clientRevision.RequestId;
						container.ClientRevisions = newClientRevisions;
					}

					container.ProductStocks = new ProductStocksMatrix(newStocks, container.ProductStocks.RowsCount, container.ProductStocks.ColumnsCount);
					// Each save advances the revision by one, for example from 7 to 8. Slaves
					// compare these numbers to ignore stale responses.
					container.Revision += 1;
					container.Save();
					containerChanges.OnNext(container);
				}

				/// <summary>
				/// Builds a writeoff event from the converted store, the settings' WriteoffAccount
				/// and the master group, using writeoffTime for both time fields.
				/// </summary>
				private ProductStockEvent CreateWriteoffEvent(IUser user, IProduct product, decimal amount, DateTime writeoffTime, IStore store)
				{
					var rmsStore = ((Brarovo.CashServer.Data.IRmsCompatible<Store>)store).ConvertTo();
					var rmsAccount = ((Brarovo.CashServer.Data.IRmsCompatible<Account>)settings.WriteoffAccount).ConvertTo();
					var rmsGroup = masterGroup.ConvertTo();
					return new ProductStockWriteoffEvent(Guid.NewGuid(), null, writeoffTime, rmsGroup, writeoffTime, product.ConvertTo(), amount, user.ConvertTo(), rmsStore, rmsAccount);
				}

				private ProductStockEvent CreateCookingEvent(IUser user, IProduct product, decimal amount, DateTime cookingTime)
				{
					var rmsGroup = masterGroup.ConvertTo();
					return new ProductStockCookingEvent(Guid.NewGuid(), null, cookingTime, rmsGroup, cookingTime, product.ConvertTo(), amount, user.ConvertTo());
				}

				private ProductStockEvent CreateExpiredProductSaleEvent(IProduct product, decimal amount, DateTime cookingTime, TimeSpan expirationTime, DateTime sellTime)
				{
					var rmsGroup = masterGroup.ConvertTo();
					return new ProductStockSoldExpiredEvent(Guid.NewGuid(), null, sellTime, rmsGroup, sellTime, product.ConvertTo(), amount, cookingTime, cookingTime + expirationTime);
				}

				/// <summary>
				/// Turns each stock's last edit info into a server event. A writeoff edit info
				/// gives a writeoff event with its TotalAmount; any other edit info is read as a
				/// cooking edit. Stocks without edit info give nothing, and since the iterator is
				/// lazy, callers call ToList.
				/// </summary>
				private IEnumerable<ProductStockEvent> CreateEventsForServer(params ProductStock[] productStocks)
				{
					if (productStocks == null)
						throw new ArgumentNullException("productStocks");

					foreach (var productStock in productStocks)
					{
						if (productStock.LastEditInfo == null)
							continue;

						var user = serverEntitiesManager.Get<IUser>(productStock.LastEditInfo.UserId);
						var writeoffEditInfo = productStock.LastEditInfo as ProductStockWriteoffEditInfo;
						if (writeoffEditInfo != null)
						{
							yield return CreateWriteoffEvent(user, productStock.Product, writeoffEditInfo.TotalAmount, writeoffEditInfo.CreateTime, writeoffEditInfo.Store);
						}
						else
						{
							var cookingEditInfo = (ProductStockCookingEditInfo) productStock.LastEditInfo;
							yield return CreateCookingEvent(user, productStock.Product, cookingEditInfo.Amount, cookingEditInfo.CreateTime);
						}
					}
				}

				/// <summary>
				/// Adds events to the cash server's update queue. An empty list is skipped.
				/// </summary>
				private void SendEventsToServer(ICollection<ProductStockEvent> writeoffEvents)
				{
					if (writeoffEvents == null)
						throw new ArgumentNullException("writeoffEvents");

					if (writeoffEvents.Count == 0)
						return;

					cashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(writeoffEvents);
				}

				private ContainerSnapshot TakeSnapshot()
				{
					return new ContainerSnapshot(serializationService, container);
				}

				/// <summary>
				/// Drops sub-millisecond ticks and keeps Kind. For example, 12345678 ticks become
				/// 12340000, because TicksPerMillisecond is 10000.
				/// </summary>
				private static DateTime GetTruncatedCurrentTime()
				{
					var now = DateTime.Now;
					return new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, now.Kind);
				}
			}

			/// <summary>
			/// A poll is answered at once only when the client is behind. For example, client 5
			/// with current 7 is answered; client 7 with current 7 is not.
			/// </summary>
			private sealed class ServerBehaviour : StateSynchronizationServer<ProductStocksResponse, int>.IServerBehaviour, StateSynchronizationServer<ProductStocksResponse, int>.IRmsRevisionDependent
			{
				public bool CanResponseImmediately(int clientRevision, int currentRevision)
				{
					return clientRevision < currentRevision;
				}
			}
		}

		/// <summary>
		/// Slave role. It keeps a local copy of the master's stocks, queues consumed products for
		/// delivery to the master and sends manual edits as remote calls.
		/// </summary>
		private sealed class SlaveGroupService : IProductStocksServiceRole
		{
			private static readonly ILog Log = LogFactory.Instance.GetLogger<SlaveGroupService>();
			/// <summary>
			/// Wait before retrying a queue delivery after the master has no address or a call
			/// fails.
			/// </summary>
			private static readonly TimeSpan RepeatedConnectionDelay = TimeSpan.FromSeconds(5);

			private readonly RequestPropertiesProvider requestProperties;
			private readonly QueueEditor queueEditor;
			private readonly SynchronizationClient synchronizationClient;

			public SlaveGroupService(IEntitiesManager entitiesManager,
				IServerEntitiesManager serverEntitiesManager,
				IFrontEntitiesManager frontEntitiesManager,
				IServiceCaller serviceCaller,
				INetworkingService networkingService,
				ILocalDevicesService localDevicesService,
				IRmsEntitiesExchangeService rmsEntitiesExchangeService,
				ISerializationService serializationService,
				IMainThreadDispatcher mainThreadDispatcher,
				IAgent masterAgent,
				IGroup masterGroup,
				IHostApplicationLifetime hostApplicationLifetime)
			{
				if (masterAgent == null)
					throw new ArgumentNullException("masterAgent");

				// Shared by the queue editor and the synchronization client, so both address the
				// same master and report the same terminal.
				this.requestProperties = new RequestPropertiesProvider(serverEntitiesManager, masterAgent, localDevicesService.LocalTerminal);
				this.queueEditor = new QueueEditor(frontEntitiesManager, networkingService, serviceCaller, mainThreadDispatcher, requestProperties);
				this.synchronizationClient = new SynchronizationClient(entitiesManager, serverEntitiesManager, frontEntitiesManager, serviceCaller, networkingService, localDevicesService, rmsEntitiesExchangeService, serializationService, requestProperties, hostApplicationLifetime, masterGroup);
			}

			public void Dispose()
			{
				queueEditor.Dispose();
				synchronizationClient.Dispose();
			}

			/// <summary>
			/// Filtering uses the products in the last synced matrix. Before the first sync, or
			/// after disposal, the filter is null and local consumption is not queued at all.
			/// </summary>
			public void ReleaseProducts(IEnumerable<IProductOrderItemBuilder> orderItems)
			{
				var filter = synchronizationClient.GetMaintainedProductsFilter();
				if (filter == null)
					return;

				var products = ConsumedProductsSelectionHelper.SelectProductsToRelease(orderItems, filter);
				if (products.Count == 0)
					return;

				queueEditor.ApplyConsumedProducts(products, Array.Empty<ReturnedProductInfo>(), Array.Empty<Guid>());
			}

			public void ReturnProducts(IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime)
			{
				var filter = synchronizationClient.GetMaintainedProductsFilter();
				if (filter == null)
					return;

				var returnedProducts = ConsumedProductsSelectionHelper.SelectProductsToReturn(orderEntriesWithPrintTime, filter);
				if (returnedProducts.Count == 0)
					return;

				queueEditor.ApplyConsumedProducts(Array.Empty<ReleasedProductInfo>(), returnedProducts, Array.Empty<Guid>());
			}

			public void DeleteProducts(IEnumerable<IDishOrderEntry> deletedEntries)
			{
				var filter = synchronizationClient.GetMaintainedProductsFilter();
				if (filter == null)
					return;

				var deletedProducts = ConsumedProductsSelectionHelper.SelectProductsToDelete(deletedEntries, filter);
				if (deletedProducts.Count == 0)
					return;

				queueEditor.ApplyConsumedProducts(Array.Empty<ReleasedProductInfo>(), Array.Empty<ReturnedProductInfo>(), deletedProducts);
			}

			public Task AddProductBatch(IProduct product, decimal amount, Guid userId)
			{
				// The edit runs on the master, and Execute applies the returned state locally.
				// requestProperties.Create() is part of the expression, so the request carries the
				// ids and revision current when the expression is evaluated.
				return synchronizationClient.Execute(service => service.AddProductBatch(product.Id, amount, userId, requestProperties.Create()));
			}

			public Task EditLastProductBatch(IProduct product, DateTime editTime, decimal newAmount, Guid userId)
			{
				return synchronizationClient.Execute(service => service.EditLastProductBatch(product.Id, editTime, newAmount, userId, requestProperties.Create()));
			}

			public Task WriteoffProduct(IProduct product, decimal amount, Guid userId)
			{
				return synchronizationClient.Execute(service => service.WriteoffProduct(product.Id, amount, userId, requestProperties.Create()));
			}

			public Task EditLastWriteoff(IProduct product, DateTime editTime, decimal newAmount, Guid userId)
			{
				return synchronizationClient.Execute(service => service.EditLastWriteoff(product.Id, editTime, newAmount, userId, requestProperties.Create()));
			}

			public Task WriteoffAll(Guid userId)
			{
				return synchronizationClient.Execute(service => service.WriteoffAll(userId, requestProperties.Create()));
			}

			/// <remarks>Own class to prevent exposure of "OurId" and "ServerId" properties in slave service.</remarks>
			private sealed class RequestPropertiesProvider
			{
				private readonly IServerEntitiesManager serverEntitiesManager;
				private readonly IAgent masterAgent;
				private readonly ITerminal localTerminal;

				public RequestPropertiesProvider(IServerEntitiesManager serverEntitiesManager, IAgent masterAgent, ITerminal localTerminal)
				{
					if (masterAgent == null)
						throw new ArgumentNullException("masterAgent");
					if (localTerminal == null)
						throw new ArgumentNullException("localTerminal");

					this.serverEntitiesManager = serverEntitiesManager;
					this.masterAgent = masterAgent;
					this.localTerminal = localTerminal;
				}

				public IAgent MasterAgent
				{
					get { return masterAgent; }
				}

				public ITerminal LocalTerminal
				{
					get { return localTerminal; }
				}

				/// <summary>
				/// Built fresh for each request, so RmsServerRevision reflects the latest server
				/// entities revision. The master checks ServerId and, for edits, this revision.
				/// </summary>
				public RequestProperties Create()
				{
					return new RequestProperties
					{
						ServerId = MasterAgent.Id,
						ClientId = LocalTerminal.Id,
						RmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision
					};
				}
			}

			/// <summary>
			/// Delivers consumed products through two persisted queues. ClosedQueue is the batch
			/// being sent under ClosedQueueRevision, and OpenQueue gathers items while that send is
			/// in flight. Both live in a ConsumedProductsContainer that is saved after each change,
			/// so a restart resumes delivery.
			/// </summary>
			private sealed class QueueEditor : IDisposable
			{
				private readonly INetworkingService networkingService;
				private readonly IServiceCaller serviceCaller;
				private readonly RequestPropertiesProvider requestProperties;
				private readonly IMainThreadDispatcher mainThreadDispatcher;
				
				private readonly object syncObj = new object();
				/// <summary>
				/// Null until the first consumption or a load; never reset to null afterwards.
				/// </summary>
				private ConsumedProductsContainer container;
				/// <summary>
				/// Once set, new items, retries and send results are ignored.
				/// </summary>
				private bool disposed;

				public QueueEditor(IFrontEntitiesManager frontEntitiesManager,
					INetworkingService networkingService,
					IServiceCaller serviceCaller,
					IMainThreadDispatcher mainThreadDispatcher,
					RequestPropertiesProvider requestProperties)
				{
					if (requestProperties == null)
						throw new ArgumentNullException("requestProperties");

					this.networkingService = networkingService;
					this.serviceCaller = serviceCaller;
					this.mainThreadDispatcher = mainThreadDispatcher;
					this.requestProperties = requestProperties;

					// A closed queue saved before a restart is sent again with its stored
					// revision. If the master had already applied it, its duplicate check ignores
					// it.
					container = frontEntitiesManager.TryGetSingleton<ConsumedProductsContainer>();
					LogContainerInfo(container);
					if (container?.ClosedQueue != null)
						SendConsumedProducts();
				}

				public void Dispose()
				{
					lock (syncObj)
						disposed = true;
				}

				/// <summary>
				/// Appends new items to the open queue's items. When no send is running, the
				/// combined queue becomes the closed queue with a new revision and is sent at once.
				/// </summary>
				public void ApplyConsumedProducts(IReadOnlyCollection<ReleasedProductInfo> releasedProducts, IReadOnlyCollection<ReturnedProductInfo> returnedProducts, IReadOnlyCollection<Guid> deletedProducts)
				{
					if (releasedProducts == null)
						throw new ArgumentNullException("releasedProducts");
					if (returnedProducts == null)
						throw new ArgumentNullException("returnedProducts");
					if (deletedProducts == null)
						throw new ArgumentNullException("deletedProducts");
					if (releasedProducts.Count == 0 && returnedProducts.Count == 0 && deletedProducts.Count == 0)
						throw new ArgumentException("All released, returned and deleted products are empty.");

					lock (syncObj)
					{
						if (disposed)
							return;

						if (container == null)
						{
							container = new ConsumedProductsContainer();
							Log.DebugFormat("Created consumed products container {0}", container.Id);
						}

						var openQueue = container.OpenQueue;
						// Existing items come first, then the new ones. For example, two queued
						// released items plus one new item give three, in that order.
						var newReleasedProducts = (openQueue?.ReleasedProducts ?? Array.Empty<ReleasedProductEntity>()).Concat(releasedProducts.Select(x => new ReleasedProductEntity(x.Id, x.Product, x.Amount)));
						var newReturnedProducts = (openQueue?.ReturnedProducts ?? Array.Empty<ReturnedProductEntity>()).Concat(returnedProducts.Select(x => new ReturnedProductEntity(x.Id, x.Product, x.Amount, x.PrintTime)));
						var newDeletedProducts = (openQueue?.DeletedProducts ?? Array.Empty<Guid>()).Concat(deletedProducts);
						var newOpenQueue = new ConsumedProductsQueue(newReleasedProducts, newReturnedProducts, newDeletedProducts);
						// Note: ServerId is intentionally not provided here
						// because it's unknown when connection to server fails.

						if (container.ClosedQueue != null)
						{
							// Synchronization is currently in progress, preserve new products for later delivery.
							container.OpenQueue = newOpenQueue;
							// While a send is in flight, the new items only go to the open queue;
							// they are sent after the closed one succeeds.
							container.Save();
							return;
						}

						// No synchronization is currently in progress.
						container.ClosedQueue = newOpenQueue;
						// A fresh Guid for each closed queue; it is the request id the master
						// compares with the last one from this terminal.
						container.ClosedQueueRevision = Guid.NewGuid();
						container.Save();
						// The send starts while the lock is held, and the completion handlers take
						// the lock again on another thread.
						SendConsumedProducts();
					}
				}

				/// <summary>
				/// Requires a closed queue and sends its contents once. The continuations then
				/// decide whether to finish, move on to the open queue or retry.
				/// </summary>
				private void SendConsumedProducts()
				{
					if (container == null)
						throw new InvalidOperationException("Container is null.");
					if (container.ClosedQueue == null)
						throw new InvalidOperationException("Closed queue is null.");

					var serverAddress = networkingService.GetAgentAddress(requestProperties.MasterAgent);
					if (serverAddress == null)
					{
						Log.Info("Cannot send consumed products: server has no address");
						// The closed queue stays in place and is retried after
						// RepeatedConnectionDelay.
						ScheduleSendAttempt();
						return;
					}

					var releasedProducts = container.ClosedQueue.ReleasedProducts
						.Select(x => new ReleasedProduct { Id = x.Id, ProductId = x.Product.Id, Amount = x.Amount })
						.ToArray();
					var returnedProducts = container.ClosedQueue.ReturnedProducts
						.Select(x => new ReturnedProduct { Id = x.Id, ProductId = x.Product.Id, Amount = x.Amount, PrintTime = x.PrintTime })
						.ToArray();
					var deletedProducts = container.ClosedQueue.DeletedProducts.ToArray();
					var sendTask = serviceCaller.CallRemoteService<IRemoteProductStocksServiceProxy>(serverAddress, service =>
					    service.ApplyConsumedProducts(releasedProducts, returnedProducts, deletedProducts, container.ClosedQueueRevision, requestProperties.Create()));
					// OnlyOnRanToCompletion and OnlyOnFaulted select which continuation runs; a
					// canceled call runs neither.
					sendTask
						.ContinueWith(ConsumedProductsSendCompleted, TaskContinuationOptions.OnlyOnRanToCompletion)
						.RethrowExceptionToMainThread(mainThreadDispatcher);
					sendTask
						.ContinueWith(x => ConsumedProductsSendFailed(x.Exception, serverAddress), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default)
						.RethrowExceptionToMainThread(mainThreadDispatcher);
				}

				/// <summary>
				/// After the delay it resends the same closed queue with the same revision, unless
				/// the editor was disposed meanwhile.
				/// </summary>
				private void ScheduleSendAttempt()
				{
					Task.Delay(RepeatedConnectionDelay).ContinueWith(_ =>
					{
						lock (syncObj)
						{
							if (disposed)
								return;
							SendConsumedProducts();
						}
					});
				}

				/// <summary>
				/// On success the closed queue is dropped, or replaced by the open queue with a new
				/// revision and sent at once. Items are therefore delivered in the order they were
				/// queued.
				/// </summary>
				private void ConsumedProductsSendCompleted(Task task)
				{
					lock (syncObj)
					{
						if (disposed)
							return;
						if (container == null)
							throw new InvalidOperationException("Container is null.");
						if (container.ClosedQueue == null)
							throw new InvalidOperationException("Closed queue is null.");

						Log.DebugFormat("Sent {0} released and {1} returned products with revision {2}",
							container.ClosedQueue.ReleasedProductsCount, container.ClosedQueue.ReturnedProductsCount, container.ClosedQueueRevision);
						
						if (container.OpenQueue == null)
						{
							container.ClosedQueue = null;
							container.Save();
						}
						else
						{
							container.ClosedQueue = container.OpenQueue;
							container.ClosedQueueRevision = Guid.NewGuid();
							container.OpenQueue = null;
							container.Save();
							SendConsumedProducts();
						}
					}
				}

				/// <summary>
				/// Unwraps the single inner exception and retries on connection faults. An address
				/// is invalidated when it led to the wrong server or could not be reached.
				/// ServiceUnavailable keeps the address, since the addressed master itself
				/// answered.
				/// </summary>
				private void ConsumedProductsSendFailed(AggregateException ae, string serverAddress)
				{
					var exception = GetSingleInnerExceptionOrThrow(ae, Log);

					lock (syncObj)
					{
						if (disposed)
							return;
						if (exception is OperationFaultException<ServerIdMismatch> mismatch)
						{
							Log.WarnFormat("Cannot send consumed products: wrong destination ({0})", mismatch.Detail.ActualServerId);
							networkingService.InvalidateAgentAddress(requestProperties.MasterAgent, serverAddress);
							ScheduleSendAttempt();
							return;
						}
						if (exception is OperationFaultException<ServiceUnavailable> unavailable)
						{
							Log.InfoFormat("Cannot send consumed products: {0}", unavailable.Reason);
							ScheduleSendAttempt();
							return;
						}
						if (exception is BrarovoCommunicationException || exception is TimeoutException)
						{
							Log.DebugFormat("Cannot send consumed products: {0}", exception.Message);
							networkingService.InvalidateAgentAddress(requestProperties.MasterAgent, serverAddress);
							ScheduleSendAttempt();
							return;
						}
						// Other exceptions are rethrown and leave the closed queue in place.
						throw ExceptionHelper.PrepareForRethrow(exception);
					}
				}

				/// <summary>
				/// Logs the released and returned counts of both queues when the container is
				/// loaded.
				/// </summary>
				private static void LogContainerInfo(ConsumedProductsContainer container)
				{
					if (container == null)
					{
						Log.Debug("Consumed products queue doesn't exist");
						return;
					}
					var closedQueue = container.ClosedQueue;
					var openQueue = container.OpenQueue;
					var closedQueueInfo = closedQueue == null
						? "closed queue is empty"
						: string.Format("{0} released and {1} returned items in closed queue", closedQueue.ReleasedProductsCount, closedQueue.ReturnedProductsCount);
					var openQueueInfo = openQueue == null
						? "open queue is empty"
						: string.Format("{0} released and {1} returned items in open queue", openQueue.ReleasedProductsCount, openQueue.ReturnedProductsCount);
					Log.Debug(string.Format("Consumed products queue loaded: {0}, {1}, current revision: {2} ({3})", closedQueueInfo, openQueueInfo, container.ClosedQueueRevision, container.Id));
				}
			}

			/// <summary>
			/// Mirrors the master's stock matrix. A state synchronization client polls
			/// GetProductStocks and applies newer revisions, while manual edits call the master
			/// directly and apply the returned state.
			/// </summary>
			private sealed class SynchronizationClient : IDisposable
			{
				private readonly object syncObj = new object();
				/// <summary>
				/// Canceled on Dispose. ApplyUpdates and the filter check it and stop using the
				/// container.
				/// </summary>
				private readonly CancellationTokenSource cts = new CancellationTokenSource();
				private readonly IEntitiesManager entitiesManager;
				private readonly IServerEntitiesManager serverEntitiesManager;
				private readonly IServiceCaller serviceCaller;
				private readonly INetworkingService networkingService;
				private readonly ISerializationService serializationService;
				private readonly RequestPropertiesProvider requestProperties;
				private readonly IDisposable synchronizationClient;
				/// <summary>
				/// The persisted local copy. It is null until the first state arrives, unless one
				/// was loaded at start.
				/// </summary>
				private ProductStocksContainer container;

				public SynchronizationClient(IEntitiesManager entitiesManager, IServerEntitiesManager serverEntitiesManager, IFrontEntitiesManager frontEntitiesManager, IServiceCaller serviceCaller, INetworkingService networkingService, ILocalDevicesService localDevicesService, IRmsEntitiesExchangeService rmsEntitiesExchangeService, ISerializationService serializationService, RequestPropertiesProvider requestProperties, IHostApplicationLifetime hostApplicationLifetime, IGroup masterGroup)
				{
					if (requestProperties == null)
						throw new ArgumentNullException("requestProperties");
					if (masterGroup == null)
						throw new ArgumentNullException("masterGroup");

					this.entitiesManager = entitiesManager;
					this.serverEntitiesManager = serverEntitiesManager;
					this.serviceCaller = serviceCaller;
					this.networkingService = networkingService;
					this.serializationService = serializationService;
					this.requestProperties = requestProperties;
					container = frontEntitiesManager.TryGetSingleton<ProductStocksContainer>();
					var containerInfo = container != null ? container.Id.ToString() : "no stocks container";
					Log.DebugFormat("Slave terminal is “{0}” ({1}), current revision {2} ({3}). Starting synchronization with “{4}” ({5}) from group “{6}” ({7})",
						requestProperties.LocalTerminal.FriendlyName, requestProperties.LocalTerminal.Id, CurrentRevision, containerInfo,
						requestProperties.MasterAgent.Name, requestProperties.MasterAgent.Id, masterGroup.Name, masterGroup.Id);

					var synchronizationClientBehaviour = new SynchronizationClientBehaviour(ApplyUpdates);
					// Polls only the master agent, starting from revision 0, and hands the
					// responses to ApplyUpdates through the behaviour.
					synchronizationClient = new StateSynchronizationClient<IRemoteProductStocksService, ProductStocksResponse, int>(Observable.Return(requestProperties.MasterAgent.AsSequence()), synchronizationClientBehaviour, Log, networkingService, serviceCaller, localDevicesService, rmsEntitiesExchangeService, serverEntitiesManager, hostApplicationLifetime);
				}

				public void Dispose()
				{
					lock (syncObj)
					{
						cts.Cancel();
						synchronizationClient.Dispose();
					}
				}

				private CancellationToken CancellationToken
				{
					get { return cts.Token; }
				}

				public Func<IProduct, bool> GetMaintainedProductsFilter()
				{
					lock (syncObj)
					{
						if (CancellationToken.IsCancellationRequested)
							return null; // service has already been disposed
						if (container == null)
							return null; // service is not ready yet, don't fail until connection is established

						// Builds a product set from the current matrix. The returned delegate
						// checks against that set and does not follow later updates.
						return container.ProductStocks.Stocks.Where(productStock => productStock != null).ToHashSet(productStock => productStock.Product).Contains;
					}
				}

				/// <summary>
				/// The address lookup runs on the caller's thread and throws
				/// ServerConnectionException directly when the master has no address. The call
				/// itself runs on the thread pool, and its task faults with the mapped exception.
				/// </summary>
				public Task Execute(Expression<Func<IRemoteProductStocksService, ProductStocksResponse>> func)
				{
					var serverAddress = networkingService.GetAgentAddress(requestProperties.MasterAgent);
					if (serverAddress == null)
					{
						throw new ServerConnectionException("Master agent “{0}” ({1}) has no address.", requestProperties.MasterAgent.Name, requestProperties.MasterAgent.Id);
					}

					return Task.Run(async () =>
					{
						try
						{
							// No cancellation token is passed, so Dispose does not stop a call in
							// progress; ApplyUpdates drops the result after disposal.
							var response = await serviceCaller.CallRemoteService<IRemoteProductStocksService, ProductStocksResponse>(
								serverAddress, func, default(CancellationToken));
							// Shows the edit's result locally without waiting for the next poll.
							// The revision check makes a later poll of the same state a no-op.
							ApplyUpdates(response);
						}
						catch (OperationFaultException<ServiceUnavailable> exception)
						{
							// A wrong or unavailable master is reported as
							// ServerConnectionException, like a communication failure.
							throw new ServerConnectionException(exception.Message, exception);
						}
						catch (OperationFaultException<ServerIdMismatch> exception)
						{
							throw new ServerConnectionException(exception.Message, exception);
						}
						catch (OperationFaultException<ProductNotMaintainedFault>)
						{
							// Fault details are turned back into the exceptions the master threw,
							// so local and remote callers see the same exception types.
							throw new ProductNotMaintainedException();
						}
						catch (OperationFaultException<ExpiredBatchEditFault>)
						{
							throw new ExpiredBatchEditException();
						}
						catch (OperationFaultException<ExpiredWriteoffEditFault>)
						{
							throw new ExpiredWriteoffEditException();
						}
						catch (OperationFaultException<NotEnoughProductAmountFault> exception)
						{
							throw new NotEnoughProductAmountException(exception.Reason, exception.Detail.AvailableAmount);
						}
						catch (OperationFaultException<InvalidCookingPlaceTypeSettingsFault> exception)
						{
							// Ids carried in the fault are resolved against the local server
							// entities to rebuild the exception.
							var product = serverEntitiesManager.Get<IProduct>(exception.Detail.ProductId);
							throw new InvalidCookingPlaceTypeSettingsException(product);
						}
						catch (OperationFaultException<InvalidCookingPlaceMapSettingsFault> exception)
						{
							var product = serverEntitiesManager.Get<IProduct>(exception.Detail.ProductId);
							var group = serverEntitiesManager.Get<IGroup>(exception.Detail.GroupId);
							var cookingPlaceType = serverEntitiesManager.Get<ICookingPlaceType>(exception.Detail.CookingPlaceTypeId);
							throw new InvalidCookingPlaceMapSettingsException(product, group, cookingPlaceType);
						}
						catch (OperationFaultException<InvalidCookingPlaceStoreSettingsFault> exception)
						{
							var product = serverEntitiesManager.Get<IProduct>(exception.Detail.ProductId);
							var cookingPlace = serverEntitiesManager.Get<IRestaurantSection>(exception.Detail.CookingPlaceId);
							throw new InvalidCookingPlaceStoreSettingsException(product, cookingPlace);
						}
						catch (BrarovoCommunicationException exception)
						{
							throw new ServerConnectionException(exception.Message, exception);
						}
						catch (TimeoutException exception)
						{
							throw new ServerConnectionException(exception.Message, exception);
						}
					});
				}

				/// <summary>
				/// Applies a newer state from a poll or an edit response. It deserializes the
				/// matrix, creates or updates the container, copies the revision and client
				/// revisions, and saves.
				/// </summary>
				private void ApplyUpdates(ProductStocksResponse response)
				{
					if (response == null)
						throw new ArgumentNullException("response");

					lock (syncObj)
					{
						if (CancellationToken.IsCancellationRequested)
							return;
						// For example, after an edit response has set the local revision to 8, a
						// poll answer with revision 7 arriving later is skipped.
						if (response.Revision <= CurrentRevision)
							return; // concurrent updates, skip outdated ones

						var context = new DeserializationContext(entitiesManager, false, false);
						var productStocks = serializationService.FromXml<ProductStocksMatrix>(response.SerializedProductStocks, context);

						if (container == null)
						{
							container = new ProductStocksContainer(productStocks);
							Log.DebugFormat("Created stocks container {0}", container.Id);
						}
						else
						{
							container.ProductStocks = productStocks;
						}
						container.Revision = response.Revision;
						container.ClientRevisions = response.ClientRevisions;
						container.Save();
						Log.DebugFormat("Received revision {0}", response.Revision);
					}
				}

				private int CurrentRevision
				{
					// 0 when no container exists, matching GetInitialRevision. Any master revision
					// starts at 1, so it is always newer.
					get { return container?.Revision ?? 0; }
				}

				/// <summary>
				/// Adapts the generic synchronization client. Each poll calls GetProductStocks with
				/// the client's revision, and each received state goes to ApplyUpdates; its
				/// revision is then the client's revision for the next poll.
				/// </summary>
				private sealed class SynchronizationClientBehaviour : StateSynchronizationClient<IRemoteProductStocksService, ProductStocksResponse, int>.IClientBehaviour, StateSynchronizationClient<IRemoteProductStocksService, ProductStocksResponse, int>.IRmsRevisionDependent
				{
					private readonly Action<ProductStocksResponse> applyUpdates;

					public SynchronizationClientBehaviour(Action<ProductStocksResponse> applyUpdates)
					{
						if (applyUpdates == null)
							throw new ArgumentNullException("applyUpdates");
						this.applyUpdates = applyUpdates;
					}

					public ProductStocksResponse Method(IRemoteProductStocksService service, RequestProperties requestProperties, int clientRevision)
					{
						return service.GetProductStocks(clientRevision, requestProperties);
					}

					public int HandleStateChange(IAgent server, ProductStocksResponse state, ILog log)
					{
						applyUpdates(state);
						return state.Revision;
					}

					public int GetInitialRevision()
					{
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// Operations both roles implement. The outer service forwards local calls to whichever
		/// role is active.
		/// </summary>
		private interface IProductStocksServiceRole : IDisposable
		{
			void ReleaseProducts(IEnumerable<IProductOrderItemBuilder> orderItems);
			void ReturnProducts(IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime);
			void DeleteProducts(IEnumerable<IDishOrderEntry> deletedEntries);
			Task AddProductBatch(IProduct product, decimal amount, Guid userId);
			Task EditLastProductBatch(IProduct product, DateTime editTime, decimal newAmount, Guid userId);
			Task WriteoffProduct(IProduct product, decimal amount, Guid userId);
			Task EditLastWriteoff(IProduct product, DateTime editTime, decimal newAmount, Guid userId);
			Task WriteoffAll(Guid userId);
		}
	}
}
