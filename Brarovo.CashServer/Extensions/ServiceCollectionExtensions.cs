/*
 * Three extension methods fill the Microsoft dependency injection container for the cash server.
 * ConfigureCashServerServices registers core infrastructure: the entity manager, events, local
 * transactions, printing, stop lists, plugins and the server itself. ConfigureServiceFactory
 * registers plain interface-to-class singletons. ConfigureRedirectedServices builds one
 * Sync.ServiceLocator and routes the inter-process contracts through it. Registration only records
 * descriptors, and instances are built on first resolution, so the methods depend on each other at
 * resolve time. For example, the IEntitiesManager factory needs ISerializableConfigService, which
 * only ConfigureServiceFactory registers.
 */
using System;
using IServiceProviderCommon = System.IServiceProvider;
using MsServiceCollectionExtensions = Microsoft.Extensions.DependencyInjection.ServiceCollectionServiceExtensions;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.EntityManager.UpdateQueue;
using Brarovo.CashServer.BraratroCard51;
using Brarovo.CashServer.Services.Messages;
using Brarovo.CashServer.OutOfProcHost;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Rms;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.CommonEntities;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Diagnostics;
using Brarovo.CashServer.Services.Egais;
using Brarovo.CashServer.Services.FrontUpdate.FrontUpdateService;
using BraratroCard51Service = Brarovo.CashServer.Services.BraratroCard51.BraratroCard51Service;
using Brarovo.CashServer.Services.BraratroCard51;
using Brarovo.CashServer.Services.BraratroCard51Mobile;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.CashServer.Services.Telemetry;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.CashServer.UpdateManager;
using Brarovo.CashServer.Plugins;
using IxteMex.Api.Common;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Input.Processors.Services.Keyboard;

