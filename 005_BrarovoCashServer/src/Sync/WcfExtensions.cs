/*
 * Wires the cash server's IPC services into one IServiceCollection through a single
 * LegacyServiceLocator. That locator is itself registered, so the RemoteContracts list it fills
 * during this call can be read later. Most services are constructed eagerly here. From LockService
 * onward, each instance is registered both under its local interface and, via
 * RegisterRedirectedService, under its remote contract, so local and remote callers share one
 * object and its state. The last group is left for the container to construct when first resolved.
 */
using IpcServiceFramework.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.CommonEntities;
using Brarovo.CashServer.Services.Delivery;
using Brarovo.CashServer.Services.Egais;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.PreliminaryOrders;
using Brarovo.CashServer.Services.ProductStocks;
using Brarovo.CashServer.Services.Rms;
using Brarovo.CashServer.Services.Tapi;
using Brarovo.CashServer.Sync.LockService;
using FrontUpdateServiceNs = Brarovo.CashServer.Services.FrontUpdate;
using MainCashNsMainCash = Brarovo.CashServer.Services.MainCash;

namespace Brarovo.CashServer.Sync
{
    public static class WcfExtensions
    {
        public static void ConfigureWcfServices(this IServiceCollection services)
        {
            // The same locator object is registered and then used below, so the registered
            // IServiceLocator ends up holding the full contract list.
            var serviceLocator = new LegacyServiceLocator();
            services.AddSingleton<IServiceLocator>(serviceLocator);
            // This is registered directly rather than through the locator, so its name never
            // enters RemoteContracts and the container builds the instance.
            services.AddKeyedSingleton<IIpcService, FrontAgentService>(nameof(IFrontAgentService));

            var mainCashInfoService = new MainCashInfoService();
            // The first five services are registered only under their remote contract, with no
            // separate binding for a local interface.
            serviceLocator.RegisterRedirectedService<MainCashNsMainCash.IMainCashInfoService>(services, mainCashInfoService, true);

            var attendancesVerificationService = new AttendancesVerificationService();
            serviceLocator.RegisterRedirectedService<IAttendancesVerificationService>(services, attendancesVerificationService, true);

            var cashDrawersService = new CashDrawersService();
            serviceLocator.RegisterRedirectedService<ICashDrawersService>(services, cashDrawersService, true);

            var mainCashOrderPaymentService = new MainCashOrderPaymentService();
            serviceLocator.RegisterRedirectedService<MainCashNsMainCash.IMainCashOrderPaymentService>(services, mainCashOrderPaymentService, true);

            var mainCashRegisterService = new MainCashRegisterService();
            serviceLocator.RegisterRedirectedService<MainCashNsMainCash.IMainCashRegisterService>(services, mainCashRegisterService, true);

            // One LockService object answers both local ILockService callers and remote
            // IRemoteLockService callers.
            var lockService = new LockService.LockService();
            services.AddSingleton<ILockService>(lockService);
            serviceLocator.RegisterRedirectedService<IRemoteLockService>(services, lockService, true);

            var frontUpdateService = new FrontUpdateServiceNs.FrontUpdateService();
            services.AddSingleton<FrontUpdateServiceNs.IFrontUpdateService>(frontUpdateService);
            // This passes false for wrapFaultExceptions, as does the kitchen registration. Every
            // other redirected service passes true.
            serviceLocator.RegisterRedirectedService<FrontUpdateServiceNs.IRemoteFrontUpdateService>(services, frontUpdateService, false);

            var stopListService = new StopListService();
            services.AddSingleton<IStopListService>(stopListService);
            serviceLocator.RegisterRedirectedService<IRemoteStopListService>(services, stopListService, true);

            var kitchenService = new KitchenService();
            services.AddSingleton<IKitchenService>(kitchenService);
            serviceLocator.RegisterRedirectedService<IRemoteKitchenService>(services, kitchenService, false);

            var tapiMonitorService = new TapiMonitorService();
            services.AddSingleton<ITapiMonitorService>(tapiMonitorService);
            serviceLocator.RegisterRedirectedService<IRemoteTapiMonitorService>(services, tapiMonitorService, true);

            var userService = new UserService();
            services.AddSingleton<IUserService>(userService);
            serviceLocator.RegisterRedirectedService<IRemoteUserService>(services, userService, true);

            var egaisMarkUnsealService = new EgaisMarkUnsealService();
            services.AddSingleton<IEgaisMarkUnsealService>(egaisMarkUnsealService);
            serviceLocator.RegisterRedirectedService<IRemoteEgaisMarkUnsealService>(services, egaisMarkUnsealService, true);

            var customDataService = new CustomDataService();
            services.AddSingleton<ICustomDataService>(customDataService);
            serviceLocator.RegisterRedirectedService<IRemoteCustomDataService>(services, customDataService, true);

            // These contracts are built by the container on first resolution, not here. The first
            // two are registered as their own concrete types.
            serviceLocator.RegisterRemoteService<RmsEntitiesExchangeServer, RmsEntitiesExchangeServer>(services);
            // LegacyServiceLocator.Init resolves this type with GetRequiredService from the
            // runtime container, which throws if the type is not registered there.
            serviceLocator.RegisterRemoteService<CommonEntitiesSynchronizationServer, CommonEntitiesSynchronizationServer>(services);
            serviceLocator.RegisterRemoteService<IProductStocksService, ProductStocksService>(services);
            serviceLocator.RegisterRemoteService<IPreliminaryOrdersService, PreliminaryOrdersService>(services);
            serviceLocator.RegisterRemoteService<IDeliveryTerminalsService, DeliveryTerminalsService>(services);
            serviceLocator.RegisterRemoteService<ILicensingService, LicensingService>(services);
            serviceLocator.RegisterRemoteService<IRemoteApiOperationsServer, RemoteApiOperationsServer>(services);
        }
    }
}
