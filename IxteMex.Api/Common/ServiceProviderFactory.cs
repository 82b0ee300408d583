/*
 * Builds a service provider for each plug-in across all supported plug-in API versions, and
 * exposes shared host services. Type initialization completes before the class's static fields are
 * read, and during it the Unit fields run the six version registration methods in declaration
 * order. Each method adds one notifications provider to notificationsProviders and five entries to
 * serviceFactories; every entry is flagged by whether only API plug-ins get it and whether it is
 * internal. CreateInnerPluginsServiceProvider and CreateApiPluginsServiceProvider later filter the
 * entries by those flags and run each remaining one against a fresh SerializableServiceProvider.
 * The shared services are built lazily on first read, and ApiExtensionsService receives the
 * providers list that registration collected.
 */
extern alias IxteMexApiV7;
extern alias IxteMexApiV8;
extern alias IxteMexApiV9;
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview1;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Runtime.Remoting;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using IxteMex.Api;
using IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Licensing;
using IxteMex.Api.Management;
using IxteMex.Api.Print;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10;
using IxteMex.Api.V10Preview1;
using IxteMex.Api.V10Preview2;
using IxteMex.Api.V7;
using IxteMex.Api.V8;
using IxteMex.Api.V9;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Common;

namespace IxteMex.Api.Common
{
	/// <summary>
	/// Фабрика поставщиков сервисов API плагинов.
	/// </summary>
	public static class ServiceProviderFactory
	{
		/// <summary>
		/// The default thread-safe mode of Lazy runs GetPluginsDirectoryPath once, on the first
		/// read of PluginsPath, and returns that cached string afterwards.
		/// </summary>
		private static readonly Lazy<string> PluginsPathInternal = new Lazy<string>(GetPluginsDirectoryPath);

		/// <summary>
		/// Путь к директории с плагинами.
		/// </summary>
		public static string PluginsPath
		{
			get { return PluginsPathInternal.Value; }
		}

		/// <summary>
		/// Filled only by RegisterServiceFactory during type initialization, with six versions of
		/// five entries each: 30 entries. It needs no initializer because the register methods
		/// create the list. An initializer placed below the Unit fields would run after them and
		/// drop every registration.
		/// </summary>
		private static List<ApiServiceFactory> serviceFactories;
		/// <summary>
		/// Holds one provider per API version, six in all, in registration order, and is handed to
		/// ApiExtensionsService when that service is first built.
		/// </summary>
		private static List<INotificationsProvider> notificationsProviders;

		/// <summary>
		/// The lambda reads notificationsProviders when Value is first evaluated, not when this
		/// field is initialized, so it sees the list after the registration fields below have
		/// filled it.
		/// </summary>
		private static readonly LazyObject<ApiExtensionsService> ApiExtensionsService =
			new LazyObject<ApiExtensionsService>(() => new ApiExtensionsService(notificationsProviders));

		private static readonly LazyObject<DevicesService> DevicesService =
			new LazyObject<DevicesService>(() => new DevicesService());

		private static readonly LazyObject<ExternalOperationsService> ExternalOperationsInternal =
			new LazyObject<ExternalOperationsService>(() => new ExternalOperationsService());

		private static readonly LazyObject<ExternalNotificationsService> ExternalNotificationsInternal =
			new LazyObject<ExternalNotificationsService>(() => new ExternalNotificationsService());

		internal static readonly LazyObject<PrinterService> PrinterService =
			new LazyObject<PrinterService>(() => new PrinterService());

		/// <summary>
		/// Static field initializers run in textual order, so registration goes V10Preview1,
		/// V10Preview2, V10, V7, V8, V9. serviceFactories keeps that order, and each built provider
		/// receives its services in that sequence. The Unit values are never read; these fields
		/// only make each method run once.
		/// </summary>
		private static readonly Unit InitializedV10Preview1 = RegisterV10Preview1ServiceFactories();
		private static readonly Unit InitializedV10Preview2 = RegisterV10Preview2ServiceFactories();
		private static readonly Unit InitializedV10 = RegisterV10ServiceFactories();
		private static readonly Unit InitializedV7 = RegisterV7ServiceFactories();
		private static readonly Unit InitializedV8 = RegisterV8ServiceFactories();
		private static readonly Unit InitializedV9 = RegisterV9ServiceFactories();