namespace Brarovo.CashServer.Extensions
{
    /// <summary>
    /// Регистрация сервисов CashServer в контейнере
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Регистрирует в контейнере сервисы CashServer
        /// </summary>
        public static void ConfigureCashServerServices(this IServiceCollection services)
        {
            // Фабрика сервисов
            MsServiceCollectionExtensions.AddSingleton<IServiceFactory, ServiceFactoryInternal>(services);

            // Сервисы
            MsServiceCollectionExtensions.AddSingleton<IEntitiesManager>(services, provider =>
            {
                // Runs once, on the first resolution of IEntitiesManager, not when it is
                // registered. It assigns the static EntitiesProviderFactory on
                // Brarovo.Framework.Data.EntityManager, a process-wide setting that code outside
                // the container also sees. The assignment must come before EntitiesProvider is
                // read, so that the provider is built by the new factory. GetRequiredService
                // throws InvalidOperationException if ConfigureServiceFactory has not registered
                // ISerializableConfigService.
                Brarovo.Framework.Data.EntityManager.EntitiesProviderFactory = new FrontEntitiesProviderFactory(provider.GetRequiredService<ISerializableConfigService>());
                // The cast uses as, so a provider that does not implement IEntitiesManager yields
                // null here rather than an exception.
                return Brarovo.Framework.Data.EntityManager.EntitiesProvider as IEntitiesManager;
            });
            // The calls go through the MsServiceCollectionExtensions alias as ordinary static
            // calls. This pins them to the Microsoft overloads even if another imported namespace
            // also declares AddSingleton extensions.
            MsServiceCollectionExtensions.AddSingleton<IFrontEventsService, FrontEventsService>(services);
            MsServiceCollectionExtensions.AddSingleton<ISynchronizationDataManager, SynchronizationDataManager>(services);
            MsServiceCollectionExtensions.AddSingleton<ILocalDevicesService, LocalDevicesService>(services);
            // The container does not construct the devices service. It reads the static
            // ServiceProviderFactory.Devices at first resolution and caches that object for the
            // lifetime of the container.
            MsServiceCollectionExtensions.AddSingleton<IDevicesService>(services, _ => ServiceProviderFactory.Devices);
            // The five update managers and updaters are registered by their concrete class, so
            // consumers must ask for the class itself; no interface resolves to them.
            MsServiceCollectionExtensions.AddSingleton<CompositeRepositoriesUpdateManager>(services);
            MsServiceCollectionExtensions.AddSingleton<EgaisMarkStatesUpdateManager>(services);
            MsServiceCollectionExtensions.AddSingleton<EgaisProductEntitiesUpdateManager>(services);
            MsServiceCollectionExtensions.AddSingleton<PriceListUpdater>(services);
            MsServiceCollectionExtensions.AddSingleton<StopListUpdateManager>(services);
            MsServiceCollectionExtensions.AddSingleton<IStopListServiceTerminal, StopListServiceTerminal>(services);
            MsServiceCollectionExtensions.AddSingleton<IStopListServiceMainCash, StopListServiceMainCash>(services);
            // IStopListUpdateStrategy is registered twice. Resolving
            // IEnumerable<IStopListUpdateStrategy> yields both, Partial then Full, in registration
            // order. A single GetService call returns only the last one, Full.
            MsServiceCollectionExtensions.AddTransient<IStopListUpdateStrategy, StopListUpdateStrategyPartial>(services);
            MsServiceCollectionExtensions.AddTransient<IStopListUpdateStrategy, StopListUpdateStrategyFull>(services);
            MsServiceCollectionExtensions.AddSingleton<IStopListCommonService, StopListCommonService>(services);
            // The interfaces are written with namespace prefixes to choose between same-named
            // types from the imported Data and Services namespaces.
            MsServiceCollectionExtensions.AddSingleton<Data.Entities.Events.Transactions.ILocalTransactionManager, Data.LocalTransactionManager>(services);
            // The base interface forwards to the object already registered for
            // ILocalTransactionManager, so both contracts share one instance instead of getting
            // two singletons. The explicit cast throws InvalidCastException on first resolution if
            // that object does not implement ILocalTransactionManagerBase.
            MsServiceCollectionExtensions.AddSingleton<Services.Data.ILocalTransactionManagerBase>(services, provider => (Services.Data.ILocalTransactionManagerBase)provider.GetService(typeof(Data.Entities.Events.Transactions.ILocalTransactionManager)));
            MsServiceCollectionExtensions.AddSingleton<Data.Entities.Events.IEventsManager, Data.Entities.Events.EventsManager>(services);
            // Forwards in the same way as the transaction manager above: IEventsManagerBase and
            // IEventsManager resolve to the same EventsManager instance.
            MsServiceCollectionExtensions.AddSingleton<IEventsManagerBase>(services, provider => (IEventsManagerBase)provider.GetService(typeof(Data.Entities.Events.IEventsManager)));
            // The implementation is a nested class of FontWidthProviderFactory, so the factory
            // itself is not what gets resolved.
            MsServiceCollectionExtensions.AddSingleton<IFontWidthProviderBase, FontWidthProviderFactory.FullReportTapeWidthProvider>(services);
            MsServiceCollectionExtensions.AddSingleton<IChequePrinterDriverHelperBase, ChequePrinterDriverHelperBase>(services);
            MsServiceCollectionExtensions.AddSingleton<IPrintManagerBase, PrintManagerBase>(services);
            MsServiceCollectionExtensions.AddSingleton<IPrintManagerCore, PrintManagerCore>(services);
            // The print manager contract and class come from the IxteMex controllers library and
            // sit beside the local IPrintManagerBase and IPrintManagerCore registrations as
            // separate singletons.
            MsServiceCollectionExtensions.AddSingleton<IxteMex.Controllers.Core.Interfaces.IPrintManager, IxteMex.Controllers.Core.PrintManager>(services);
            MsServiceCollectionExtensions.AddSingleton<ICashChequeService, CashChequeService>(services);
            MsServiceCollectionExtensions.AddSingleton<IReportCashChequeService, ReportCashChequeService>(services);
            MsServiceCollectionExtensions.AddSingleton<ILongRunningOperationsHelper, LongRunningOperationsHelper>(services);
            // Like the devices service, the keyboard service comes from an existing static
            // instance, KeyboardInputService.Instance, rather than from the container.
            MsServiceCollectionExtensions.AddSingleton<IKeyboardInputService>(services, _ => KeyboardInputService.Instance);
            MsServiceCollectionExtensions.AddSingleton<IPluginsService, PluginsManager>(services);
            // Every registration here is a singleton except the two stop list strategies, which
            // are transient and get a new instance on each resolution.
            // The SqlCe-to-SQLite migrator is not used on the back end: its callers skip the migration
            // when it is null.
            MsServiceCollectionExtensions.AddSingleton<ISqlCeToSQLiteMigrator>(services, _ => null);
            // The server is registered last, but its constructor dependencies are resolved only
            // when ICashServer is first requested. Its position in the list does not limit what it
            // can depend on.
            MsServiceCollectionExtensions.AddSingleton<ICashServer, Core.CashServer>(services);
        }

