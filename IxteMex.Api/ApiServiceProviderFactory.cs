extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.Licensing;
using IxteMex.Api.Print;
using IxteMex.Api.V4;
using IxteMex.Api.V5;
using IxteMex.Api.V6;
using Brarovo.Framework.Common;

namespace IxteMex.Api
{
    /// <summary>
    /// Static entry point that hands out the process-wide API services and builds per-plugin
    /// service providers for interface versions V4, V5 and V6.
    /// </summary>
    public static class ApiServiceProviderFactory
    {
        /// <summary>
        /// Folder name under which plugins are expected; kept as a public constant so callers share
        /// one value.
        /// </summary>
        public const string PluginsPath = "Plugins";

        /// <summary>
        /// Provider имеет тип <see cref="Brarovo.CashServer.Services.IApiExtensionsService"/> вместо
        /// более "правильного"<see cref="IxteMex.Api.Extensions.IApiExtensionsService"/> из-за
        /// проблем с вызовом обратно синглтонов плагина, так как в Front.Api.Integrations определены
        /// только внутренние (не используемые в плагинах) интерфейсы и классы.
        /// </summary>
        public static Brarovo.CashServer.Services.IApiExtensionsService Extensions
        {
            // Extensions and Integrations both return the same lazily created ApiExtensionsService
            // instance, so state set through one is seen through the other.
            get { return ApiExtensionsService.Value; }
        }

        /// <summary>
        /// Provider имеет тип <see cref="IIntegrationsService"/> вместо более "правильного"
        /// <see cref="IxteMex.Api.Integrations.IIntegrationsService"/> из-за проблем
        /// с вызовом обратно синглтонов плагина, так как в Front.Api.Integrations определены
        /// только внутренние (не используемые в плагинах) интерфейсы и классы.
        /// </summary>
        internal static IIntegrationsService Integrations
        {
            get { return ApiExtensionsService.Value; }
        }

        /// <summary>
        /// Provider имеет тип <see cref="Brarovo.CashServer.Services.IDevicesService"/> вместо
        /// более "правильного"<see cref="IxteMex.Api.Devices.IDevicesService"/>
        /// из-за проблем с вызовом обратно синглтонов плагина, так как в Front.Api.Devices определены
        /// только внутренние (не используемые в плагинах) интерфейсы и классы.
        /// </summary>
        public static Brarovo.CashServer.Services.IDevicesService Devices
        {
            // Devices and DevicesIntegrations share one DevicesService instance, exposed under a
            // public and an internal interface.
            get { return DevicesService.Value; }
        }

        /// <summary>
        /// Создает сервис IDevicesService, реализующий внутренние (для volare.core) интерфейсы.
        /// </summary>
        internal static IDevicesIntegrationsService DevicesIntegrations
        {
            get { return DevicesService.Value; }
        }

        /// <summary>
        /// Создает сервис IExtensionsService, реализующий внутренние (для volare.core) интерфейсы.
        /// </summary>
        public static IExtensionsServiceProvider ExtensionsService
        {
            get { return ExtensionsServiceProvider.Value; }
        }

        /// <summary>
        /// Создает сервис IStartingService, реализующий внутренние (для volare.core)  интерфейсы.
        /// </summary>
        public static IStartingService CreateStartingService(bool useIpc)
        {
            // Returns a new instance on every call, unlike the lazily cached services above.
            return new PluginStartingService(useIpc);
        }

        /// <summary>
        /// Each notifications provider is a single shared instance; plugin notification services
        /// and ExtensionsServiceProvider must point at the same one, or events raised by the host
        /// would never reach subscribers.
        /// </summary>
        private static readonly LazyObject<V4.NotificationsProvider> NotificationsProviderV4 =
            new LazyObject<V4.NotificationsProvider>(() => new V4.NotificationsProvider());

        internal static ExternalOperationsService ExternalOperations { get { return externalOperations.Value; } }

        private static readonly LazyObject<IxteMexApiV4::IxteMex.Api.V4.IInternalOperationService> InternalOperationServiceV4 =
            new LazyObject<IxteMexApiV4::IxteMex.Api.V4.IInternalOperationService>(() => new V4.InternalOperationService());

        private static readonly LazyObject<IxteMexApiV4::IxteMex.Api.V4.ILicensingService> LicensingServiceV4 =
            new LazyObject<IxteMexApiV4::IxteMex.Api.V4.ILicensingService>(() => new V4.LicensingService());

        private static readonly LazyObject<V5.NotificationsProvider> NotificationsProviderV5 =
            new LazyObject<V5.NotificationsProvider>(() => new V5.NotificationsProvider());

        private static readonly LazyObject<IxteMexApiV5::IxteMex.Api.V5.IInternalOperationService> InternalOperationServiceV5 =
            new LazyObject<IxteMexApiV5::IxteMex.Api.V5.IInternalOperationService>(() => new V5.InternalOperationService());