		/// <summary>
		/// Checks its inputs, then wraps the factory in an action that registers the result under
		/// typeof(TInterface), so plug-ins look the service up by its versioned interface rather
		/// than by the concrete class. The factory runs again for every provider built, giving each
		/// one a new instance. The MarshalByRefObject constraint lets instances be handed out by
		/// reference across remoting.
		/// </summary>
		private static void RegisterServiceFactory<TService, TInterface>(Func<ApiServiceFactoryParams, TService> factory, bool apiPluginsOnly = true, bool isInternal = false)
			where TService : MarshalByRefObject, TInterface
		{
			if (factory == null) {
				throw new ArgumentNullException("factory");
			}
			// Because this runs inside a static initializer, a non-interface key surfaces as a
			// TypeInitializationException on the first use of the class.
			if (!typeof(TInterface).IsInterface) {
				throw new NotSupportedException("Service type must be an interface");
			}
			RegisterServiceFactory((p, serviceProvider) => serviceProvider.AddService(typeof(TInterface), factory(p)), apiPluginsOnly, isInternal);
		}

		/// <summary>
		/// Used directly by entries that add more than one service or choose services per plug-in,
		/// as the operation entries do. Setting apiPluginsOnly keeps an entry out of inner plug-in
		/// providers. Setting isInternal keeps it from API plug-ins that
		/// LicensingHelper.IsSpecialPlugin rejects.
		/// </summary>
		private static void RegisterServiceFactory(Action<ApiServiceFactoryParams, SerializableServiceProvider> addServices, bool apiPluginsOnly = true, bool isInternal = false)
		{
			if (addServices == null) {
				throw new ArgumentNullException("addServices");
			}
			if (serviceFactories == null) {
				serviceFactories = new List<ApiServiceFactory>();
			}
			serviceFactories.Add(new ApiServiceFactory(apiPluginsOnly, isInternal, addServices));
		}

		private static void RegisterNotificationsProvider(INotificationsProvider notificationsProvider)
		{
			if (notificationsProvider == null) {
				throw new ArgumentNullException("notificationsProvider");
			}
			if (notificationsProviders == null) {
				notificationsProviders = new List<INotificationsProvider>();
			}
			notificationsProviders.Add(notificationsProvider);
		}

		/// <summary>
		/// Сервис работы с расширениями.
		/// </summary>
		public static Brarovo.CashServer.Services.Api.IApiExtensionsService Extensions
		{
			// Extensions and Integrations return the same lazily built ApiExtensionsService
			// instance through two interfaces.
			get { return ApiExtensionsService.Value; }
		}

		internal static IIntegrationsService Integrations
		{
			get { return ApiExtensionsService.Value; }
		}

		/// <summary>
		/// Сервис работы с устройствами.
		/// </summary>
		public static IDevicesService Devices
		{
			// Devices and DevicesIntegrations likewise share one DevicesService instance.
			get { return DevicesService.Value; }
		}

		internal static IDevicesIntegrationsService DevicesIntegrations
		{
			get { return DevicesService.Value; }
		}

		/// <summary>
		/// Создает объект сервиса старта.
		/// </summary>
		public static IStartingService CreateStartingService(bool useIpc)
		{
			// Every call returns a new PluginStartingService; nothing here caches it.
			return new PluginStartingService(useIpc);
		}

		internal static ExternalOperationsService ExternalOperations
		{
			get { return ExternalOperationsInternal.Value; }
		}

		internal static ExternalNotificationsService ExternalNotifications
		{
			get { return ExternalNotificationsInternal.Value; }
		}

		/// <summary>
		/// Создает объект сервиса хостинга.
		/// </summary>
		public static IHostingService CreateHostingService(IStartingService startingService, Brarovo.CashServer.Services.Licensing.ILicensingService licensingService, IRemotingHelper remotingHelper)
		{
			// The arguments are passed on without checks, and each call creates a new host.
			return new PluginHostingService(startingService, licensingService, remotingHelper);
		}

