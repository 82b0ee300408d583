/*
 * Registers inter-process services in a dependency injection container, keyed by the simple name
 * of each contract type, and records every implementation name and contract key it registers. When
 * IPC loggers are on, each implementation is built by a factory that logs before and after
 * construction. The redirected variants also register the contract as a proxy from
 * RemoteServiceProxy.Decorate, which wraps the raw implementation, while the remote variants
 * expose the implementation directly. RegisterServiceStopLoggers adds a hosted service that holds
 * the same name list, so it logs every recorded name when the host stops, including names added
 * after it was registered.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Sync
{
	internal sealed class ServiceLocator : IServiceLocator
	{
		/// <summary>
		/// Set once at construction; when true, every Register method builds its implementation
		/// through a logging factory instead of a plain type registration.
		/// </summary>
		private readonly bool useIpcLoggers;
		/// <summary>
		/// Shared by reference with ServiceStopLogger rather than copied, so names added after
		/// RegisterServiceStopLoggers still appear in the stop log.
		/// </summary>
		private readonly List<string> serviceNames;

		private static ILog Log => ServiceLocatorLog.Instance;

		public ServiceLocator(bool useIpcLoggers)
		{
			this.useIpcLoggers = useIpcLoggers;
			RemoteContracts = new List<string>();
			serviceNames = new List<string>();
		}

		/// <summary>
		/// Holds one contract key per Register call, in call order; repeated registrations add
		/// repeated entries.
		/// </summary>
		public List<string> RemoteContracts { get; }

		internal void RegisterServiceStopLoggers(IServiceCollection services)
		{
			var composite = new ServiceStopLogger(serviceNames);
			// The factory returns the one instance created here, so the container never constructs
			// its own ServiceStopLogger.
			services.AddHostedService(_ => composite);
		}

		internal void RegisterRedirectedService<TService, TImplementation>(IServiceCollection container, bool wrapFaultExceptions)
			where TService : class, IIpcService
			where TImplementation : class, TService
		{
			// The key is the contract's short type name, for example "IFooService" with no
			// namespace; the same string is used for the keyed registration, the proxy lookup and
			// RemoteContracts.
			var serviceKey = typeof(TService).Name;
			var serviceName = typeof(TImplementation).Name;

			if (useIpcLoggers) {
				container.AddKeyedSingleton<IIpcService>(serviceKey,
					(provider, _) =>
					{
						Log.InfoFormat("Creating service {0}", serviceName);
						// ActivatorUtilities fills constructor parameters from the provider, so
						// the implementation type does not need its own registration.
						TImplementation service = ActivatorUtilities.CreateInstance<TImplementation>(provider);
						Log.InfoFormat("Created service {0}", serviceName);
						return service;
					});
			}
			else {
				container.AddKeyedSingleton<IIpcService, TImplementation>(serviceKey);
			}
			// Resolving TService yields the decorating proxy, and the raw implementation is
			// reachable only through the keyed IIpcService entry passed in as the proxy's inner
			// target.
			container.AddSingleton<TService>(provider =>
				RemoteServiceProxy<TService>.Decorate(
					provider.GetRequiredService<IMainCashService>(),
					provider.GetRequiredService<INetworkingService>(),
					provider.GetRequiredService<IConfigService>(),
					provider.GetRequiredService<IServiceCaller>(),
					provider.GetRequiredService<IServiceLocator>(),
					provider.GetRequiredService<IHostApplicationLifetime>(),
					wrapFaultExceptions,
					provider.GetRequiredKeyedService<IIpcService>(serviceKey) as TService)
				);

			serviceNames.Add(serviceName);
			RemoteContracts.Add(serviceKey);
		}

		/// <summary>
		/// The implementation serves the local contract TService directly, and a proxy wraps the
		/// remote contract TRemoteService around that same singleton instance.
		/// </summary>
		internal void RegisterRedirectedService<TService, TRemoteService, TImplementation>(IServiceCollection container, bool wrapFaultExceptions)
			where TService : class, IIpcService
			where TRemoteService : class, IIpcService
			where TImplementation : class, TService, TRemoteService
		{
			var remoteServiceKey = typeof(TRemoteService).Name;
			var serviceName = typeof(TImplementation).Name;

			if(useIpcLoggers) {
				container.AddSingleton<TService>(provider =>
					{
						Log.InfoFormat("Creating service {0}", serviceName);
						TImplementation service = ActivatorUtilities.CreateInstance<TImplementation>(provider);
						Log.InfoFormat("Created service {0}", serviceName);
						return service;
					});
			}
			else {
				container.AddSingleton<TService, TImplementation>();
			}
			// The keyed entry forwards to the TService singleton, so callers by key and by
			// TService share one instance.
			container.AddKeyedSingleton<IIpcService>(remoteServiceKey, (provider, _) => provider.GetService<TService>());

			// The cast of the TService instance to TRemoteService works because the constraints
			// require TImplementation to implement both contracts.
			container.AddSingleton<TRemoteService>(provider =>
				RemoteServiceProxy<TRemoteService>.Decorate(
					provider.GetRequiredService<IMainCashService>(),
					provider.GetRequiredService<INetworkingService>(),
					provider.GetRequiredService<IConfigService>(),
					provider.GetRequiredService<IServiceCaller>(),
					provider.GetRequiredService<IServiceLocator>(),
					provider.GetRequiredService<IHostApplicationLifetime>(),
					wrapFaultExceptions,
					provider.GetRequiredService<TService>() as TRemoteService)
				);

			serviceNames.Add(serviceName);
			RemoteContracts.Add(remoteServiceKey);
		}

		/// <summary>
		/// Registers the implementation under its contract key with no proxy, so TService resolves
		/// straight to the keyed instance.
		/// </summary>
		internal void RegisterRemoteService<TService, TImplementation>(IServiceCollection services)
			where TService : class, IIpcService
			where TImplementation : class, TService
		{
			var serviceKey = typeof(TService).Name;
			var serviceName = typeof(TImplementation).Name;
			// Registration order does not matter here: the lambda resolves the keyed entry only
			// when TService is first requested.
			services.AddSingleton<TService>(provider => provider.GetKeyedService<IIpcService>(serviceKey) as TService);

			if(useIpcLoggers) {
				services.AddKeyedSingleton<IIpcService>(serviceKey,
					(provider, _) =>
					{
						Log.InfoFormat("Creating service {0}", serviceName);
						TImplementation remoteService = ActivatorUtilities.CreateInstance<TImplementation>(provider);
						Log.InfoFormat("Created service {0}", serviceName);
						return remoteService;
					});
			}
			else {
				services.AddKeyedSingleton<IIpcService, TImplementation>(serviceKey);
			}

			serviceNames.Add(serviceName);
			RemoteContracts.Add(serviceKey);
		}

		/// <summary>
		/// One implementation instance becomes reachable as TService, as TRemoteService and as the
		/// keyed IIpcService under the remote contract's name.
		/// </summary>
		internal void RegisterRemoteService<TService, TRemoteService, TImplementation>(IServiceCollection services)
			where TService : class, IIpcService
			where TRemoteService : class, IIpcService
			where TImplementation : class, TService, TRemoteService
		{
			var remoteServiceKey = typeof(TRemoteService).Name;
			var serviceName = typeof(TImplementation).Name;

			if (useIpcLoggers) {
				services.AddSingleton<TService>(provider =>
				{
					Log.InfoFormat("Creating service {0}", serviceName);
					TImplementation service = ActivatorUtilities.CreateInstance<TImplementation>(provider);
					Log.InfoFormat("Created service {0}", serviceName);
					return service;
				});
			}
			else {
				services.AddSingleton<TService, TImplementation>();
			}
			// The lambda's return type makes this a TRemoteService registration that reuses the
			// TService singleton.
			services.AddSingleton(provider => provider.GetService<TService>() as TRemoteService);
			services.AddKeyedSingleton<IIpcService>(remoteServiceKey, (provider, _) => provider.GetService<TRemoteService>());

			serviceNames.Add(serviceName);
			RemoteContracts.Add(remoteServiceKey);
		}

		/// <summary>
		/// Does nothing at start, and at stop logs one line per recorded service name in
		/// registration order.
		/// </summary>
		private sealed class ServiceStopLogger : IHostedService
		{
			private readonly List<string> serviceNames;

			public ServiceStopLogger(List<string> serviceNames)
			{
				this.serviceNames = serviceNames;
			}

			public Task StartAsync(CancellationToken ct) => Task.CompletedTask;

			public Task StopAsync(CancellationToken ct)
			{
				foreach(var serviceName in serviceNames) {
					Log.InfoFormat("Service {0} stopped", serviceName);
				}
				return Task.CompletedTask;
			}
		}
	}
}
