/*
 * Keeps one connection per available server and pulls synchronized state of type TState from each.
 * The client subscribes to an observable of server lists, and on each change it disposes
 * connections to servers that are gone and opens connections to new ones, all under one lock. Each
 * ServerConnection starts its first remote call on the thread pool when it is created. After a
 * call it reschedules itself after a fixed delay. A linked cancellation token stops every
 * connection when the application stops or the client is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Microsoft.Extensions.Hosting;

namespace Brarovo.CashServer.Sync
{
	internal sealed partial class StateSynchronizationClient<TService, TState, TRevision> : IDisposable
		where TService : class
	{
		/// <summary>
		/// Supplies the per-state logic: Method fetches state for a client revision,
		/// HandleStateChange applies it and returns the revision to send next, and
		/// GetInitialRevision seeds each new connection.
		/// </summary>
		public interface IClientBehaviour
		{
			TState Method(TService service, RequestProperties requestProperties, TRevision clientRevision);
			TRevision HandleStateChange(IAgent server, TState state, ILog log);
			TRevision GetInitialRevision();
		}

		private readonly IHostApplicationLifetime hostApplicationLifetime;
		private readonly ILog log;
		private readonly INetworkingService networkingService;
		private readonly IServiceCaller serviceCaller;
		private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
		private readonly IServerEntitiesManager serverEntitiesManager;
		private readonly IClientBehaviour clientBehaviour;
		private readonly Guid clientId;
		private readonly IDisposable subscription;
		/// <summary>
		/// Guards serverConnections and disposed against races between Dispose and the subscription
		/// callback.
		/// </summary>
		private readonly object syncObj = new object();
		private readonly List<ServerConnection> serverConnections = new List<ServerConnection>();
		private readonly CancellationTokenSource cancellationTokenSource;
		private bool disposed;

		public StateSynchronizationClient(IObservable<IEnumerable<IAgent>> availableServers, IClientBehaviour clientBehaviour, ILog log, INetworkingService networkingService, IServiceCaller serviceCaller, ILocalDevicesService localDevicesService, IRmsEntitiesExchangeService rmsEntitiesExchangeService, IServerEntitiesManager serverEntitiesManager, IHostApplicationLifetime applicationLifetime)
		{
			if(availableServers == null) {
				throw new ArgumentNullException("availableServers");
			}
			if(clientBehaviour == null) {
				throw new ArgumentNullException("clientBehaviour");
			}
			if(log == null) {
				throw new ArgumentNullException("log");
			}

			this.clientBehaviour = clientBehaviour;
			this.log = log;
			this.networkingService = networkingService;
			this.serviceCaller = serviceCaller;
			this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
			this.serverEntitiesManager = serverEntitiesManager;
			hostApplicationLifetime = applicationLifetime;

			// Cancelled either by application shutdown or by Dispose, and its token is handed to
			// every connection to stop pending delays and calls.
			cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(applicationLifetime.ApplicationStopping);
			clientId = localDevicesService.LocalTerminal.Id;
			// Subscribed last, after all fields including clientId are set, because the callback
			// builds connections from them.
			subscription = availableServers.Subscribe(UpdateServerConnections);

			log.DebugFormat("Synchronization client for “{0}” started", typeof(TState).Name);
		}

		public void Dispose()
		{
			lock(syncObj) {
				if(disposed) {
					return;
				}
				// Cancellation comes before disposing connections so scheduled retries stop, and
				// the token source is disposed only after nothing else uses it.
				cancellationTokenSource.Cancel();
				subscription.Dispose();
				serverConnections.DisposeItems();
				cancellationTokenSource.Dispose();
				log.DebugFormat("Synchronization client for \"{0}\" disposed", typeof(TState).Name);
				disposed = true;
			}
		}

		private void UpdateServerConnections(IEnumerable<IAgent> availableServersSource)
		{
			if(availableServersSource == null) {
				throw new ArgumentNullException("availableServersSource");
			}

			lock(syncObj) {
				if(disposed) {
					return;
				}

				var availableServerAgents = availableServersSource.ToHashSetImplicit();
				// Returns with no logging or changes when the agent set matches the current
				// connections, as judged by the agents' equality.
				if(availableServerAgents.SetEquals(serverConnections.Select(connection => connection.Agent))) {
					return;
				}

				LogAvailableServers(availableServerAgents);

				// Iterates over a copy because connections are removed in the loop; removing each
				// kept agent from the set leaves only new agents, for example current {A, B} and
				// available {B, C} disposes A, keeps B and leaves {C} to connect.
				foreach(var serverConnection in serverConnections.ToList()) {
					if(!availableServerAgents.Remove(serverConnection.Agent)) {
						serverConnection.Dispose();
						serverConnections.Remove(serverConnection);
					}
				}

				// Each new connection starts its first remote call from its constructor.
				availableServerAgents
					.Select(agent =>
						new ServerConnection(
							agent, clientId, clientBehaviour, log,
							networkingService, serviceCaller, rmsEntitiesExchangeService,
							serverEntitiesManager, cancellationTokenSource.Token))
					.ForEach(serverConnections.Add);
			}
		}

		private void LogAvailableServers(ICollection<IAgent> availableServerAgents)
		{
			if(availableServerAgents == null) {
				throw new ArgumentNullException("availableServerAgents");
			}

			if(availableServerAgents.Count == 0) {
				log.Debug("There are no available servers");
			}
			else {
				// Produces a header such as "Available servers (2):" followed by one "- id (name)
				// address, address" line per agent.
				log.DebugFormat(
					"Available servers ({0}):{1}{2}",
					availableServerAgents.Count,
					Environment.NewLine,
					availableServerAgents
						.Select(agent =>
							string.Format(
								"- {0} ({1}) {2}",
								agent.Id,
								agent.Name,
								agent.Addresses.Join(", ")))
						.Join(Environment.NewLine));
			}
		}

		private sealed partial class ServerConnection : IDisposable
		{
			private readonly Guid clientId;
			private readonly IClientBehaviour clientBehaviour;
			private readonly ILog log;
			private readonly INetworkingService networkingService;
			private readonly IServiceCaller serviceCaller;
			private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
			private readonly IServerEntitiesManager serverEntitiesManager;
			private readonly CancellationToken cancellationToken;
			private readonly object syncObj = new object();
			/// <summary>
			/// Revision sent to the server on the next call, starting from the behaviour's initial
			/// revision.
			/// </summary>
			private TRevision revision;
			/// <summary>
			/// Type of the last logged exception, used to suppress consecutive repeats of the same
			/// failure.
			/// </summary>
			private Type lastExceptionType;
			private bool disposed;

			public ServerConnection(IAgent agent, Guid clientId, IClientBehaviour clientBehaviour, ILog log, INetworkingService networkingService, IServiceCaller serviceCaller, IRmsEntitiesExchangeService rmsEntitiesExchangeService, IServerEntitiesManager serverEntitiesManager, CancellationToken cancellationToken)
			{
				if(agent == null) {
					throw new ArgumentNullException("agent");
				}
				if(clientBehaviour == null) {
					throw new ArgumentNullException("clientBehaviour");
				}
				if(log == null) {
					throw new ArgumentNullException("log");
				}

				Agent = agent;
				this.clientId = clientId;
				this.clientBehaviour = clientBehaviour;
				this.log = log;
				this.networkingService = networkingService;
				this.serviceCaller = serviceCaller;
				this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
				this.serverEntitiesManager = serverEntitiesManager;
				this.cancellationToken = cancellationToken;

				revision = clientBehaviour.GetInitialRevision();

				// The token is passed so a call not yet started is skipped if cancellation already
				// happened.
				Task.Run(() => ExecuteIfNotDisposed(CallRemoteService), cancellationToken);
			}

			public IAgent Agent { get; }

			/// <summary>
			/// Only sets the flag: an action already running under the lock finishes, and later
			/// scheduled attempts see the flag and return.
			/// </summary>
			public void Dispose()
			{
				if (disposed) {
					return;
				}
				lock(syncObj)
				{
					disposed = true;
				}
			}

			private void ExecuteIfNotDisposed(Action action)
			{
				if(action == null) {
					throw new ArgumentNullException("action");
				}

				// Checked before taking the lock, and the lock keeps at most one call per
				// connection running at a time.
				if(disposed || cancellationToken.IsCancellationRequested) {
					return;
				}

				lock(syncObj) {
					action();
				}
			}

			private void Log(Action<string> write, Exception exception, string messageFormat, params object[] args)
			{
				var message = string.Format(messageFormat, args);
				var exceptionType = exception.GetType();
				// For example, two timeouts in a row log once, a different exception type then
				// logs, and a timeout after that logs again.
				if(exceptionType == lastExceptionType) {
					return;
				}
				lastExceptionType = exceptionType;
				write(message);
			}

			private void ScheduleRemoteServiceCallAttempt()
			{
				// Retries after RemoteServiceBase.RepeatCallDelay; a cancelled token skips the
				// continuation, and ExecuteIfNotDisposed checks disposal again.
				Task.Delay(RemoteServiceBase.RepeatCallDelay, cancellationToken)
					.ContinueWith(_ => ExecuteIfNotDisposed(CallRemoteService), cancellationToken);
			}

			private RequestProperties CollectRequestProperties()
			{
				// RmsServerRevision is sent only for behaviours that implement
				// IRmsRevisionDependent and is null for all others.
				return new RequestProperties {
					ClientId = clientId,
					ServerId = Agent.Id,
					RmsServerRevision = clientBehaviour is IRmsRevisionDependent ? serverEntitiesManager.EntitiesUpdateRevision : null,
				};
			}
		}
	}
}