		/// <summary>
		/// Создает поставщика сервисов для внутренних плагинов.
		/// </summary>
		public static IServiceProvider CreateInnerPluginsServiceProvider(string pluginName, string pluginVersion)
		{
			// A fresh provider per call, so each inner plug-in gets its own service instances.
			var serviceProvider = new SerializableServiceProvider();
			// Inner plug-ins are granted every licensable operation. The name given here is also
			// what the operation entries pass to IsSpecialPlugin.
			var plugin = new InnerPluginHost(pluginName, pluginVersion, LicensableOperations.All);
			// The configs and storage paths are null here. This only works because the entries
			// that read them, the plug-in integration services, have apiPluginsOnly set and are
			// filtered out below.
			var factoryParams = new ApiServiceFactoryParams(plugin, null, null);
			// Only each version's notification and operation entries pass this filter, 12 of the
			// 30. IsInternal is not checked on this path.
			serviceFactories.Where(f => !f.ApiPluginsOnly).ForEach(f => f.AddServices(factoryParams, serviceProvider));
			return serviceProvider;
		}

		internal static IServiceProvider CreateApiPluginsServiceProvider(IPluginHost plugin, string configsPath, string storagePath)
		{
			if (plugin == null) {
				throw new ArgumentNullException("plugin");
			}
			if (configsPath == null) {
				throw new ArgumentNullException("configsPath");
			}
			if (storagePath == null) {
				throw new ArgumentNullException("storagePath");
			}
			// Special plug-ins also receive the internal entries. An ordinary plug-in runs the 24
			// non-internal entries; a special one runs all 30, which adds the six management
			// services.
			var allowAccessToInternalService = LicensingHelper.IsSpecialPlugin(plugin.Name);
			var serviceProvider = new SerializableServiceProvider();
			var factoryParams = new ApiServiceFactoryParams(plugin, configsPath, storagePath);
			// ApiPluginsOnly is not consulted here, so API plug-ins also receive the notification
			// and operation entries.
			serviceFactories.Where(f => !f.IsInternal || allowAccessToInternalService).ForEach(f => f.AddServices(factoryParams, serviceProvider));
			return serviceProvider;
		}

		/// <summary>
		/// One registration: the two flags the Create methods filter on, and the action that fills
		/// a provider. Instances are stored by value in serviceFactories.
		/// </summary>
		struct ApiServiceFactory
		{
			public readonly bool IsInternal;
			public readonly bool ApiPluginsOnly;
			public readonly Action<ApiServiceFactoryParams, SerializableServiceProvider> AddServices;

			public ApiServiceFactory(bool apiPluginsOnly, bool isInternal, Action<ApiServiceFactoryParams, SerializableServiceProvider> addServices)
			{
				if (addServices == null) {
					throw new ArgumentNullException("addServices");
				}
				IsInternal = isInternal;
				ApiPluginsOnly = apiPluginsOnly;
				AddServices = addServices;
			}
		}

		/// <summary>
		/// The per-provider inputs handed to every entry. Both paths are null for inner plug-ins.
		/// </summary>
		struct ApiServiceFactoryParams
		{
			public readonly IPluginHost Plugin;

			public readonly string ConfigsPath;

			public readonly string StoragePath;

			public ApiServiceFactoryParams(IPluginHost plugin, string configsPath, string storagePath)
			{
				Plugin = plugin;
				ConfigsPath = configsPath;
				StoragePath = storagePath;
			}
		}

		/// <summary>
		/// A minimal plug-in identity for inner plug-ins, created by
		/// CreateInnerPluginsServiceProvider.
		/// </summary>
		private sealed class InnerPluginHost : IPluginHost
		{
			public InnerPluginHost(string name, string version, LicensableOperations allowedOperations)
			{
				if (name == null) {
					throw new ArgumentNullException("name");
				}
				Name = name;
				// Unlike name, version is not checked and may be null.
				Version = version;
				AllowedOperations = allowedOperations;
				// Each host gets its own AuthenticationService, built from its name.
				Authentication = new AuthenticationService(name);
			}