        private static readonly LazyObject<IxteMexApiV5::IxteMex.Api.V5.ILicensingService> LicensingServiceV5 =
            new LazyObject<IxteMexApiV5::IxteMex.Api.V5.ILicensingService>(() => new V5.LicensingService());

        private static readonly LazyObject<V6.NotificationsProvider> NotificationsProviderV6 =
            new LazyObject<V6.NotificationsProvider>(() => new V6.NotificationsProvider());

        private static readonly LazyObject<IxteMexApiV6::IxteMex.Api.V6.IInternalOperationService> InternalOperationServiceV6 =
            new LazyObject<IxteMexApiV6::IxteMex.Api.V6.IInternalOperationService>(() => new V6.InternalOperationService());
        
        private static readonly LazyObject<IxteMexApiV6::IxteMex.Api.V6.ILicensingService> LicensingServiceV6 =
            new LazyObject<IxteMexApiV6::IxteMex.Api.V6.ILicensingService>(() => new V6.LicensingService());

        /// <summary>
        /// Internal so other host code can reach the single printer service; it is created on first
        /// use.
        /// </summary>
        internal static readonly LazyObject<PrinterService> PrinterService =
            Common.ServiceProviderFactory.PrinterService;

        /// <summary>
        /// Создает сервис Extensions.IHostingService, реализующий внутренние (для volare.core) интерфейсы.
        /// </summary>
        public static IHostingService CreateHostingService(IStartingService startingService, Brarovo.CashServer.Services.Licensing.ILicensingService licensingService, IxteMex.Common.IRemotingHelper remotingHelper)
        {
            // Also a new instance per call; the starting service passed in is not cached here.
            return new PluginHostingService(startingService, licensingService, remotingHelper);
        }