        /// <summary>
        /// Регистрирует в контейнере сервисы CashServer, доступные через фабрику сервисов
        /// </summary>
        public static void ConfigureServiceFactory(this IServiceCollection services)
        {
            // Every line here maps one interface to one class as a singleton, and each of these
            // interfaces appears once in this file, so their order does not change which
            // implementation is resolved.
            MsServiceCollectionExtensions.AddSingleton<IOutOfProcHostsService, OutOfProcHostsService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICashRegisterService, CashRegisterService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDataFactory, DataFactory>(services);
            MsServiceCollectionExtensions.AddSingleton<IRmsConnectionService, RmsConnectionService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICommonEntitiesRmsSynchronization, CommonEntitiesRmsSynchronization>(services);
            MsServiceCollectionExtensions.AddSingleton<IRmsUpdateService, RmsUpdateService>(services);
            MsServiceCollectionExtensions.AddSingleton<IRmsUploadService, RmsUploadService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPayInOutService, PayInOutService>(services);
            MsServiceCollectionExtensions.AddSingleton<ISearchService, SearchService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPaymentService, PaymentService>(services);
            MsServiceCollectionExtensions.AddSingleton<IReportService, ReportService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICurrentUserService, CurrentUserService>(services);
            MsServiceCollectionExtensions.AddSingleton<IRmsUserService, RmsUserService>(services);
            MsServiceCollectionExtensions.AddSingleton<IProductService, ProductService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPaymentActionsService, PaymentActionService>(services);
            MsServiceCollectionExtensions.AddSingleton<IOrderService, OrderService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPastOrdersServices, PastOrdersService>(services);
            MsServiceCollectionExtensions.AddSingleton<IEventsService, EventsService>(services);
            // The namespace prefix selects ComboService from Services.BraratroCard51.
            MsServiceCollectionExtensions.AddSingleton<IComboService, Services.BraratroCard51.ComboService>(services);
            // The prefix selects Services.Data.IDocumentService over any other IDocumentService
            // that the imports bring in.
            MsServiceCollectionExtensions.AddSingleton<Services.Data.IDocumentService, DocumentService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICafeSessionService, CafeSessionService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICardParsersService, CardParsersService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDiscountService, DiscountService>(services);
            MsServiceCollectionExtensions.AddSingleton<Services.MainCash.IMainCashService, MainCashService>(services);
            // This registration is also needed by the IEntitiesManager factory in
            // ConfigureCashServerServices, which resolves it with GetRequiredService.
            MsServiceCollectionExtensions.AddSingleton<ISerializableConfigService, SerializableConfigService>(services);
            MsServiceCollectionExtensions.AddSingleton<IConfigService, ConfigService>(services);
            MsServiceCollectionExtensions.AddSingleton<IRmsConfigService, RmsConfigService>(services);
            MsServiceCollectionExtensions.AddSingleton<IBackgroundImageService, BackgroundImageService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDiagnosticsService, DiagnosticsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IFrontStatusService, FrontStatusService>(services);
            MsServiceCollectionExtensions.AddSingleton<IMessageService, MessageService>(services);
            MsServiceCollectionExtensions.AddSingleton<IEgaisProductsService, EgaisProductsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IReserveService, ReserveService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDeliveryService, DeliveryService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDeliveryLogisticsService, DeliveryLogisticsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IKitchenWorkloadPredictionService, KitchenWorkloadPredictionService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDeliveryDelayPredictionService, DeliveryDelayPredictionService>(services);
            MsServiceCollectionExtensions.AddSingleton<ISubstitutionCardService, SubstitutionCardService>(services);
            MsServiceCollectionExtensions.AddSingleton<IGuestInfoService, GuestInfoService>(services);
            MsServiceCollectionExtensions.AddSingleton<IServerBackupService, ServerBackupService>(services);
            MsServiceCollectionExtensions.AddSingleton<IStreetsService, StreetsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPowerDevicesService, PowerDevicesService>(services);
            MsServiceCollectionExtensions.AddSingleton<IReadyOrderItemsService, ReadyOrderItemsService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICookingTimeService, CookingTimeService>(services);
            MsServiceCollectionExtensions.AddSingleton<IKeyLockProcessorService, KeyLockProcessorService>(services);
            // This is the client side of the RMS entities exchange. The server class
            // RmsEntitiesExchangeServer is registered separately through the service locator in
            // ConfigureRedirectedServices, so both ends live in the same container.
            MsServiceCollectionExtensions.AddSingleton<IRmsEntitiesExchangeService, RmsEntitiesExchangeClient>(services);
            MsServiceCollectionExtensions.AddSingleton<INetworkingService, NetworkingService>(services);
            // IServiceCaller is implemented by the class from the Sync namespace.
            MsServiceCollectionExtensions.AddSingleton<IServiceCaller, Sync.ServiceCallerLegacy>(services);
            MsServiceCollectionExtensions.AddSingleton<ICheckMainCashService, CheckMainCashService>(services);
            MsServiceCollectionExtensions.AddSingleton<IProblemOperationsEventsService, ProblemOperationsEventsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IAutoAdditionSettingsService, AutoAdditionSettingsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IDeliveryRestrictionsService, DeliveryRestrictionsService>(services);
            MsServiceCollectionExtensions.AddSingleton<IPriceListService, PriceListService>(services);
            MsServiceCollectionExtensions.AddSingleton<IAllergenGroupService, AllergenGroupService>(services);
            MsServiceCollectionExtensions.AddSingleton<ISerializationService, SerializationService>(services);
            MsServiceCollectionExtensions.AddSingleton<IVatInvoiceService, VatInvoiceService>(services);
            MsServiceCollectionExtensions.AddSingleton<IEgaisMarkSaleService, EgaisMarkSaleService>(services);
            MsServiceCollectionExtensions.AddSingleton<IEgaisFrontDocumentsService, EgaisFrontDocumentsService>(services);
            MsServiceCollectionExtensions.AddSingleton<ISavedImagesService, SavedImagesService>(services);
            // The type name here refers to the alias declared in the using directives, not to a
            // class in the imported BraratroCard51 namespace.
            MsServiceCollectionExtensions.AddSingleton<IBraratroCard51Service, BraratroCard51Service>(services);
            MsServiceCollectionExtensions.AddSingleton<ICustomerToOrderBindingService, CustomerToOrderBindingService>(services);
            MsServiceCollectionExtensions.AddSingleton<IBraratroCard51DiscountsCachingService, BraratroCard51DiscountsCachingService>(services);
            MsServiceCollectionExtensions.AddSingleton<IBraratroCard51Config, BraratroCard51Config>(services);
            MsServiceCollectionExtensions.AddSingleton<IEmployeesScheduleService, EmployeesScheduleService>(services);
            MsServiceCollectionExtensions.AddSingleton<ICurrencyRatesService, CurrencyRatesService>(services);
            MsServiceCollectionExtensions.AddSingleton<IBraratroCard5MobileService, BraratroCard51MobileService>(services);
            MsServiceCollectionExtensions.AddSingleton<IStatusBarService, Services.Messages.StatusBarService>(services);
            MsServiceCollectionExtensions.AddSingleton<IHardwareService, HardwareService>(services);
            MsServiceCollectionExtensions.AddSingleton<IAgentWrapper, Agent.AgentWrapper>(services);
            MsServiceCollectionExtensions.AddSingleton<ITelemetryService, TelemetryService>(services);
            MsServiceCollectionExtensions.AddSingleton<ITelemetrySettingsCacheService, TelemetrySettingsCacheService>(services);
            // IUpgradeService resolves to the RMS upgrade status monitoring class, not to a class
            // named after the interface.
            MsServiceCollectionExtensions.AddSingleton<IUpgradeService, RmsUpgradeStatusMonitoringService>(services);
            MsServiceCollectionExtensions.AddSingleton<IAlcoholMarkingPluginService, AlcoholMarkingPluginService>(services);
            MsServiceCollectionExtensions.AddSingleton<IMainCashFrontUpdateService, MainCashFrontUpdateService>(services);
            MsServiceCollectionExtensions.AddSingleton<ITerminalFrontUpdateService, TerminalFrontUpdateService>(services);
            // This is the client half of the remote API operations. RemoteApiOperationsServer is
            // registered as a remote service in ConfigureRedirectedServices.
            MsServiceCollectionExtensions.AddSingleton<IRemoteApiOperationsClient, RemoteApiOperationsClient>(services);
        }