			public string Name { get; private set; }

			public string Version { get; private set; }

			public LicensableOperations AllowedOperations { get; private set; }

			public IAuthenticationService Authentication { get; private set; }

			public int ModuleId
			{
				// All inner plug-in hosts report module 0.
				get { return 0; }
			}

			/// <summary>
			/// Resources handed to an inner host are neither stored nor disposed by it.
			/// </summary>
			public void AddResource(IDisposable resource) {}
		}

		#region V10Preview1

		/// <summary>
		/// All six registration methods follow this shape. First they create and register the
		/// version's notifications provider. Then they add five entries in a fixed order:
		/// notification and operation for all plug-ins, plug-in integration and licensing for API
		/// plug-ins only, and management for API plug-ins only, marked internal.
		/// </summary>
		private static Unit RegisterV10Preview1ServiceFactories()
		{
			var notificationsProvider = new V10Preview1.NotificationsProvider();
			RegisterNotificationsProvider(notificationsProvider);

			// The provider instance is captured, so every NotificationService of this version, one
			// per built provider, shares it.
			RegisterServiceFactory<V10Preview1.NotificationService, IxteMexApiV10Preview1::IxteMex.Api.INotificationService>((ApiServiceFactoryParams p) => new V10Preview1.NotificationService(p.Plugin, notificationsProvider), false, false);

			RegisterServiceFactory((p, serviceProvider) => {
				var operations = new V10Preview1.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty);
				serviceProvider.AddService(typeof(IxteMexApiV10Preview1::IxteMex.Api.IOperationService), new V10Preview1.OperationService(operations));
				// The name check runs each time a provider is built. It therefore applies to inner
				// plug-ins too, using the name passed to CreateInnerPluginsServiceProvider. Only
				// special plug-ins get the internal interface, backed by the same object as the
				// public wrapper.
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					serviceProvider.AddService(typeof(IxteMexApiV10Preview1::IxteMex.Api.V10Preview1.IOperationServiceInternal), operations);
				}
			}, false, false);

			RegisterServiceFactory<V10Preview1.PluginIntegrationService, IxteMexApiV10Preview1::IxteMex.Api.IPluginIntegrationService>((ApiServiceFactoryParams p) => new V10Preview1.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V10Preview1.LicensingService, IxteMexApiV10Preview1::IxteMex.Api.ILicensingService>((ApiServiceFactoryParams p) => new V10Preview1.LicensingService(p.Plugin), true, false);

			// With both flags set, this entry is skipped for inner plug-ins and for non-special
			// API plug-ins.
			RegisterServiceFactory<V10Preview1.Management.ManagementService, IxteMexApiV10Preview1::IxteMex.Api.Management.IManagementService>((ApiServiceFactoryParams p) => new V10Preview1.Management.ManagementService(p.Plugin), true, true);

			// Points the shared disconnect hook at RemotingServices.Disconnect, which stops a
			// marshaled object from receiving remote calls. Every version method assigns the same
			// delegate, so registration order does not change the result.
			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			// The return value exists only so the method can serve as a static field initializer.
			return Unit.Default;
		}

		#endregion V10Preview1

		#region V10Preview2