        /// <summary>
        /// Создает сервис, который раскрывают плагины.
        /// </summary>
        /// <param name="pluginName">Название плагина.</param>
        public static IServiceProvider CreateInnerPluginsServiceProvider(string pluginName)
        {
            // Providers are built fresh per plugin name, so each plugin's operation and
            // notification services carry its own name.
            var sp = new SerializableServiceProvider();
            // Host object for V6 with no allowed operations and a resource sink that ignores what
            // it is given.
            var host = new InnerPluginHost(pluginName, LicensableOperations.None);

            // NOTE: Это позволит избежать проверки лицензии для классов из API плагинов
            //       напрямую, они все получают интерфейсы Internal-классов. А для систем,
            //       которые настроены работать только с плагинами, проверка происходит
            //       при создании сессии работы с плагинами.

            // V4
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.IOperationService>(new V4.OperationService(pluginName, LicensableOperations.All,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            // V4 services here receive LicensableOperations.All, while V5 and V6 receive None;
            // changing either changes what inner plugin classes may do.
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.INotificationService>(new V4.NotificationService(pluginName,
                LicensableOperations.All, NotificationsProviderV4.Value));

            // V5
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.IOperationService>(new V5.OperationService(pluginName, LicensableOperations.None,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.INotificationService>(new V5.NotificationService(pluginName,
                LicensableOperations.None, NotificationsProviderV5.Value));

            // V6
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.IOperationService>(new V6.OperationService(host,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            // V6 takes the host object instead of a name and operation set, so the name and None
            // come from InnerPluginHost.
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.INotificationService>(new V6.NotificationService(host, NotificationsProviderV6.Value));

            // Only operation and notification services are registered here; lookups for any other
            // type return the dictionary default, which for a reference type is null.
            return sp;
        }

        /// <summary>
        /// Провайдер сервисов для плагинов.
        /// </summary>
        internal static IServiceProvider CreateApiPluginsServiceProvider(IPluginHost plugin, string configsPath,
            string storagePath)
        {
            // All three arguments are required; the path arguments are handed to every version's
            // PluginIntegrationService.
            if (plugin == null) throw new ArgumentNullException("plugin");
            if (configsPath == null) throw new ArgumentNullException("configsPath");
            if (storagePath == null) throw new ArgumentNullException("storagePath");

            // Decides whether the internal operation services are added for every version below.
            var isSpecialPlugin = LicensingHelper.IsSpecialPlugin(plugin.Name);

            // AddService uses Dictionary.Add, so each interface type may be registered only once
            // per provider; a second call with the same type throws.
            var sp = new SerializableServiceProvider();

            // V4
            var pluginIntegrationServiceV4 = new V4.PluginIntegrationService(plugin.Name, configsPath, storagePath);
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.IPluginIntegrationService>(pluginIntegrationServiceV4);
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.IOperationService>(new V4.OperationService(plugin.Name, plugin.AllowedOperations,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.INotificationService>(new V4.NotificationService(plugin.Name,
                plugin.AllowedOperations, NotificationsProviderV4.Value));
            // Licensing services are the same shared instance for all plugins of a version, while
            // operation and notification services are created per plugin.
            sp.AddService<IxteMexApiV4::IxteMex.Api.V4.ILicensingService>(LicensingServiceV4.Value);

            if (isSpecialPlugin)
            {
                // Ordinary plugins get no IInternalOperationService; asking for it returns null
                // rather than throwing.
                sp.AddService<IxteMexApiV4::IxteMex.Api.V4.IInternalOperationService>(InternalOperationServiceV4.Value);
            }

            // V5
            var pluginIntegrationServiceV5 = new V5.PluginIntegrationService(plugin.Name, configsPath, storagePath);
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.IPluginIntegrationService>(pluginIntegrationServiceV5);
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.IOperationService>(new V5.OperationService(plugin.Name, plugin.AllowedOperations,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.INotificationService>(new V5.NotificationService(plugin.Name,
                plugin.AllowedOperations, NotificationsProviderV5.Value));
            sp.AddService<IxteMexApiV5::IxteMex.Api.V5.ILicensingService>(LicensingServiceV5.Value);

            if (isSpecialPlugin)
            {
                sp.AddService<IxteMexApiV5::IxteMex.Api.V5.IInternalOperationService>(InternalOperationServiceV5.Value);
            }

            // V6
            var pluginIntegrationServiceV6 = new V6.PluginIntegrationService(plugin, configsPath, storagePath);
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.IPluginIntegrationService>(pluginIntegrationServiceV6);
            // V6 services take the plugin host itself, so they read its name and allowed
            // operations from it.
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.IOperationService>(new V6.OperationService(plugin,
                ExtensionPoints.None, Brarovo.CashServer.Services.Extensions.LockedObjectsTokenExtensions.Empty));
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.INotificationService>(new V6.NotificationService(plugin, NotificationsProviderV6.Value));
            sp.AddService<IxteMexApiV6::IxteMex.Api.V6.ILicensingService>(LicensingServiceV6.Value);

            if (isSpecialPlugin)
            {
                sp.AddService<IxteMexApiV6::IxteMex.Api.V6.IInternalOperationService>(InternalOperationServiceV6.Value);
            }

            return sp;
        }

        /// <summary>
        /// Wires the three shared notifications providers together so host-side events fan out to
        /// plugins of every version.
        /// </summary>
        private static IExtensionsServiceProvider CreateExtensionsServiceProvider()
        {
            return new ExtensionsServiceProvider(NotificationsProviderV4.Value, NotificationsProviderV5.Value, NotificationsProviderV6.Value);
        }

        private static readonly LazyObject<IExtensionsServiceProvider> ExtensionsServiceProvider
            = new LazyObject<IExtensionsServiceProvider>(CreateExtensionsServiceProvider);

        private static readonly LazyObject<ApiExtensionsService> ApiExtensionsService =
            new LazyObject<ApiExtensionsService>(() => (ApiExtensionsService)Common.ServiceProviderFactory.Integrations);

        private static readonly LazyObject<DevicesService> DevicesService =
            new LazyObject<DevicesService>(() => (DevicesService)Common.ServiceProviderFactory.DevicesIntegrations);

        private static readonly LazyObject<ExternalOperationsService> externalOperations =
            new LazyObject<ExternalOperationsService>(() => Common.ServiceProviderFactory.ExternalOperations);

#if REPEAT_OF_SERIALIZABLESERVICEPROVIDER // built copy: IxteMex.Api/SerializableServiceProvider.cs
        [Serializable]
        private sealed class SerializableServiceProvider : IServiceProvider
        {
            /// <summary>
            /// Keyed by the exact generic type argument of AddService, not the runtime type, so a
            /// service is found only by the interface it was registered under.
            /// </summary>
            private readonly Dictionary<Type, object> sp = new Dictionary<Type, object>();

            public object GetService(Type serviceType)
            {
                // Unknown types yield the dictionary default instead of an exception, matching the
                // IServiceProvider convention of null for missing services.
                return sp.GetOrDefault(serviceType);
            }

            public void AddService<T>(T serviceInstance) where T : class
            {
                sp.Add(typeof(T), serviceInstance);
            }
        }

#endif

        /// <summary>
        /// Minimal host for inner plugins; AddResource discards resources, so nothing given to it
        /// is disposed by this host.
        /// </summary>
        private sealed class InnerPluginHost : IPluginHost
        {
            public string Name { get; private set; }
            public LicensableOperations AllowedOperations { get; private set; }
            public string Version { get { return null; } }
            public int ModuleId { get { return 0; } }
            public Common.IAuthenticationService Authentication { get; private set; }

            public InnerPluginHost(string name, LicensableOperations allowedOperations)
            {
                if (name == null) throw new ArgumentNullException("name");

                Name = name;
                AllowedOperations = allowedOperations;
                Authentication = new Common.AuthenticationService(name);
            }

            public void AddResource(IDisposable resource)
            {
            }
        }
    }
}