        /// <summary>
        /// Регистрирует в контейнере межпроцессные сервисы CashServer: контракты, вызовы которых
        /// уходят на главную кассу, и сервисы, доступные другим терминалам
        /// </summary>
        public static void ConfigureRedirectedServices(this IServiceCollection services, bool useIpcLoggers)
        {
            // The locator is created immediately, outside the container, so it can record each
            // registration made below. The useIpcLoggers flag is passed to it at construction.
            var serviceLocator = new Sync.ServiceLocator(useIpcLoggers);
            // Registering the existing instance makes the locator that performed these
            // registrations the same object that is resolved later. The container does not dispose
            // singletons that are registered as ready instances.
            MsServiceCollectionExtensions.AddSingleton<Sync.IServiceLocator>(services, serviceLocator);
            // The agent service is registered under the key produced by nameof, the text
            // IFrontAgentService. Only a keyed lookup with that key finds it; an unkeyed request
            // for IIpcService does not.
            services.AddKeyedSingleton<IpcServiceFramework.Interfaces.IIpcService, FrontAgentService>(nameof(IFrontAgentService));

            // RegisterRedirectedService is used in two forms. One takes a contract and an
            // implementation; the other takes a contract, a remote contract and an implementation.
            // The boolean argument is true for every call here except the front update and kitchen
            // services.
            serviceLocator.RegisterRedirectedService<Services.MainCash.IMainCashInfoService, MainCashInfoService>(services, true);
            serviceLocator.RegisterRedirectedService<IAttendancesVerificationService, AttendancesVerificationService>(services, true);
            serviceLocator.RegisterRedirectedService<ICashDrawersService, CashDrawersService>(services, true);
            serviceLocator.RegisterRedirectedService<Services.MainCash.IMainCashOrderPaymentService, MainCashOrderPaymentService>(services, true);
            serviceLocator.RegisterRedirectedService<Services.MainCash.IMainCashRegisterService, MainCashRegisterService>(services, true);
            // In the three-type form, the local contract ILockService and the remote contract
            // IRemoteLockService are both paired with the one LockService class.
            serviceLocator.RegisterRedirectedService<ILockService, Sync.LockService.IRemoteLockService, Sync.LockService.LockService>(services, true);
            // This is one of the two calls that pass false; the kitchen service below is the
            // other.
            serviceLocator.RegisterRedirectedService<Services.FrontUpdate.IFrontUpdateService, Services.FrontUpdate.IRemoteFrontUpdateService, FrontUpdateService>(services, false);
            serviceLocator.RegisterRedirectedService<IStopListService, IRemoteStopListService, StopListService>(services, true);
            serviceLocator.RegisterRedirectedService<Services.Kitchen.IKitchenService, Services.Kitchen.IRemoteKitchenService, Services.Kitchen.KitchenService>(services, false);
            serviceLocator.RegisterRedirectedService<ITapiMonitorService, Services.Tapi.IRemoteTapiMonitorService, Services.Tapi.TapiMonitorService>(services, true);
            serviceLocator.RegisterRedirectedService<IUserService, IRemoteUserService, UserService>(services, true);
            serviceLocator.RegisterRedirectedService<IEgaisMarkUnsealService, IRemoteEgaisMarkUnsealService, EgaisMarkUnsealService>(services, true);
            serviceLocator.RegisterRedirectedService<ICustomDataService, IRemoteCustomDataService, CustomDataService>(services, true);

            // The concrete server class is used as both contract and implementation, so it is
            // looked up by its class name.
            serviceLocator.RegisterRemoteService<RmsEntitiesExchangeServer, RmsEntitiesExchangeServer>(services);
            serviceLocator.RegisterRemoteService<IRemoteCommonEntitiesSynchronizationService, CommonEntitiesSynchronizationServer>(services);
            // Terminals call the stocks service by its remote contract; IProductStocksService, no IIpcService, is the same instance.
            serviceLocator.RegisterRemoteService<Services.ProductStocks.IRemoteProductStocksService, Services.ProductStocks.ProductStocksService>(services);
            // The lookup is deferred to first resolution and reads whatever is registered for
            // IRemoteProductStocksService. The explicit cast throws InvalidCastException if that
            // object does not implement IProductStocksService.
            MsServiceCollectionExtensions.AddSingleton<Services.ProductStocks.IProductStocksService>(services, provider => (Services.ProductStocks.IProductStocksService)provider.GetService<Services.ProductStocks.IRemoteProductStocksService>());
            serviceLocator.RegisterRemoteService<Services.PreliminaryOrders.IPreliminaryOrdersService, Services.PreliminaryOrders.PreliminaryOrdersService>(services);
            serviceLocator.RegisterRemoteService<IDeliveryTerminalsService, Services.Delivery.DeliveryTerminalsService>(services);
            serviceLocator.RegisterRemoteService<Services.Licensing.ILicensingService, Services.Licensing.LicensingService>(services);
            // This is the server half of the remote API operations, paired with the
            // RemoteApiOperationsClient singleton registered in ConfigureServiceFactory.
            serviceLocator.RegisterRemoteService<IRemoteApiOperationsServer, RemoteApiOperationsServer>(services);
            // This is the only RegisterRemoteService call that uses the three-type form, giving a
            // local contract and a remote contract for one implementation.
            serviceLocator.RegisterRemoteService<ISubscriptionRegistryService, IRemoteSubscriptionRegistryService, SubscriptionRegistryService>(services);

            // This is called after every redirected and remote registration above, so the locator
            // has seen all of them by the time the stop loggers are registered.
            serviceLocator.RegisterServiceStopLoggers(services);
        }
    }
}