		/// <summary>
		/// The same steps as V10Preview1. Here the operation, plug-in integration, licensing and
		/// management entries are keyed by interfaces from the IxteMexApiV10 alias. The
		/// notification and internal operation entries use the V10Preview2 alias.
		/// </summary>
		private static Unit RegisterV10Preview2ServiceFactories()
		{
			var notificationsProvider = new V10Preview2.NotificationsProvider();
			RegisterNotificationsProvider(notificationsProvider);

			RegisterServiceFactory<V10Preview2.NotificationService, IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService>((ApiServiceFactoryParams p) => new V10Preview2.NotificationService(p.Plugin, notificationsProvider), false, false);

			RegisterServiceFactory((p, serviceProvider) => {
				var operations = new V10Preview2.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty);
				serviceProvider.AddService(typeof(IxteMexApiV10::IxteMex.Api.IOperationService), new V10Preview2.OperationService(operations));
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					serviceProvider.AddService(typeof(IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal), operations);
				}
			}, false, false);

			RegisterServiceFactory<V10Preview2.PluginIntegrationService, IxteMexApiV10::IxteMex.Api.IPluginIntegrationService>((ApiServiceFactoryParams p) => new V10Preview2.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V10Preview2.LicensingService, IxteMexApiV10::IxteMex.Api.ILicensingService>((ApiServiceFactoryParams p) => new V10Preview2.LicensingService(p.Plugin), true, false);

			RegisterServiceFactory<V10Preview2.Management.ManagementService, IxteMexApiV10::IxteMex.Api.Management.IManagementService>((ApiServiceFactoryParams p) => new V10Preview2.Management.ManagementService(p.Plugin), true, true);

			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			return Unit.Default;
		}

		#endregion V10Preview2

		#region V10

		/// <summary>
		/// Unlike the other versions, V10 keys its services by the interfaces brought in through
		/// the using directives rather than through an extern alias.
		/// </summary>
		private static Unit RegisterV10ServiceFactories()
		{
			var notificationsProvider = new V10.NotificationsProvider();

			RegisterNotificationsProvider(notificationsProvider);

			RegisterServiceFactory<V10.NotificationService, INotificationService>((ApiServiceFactoryParams p) => new V10.NotificationService(p.Plugin, notificationsProvider), false, false);

			// The plug-in's operation service over its internal one, which only the product's own
			// plug-ins get under its contract (as ApiServiceProviderFactory gives V4-V6's).
			RegisterServiceFactory((p, serviceProvider) => {
				var operations = new V10.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty);
				serviceProvider.AddService(typeof(IOperationService), new V10.OperationService(operations));
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					serviceProvider.AddService(typeof(V10.IOperationServiceInternal), operations);
				}
			}, false, false);

			RegisterServiceFactory<V10.PluginIntegrationService, IPluginIntegrationService>((ApiServiceFactoryParams p) => new V10.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V10.LicensingService, ILicensingService>((ApiServiceFactoryParams p) => new V10.LicensingService(p.Plugin), true, false);

			RegisterServiceFactory<V10.Management.ManagementService, Management.IManagementService>((ApiServiceFactoryParams p) => new V10.Management.ManagementService(p.Plugin), true, true);

			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			return Unit.Default;
		}

		#endregion V10

		#region V7

		private static Unit RegisterV7ServiceFactories()
		{
			var notificationsProvider = new V7.NotificationsProvider();
			RegisterNotificationsProvider(notificationsProvider);

			RegisterServiceFactory<V7.NotificationService, IxteMexApiV7::IxteMex.Api.INotificationService>((ApiServiceFactoryParams p) => new V7.NotificationService(p.Plugin, notificationsProvider), false, false);

			RegisterServiceFactory((p, serviceProvider) => {
				// V7's operation service builds its own internal one.
				serviceProvider.AddService(typeof(IxteMexApiV7::IxteMex.Api.IOperationService), new V7.OperationService(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					// Unlike the other versions, this internal service is constructed separately
					// from the public operation service instead of sharing one instance with it.
					serviceProvider.AddService(typeof(IxteMexApiV7::IxteMex.Api.IOperationServiceInternal), new V7.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
				}
			}, false, false);

			RegisterServiceFactory<V7.PluginIntegrationService, IxteMexApiV7::IxteMex.Api.IPluginIntegrationService>((ApiServiceFactoryParams p) => new V7.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V7.LicensingService, IxteMexApiV7::IxteMex.Api.ILicensingService>((ApiServiceFactoryParams p) => new V7.LicensingService(p.Plugin), true, false);

			RegisterServiceFactory<V7.Management.ManagementService, IxteMexApiV7::IxteMex.Api.Management.IManagementService>((ApiServiceFactoryParams p) => new V7.Management.ManagementService(p.Plugin), true, true);

			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			return Unit.Default;
		}

		#endregion V7

		#region V8

		private static Unit RegisterV8ServiceFactories()
		{
			var notificationsProvider = new V8.NotificationsProvider();
			RegisterNotificationsProvider(notificationsProvider);

			RegisterServiceFactory<V8.NotificationService, IxteMexApiV8::IxteMex.Api.INotificationService>((ApiServiceFactoryParams p) => new V8.NotificationService(p.Plugin, notificationsProvider), false, false);

			RegisterServiceFactory((p, serviceProvider) => {
				var operations = new V8.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty);
				// V8's internal operation service is also the plug-in's.
				serviceProvider.AddService(typeof(IxteMexApiV8::IxteMex.Api.IOperationService), operations);
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					serviceProvider.AddService(typeof(IxteMexApiV8::IxteMex.Api.IOperationServiceInternal), operations);
				}
			}, false, false);

			RegisterServiceFactory<V8.PluginIntegrationService, IxteMexApiV8::IxteMex.Api.IPluginIntegrationService>((ApiServiceFactoryParams p) => new V8.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V8.LicensingService, IxteMexApiV8::IxteMex.Api.ILicensingService>((ApiServiceFactoryParams p) => new V8.LicensingService(p.Plugin), true, false);

			RegisterServiceFactory<V8.Management.ManagementService, IxteMexApiV8::IxteMex.Api.Management.IManagementService>((ApiServiceFactoryParams p) => new V8.Management.ManagementService(p.Plugin), true, true);

			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			return Unit.Default;
		}

		#endregion V8

		#region V9

		/// <summary>
		/// V9 follows the wrapper pattern of V10Preview1: a V9.OperationService built over the
		/// internal object.
		/// </summary>
		private static Unit RegisterV9ServiceFactories()
		{
			var notificationsProvider = new V9.NotificationsProvider();
			RegisterNotificationsProvider(notificationsProvider);

			RegisterServiceFactory<V9.NotificationService, IxteMexApiV9::IxteMex.Api.INotificationService>((ApiServiceFactoryParams p) => new V9.NotificationService(p.Plugin, notificationsProvider), false, false);

			RegisterServiceFactory((p, serviceProvider) => {
				var operations = new V9.OperationServiceInternal(p.Plugin, ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty);
				serviceProvider.AddService(typeof(IxteMexApiV9::IxteMex.Api.IOperationService), new V9.OperationService(operations));
				if (LicensingHelper.IsSpecialPlugin(p.Plugin.Name)) {
					serviceProvider.AddService(typeof(IxteMexApiV9::IxteMex.Api.V9.IOperationServiceInternal), operations);
				}
			}, false, false);

			RegisterServiceFactory<V9.PluginIntegrationService, IxteMexApiV9::IxteMex.Api.IPluginIntegrationService>((ApiServiceFactoryParams p) => new V9.PluginIntegrationService(p.ConfigsPath, p.StoragePath), true, false);

			RegisterServiceFactory<V9.LicensingService, IxteMexApiV9::IxteMex.Api.ILicensingService>((ApiServiceFactoryParams p) => new V9.LicensingService(p.Plugin), true, false);

			RegisterServiceFactory<V9.Management.ManagementService, IxteMexApiV9::IxteMex.Api.Management.IManagementService>((ApiServiceFactoryParams p) => new V9.Management.ManagementService(p.Plugin), true, true);

			DisconnectableMarshalByRefObject.Disconnect = RemotingServices.Disconnect;

			return Unit.Default;
		}

		#endregion V9

		/// <summary>
		/// Assembly.Location is empty when the assembly was loaded from a byte array, so the
		/// AppDomain base directory is used instead. For example, an assembly loaded from directory
		/// D gives D\Plugins.
		/// </summary>
		private static string GetPluginsDirectoryPath()
		{
			var baseDirectory = string.IsNullOrEmpty(Assembly.GetExecutingAssembly().Location)
				? AppDomain.CurrentDomain.BaseDirectory
				: Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// Path.GetDirectoryName returns null for a root path, and the base directory may also
			// be empty. In either case the relative "Plugins" is returned, which file APIs resolve
			// against the current directory.
			return baseDirectory.IsNullOrEmpty()
				? "Plugins"
				: Path.Combine(baseDirectory, "Plugins");
		}
	}
}
