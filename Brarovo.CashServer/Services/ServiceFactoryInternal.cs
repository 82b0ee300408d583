/*
 * Gives callers one object through which they reach the cash server's services. Almost every
 * property asks DiHelper.Container for its interface at the moment it is read, holds nothing, and
 * returns whatever the container's registration yields for that request. Nine properties instead
 * keep the first resolved instance in a private field and hand it out on later reads. The
 * entity-manager shortcuts go through the EntitiesManager property. The keyboard input, keyboard
 * monitor and API extension properties skip the container and read static members. The class has
 * no constructor logic and no other state, so its properties can be read in any order.
 */
namespace Brarovo.CashServer.Services
{
    using Framework.Common.DependencyInjection;

    /// <summary>
    /// Внутренняя фабрика сервисов
    /// </summary>
    internal sealed class ServiceFactoryInternal : IServiceFactory
    {
        /// <summary>
        /// These nine fields back the memoized properties below. Each starts null and is set the
        /// first time its property returns a non-null instance. From then on the container is not
        /// asked again, so a later change in the container's registration is not seen through this
        /// object.
        /// </summary>
        private IUserInteractionService userInteractionService;
        private ICashChequeService cashChequeService;
        /// <summary>
        /// This field is kept apart from cashChequeService, so ReportCashCheques and CashCheques
        /// each cache their own instance even though both are typed as ICashChequeService.
        /// </summary>
        private ICashChequeService reportCashChequeService;
        private IProblemOperationsEventsService problemOperationsEventsService;
        private IStreetsService streets;
        private IPowerDevicesService powerDevices;
        private IReadyOrderItemsService readyOrderItems;
        private IAutoAdditionSettingsService autoAdditionSettingsService;
        private IDeliveryRestrictionsService deliveryRestrictionsService;

        /// <summary>
        /// This property is not cached: each read calls Resolve again. Whether two reads return the
        /// same object depends only on how the container registers the interface, and the same
        /// holds for every property here that calls Resolve without a backing field.
        /// </summary>
        public Core.ICashServer CashServer => DiHelper.Container.Resolve<Core.ICashServer>();

        public Licensing.ILicensingService License => DiHelper.Container.Resolve<Licensing.ILicensingService>();

        public OutOfProcHost.IOutOfProcHostsService OutOfProcHosts => DiHelper.Container.Resolve<OutOfProcHost.IOutOfProcHostsService>();

        public ICashRegisterService CashRegister => DiHelper.Container.Resolve<ICashRegisterService>();

        public IDataFactory DataFactory => DiHelper.Container.Resolve<IDataFactory>();

        public IEntitiesManager EntitiesManager => DiHelper.Container.Resolve<IEntitiesManager>();

        /// <summary>
        /// Each of these three shortcuts first reads EntitiesManager, which resolves
        /// IEntitiesManager anew, and then returns one member of it. A single access therefore
        /// costs one container resolve plus one member read.
        /// </summary>
        public ICommonEntitiesManager CommonEntities => EntitiesManager.CommonEntities;

        public IFrontEntitiesManager FrontEntities => EntitiesManager.FrontEntities;

        public IServerEntitiesManager ServerEntities => EntitiesManager.ServerEntities;

        public ISearchService Search => DiHelper.Container.Resolve<ISearchService>();

        public Core.IRmsConnectionService RmsConnection => DiHelper.Container.Resolve<Core.IRmsConnectionService>();

        public IRmsUpdateService RmsUpdate => DiHelper.Container.Resolve<IRmsUpdateService>();

        public IPayInOutService PayInOut => DiHelper.Container.Resolve<IPayInOutService>();

        public IPaymentService Payment => DiHelper.Container.Resolve<IPaymentService>();

        public IReportService Reports => DiHelper.Container.Resolve<IReportService>();

        public IUserService Users => DiHelper.Container.Resolve<IUserService>();

        public ICurrentUserService CurrentUser => DiHelper.Container.Resolve<ICurrentUserService>();

        public IRmsUserService RmsUsers => DiHelper.Container.Resolve<IRmsUserService>();

        /// <summary>
        /// This is the first memoized property. The ?? check resolves only while the field is still
        /// null and then stores the result. After a read that yields a non-null instance, every
        /// later read returns that same instance.
        /// </summary>
        public IUserInteractionService UserInteraction => userInteractionService ?? (userInteractionService = DiHelper.Container.Resolve<IUserInteractionService>());

        public IProductService Products => DiHelper.Container.Resolve<IProductService>();

        public IPaymentActionsService PaymentActions => DiHelper.Container.Resolve<IPaymentActionsService>();

        public MainCash.IMainCashOrderPaymentService MainCashOrderPayment => DiHelper.Container.Resolve<MainCash.IMainCashOrderPaymentService>();

        public MainCash.IMainCashRegisterService MainCashRegister => DiHelper.Container.Resolve<MainCash.IMainCashRegisterService>();

        public IOrderService Orders => DiHelper.Container.Resolve<IOrderService>();

        public IPastOrdersServices PastOrders => DiHelper.Container.Resolve<IPastOrdersServices>();

        public IComboService Combo => DiHelper.Container.Resolve<IComboService>();

        public Data.IDocumentService Documents => DiHelper.Container.Resolve<Data.IDocumentService>();

        public ICafeSessionService CafeSessions => DiHelper.Container.Resolve<ICafeSessionService>();

        public IAttendancesVerificationService AttendancesVerification => DiHelper.Container.Resolve<IAttendancesVerificationService>();

        public ICashDrawersService CashDrawers => DiHelper.Container.Resolve<ICashDrawersService>();

        public ICardParsersService CardParsers => DiHelper.Container.Resolve<ICardParsersService>();

        public ILocalDevicesService LocalDevices => DiHelper.Container.Resolve<ILocalDevicesService>();

        public IDiscountService Discounts => DiHelper.Container.Resolve<IDiscountService>();

        public MainCash.IMainCashService MainCash => DiHelper.Container.Resolve<MainCash.IMainCashService>();

        public FrontUpdate.IFrontUpdateService FrontUpdate => DiHelper.Container.Resolve<FrontUpdate.IFrontUpdateService>();

        public IFrontEventsService FrontEvents => DiHelper.Container.Resolve<IFrontEventsService>();

        public IPluginsService Plugins => DiHelper.Container.Resolve<IPluginsService>();

        public ISerializableConfigService SerializableConfig => DiHelper.Container.Resolve<ISerializableConfigService>();

        public IConfigService Config => DiHelper.Container.Resolve<IConfigService>();

        public Config.IRmsConfigService RmsConfig => DiHelper.Container.Resolve<Config.IRmsConfigService>();

        public IBackgroundImageService BackgroundImage => DiHelper.Container.Resolve<IBackgroundImageService>();

        public IDiagnosticsService Diagnostics => DiHelper.Container.Resolve<IDiagnosticsService>();

        public IFrontStatusService FrontStatus => DiHelper.Container.Resolve<IFrontStatusService>();

        public IMessageService Messages => DiHelper.Container.Resolve<IMessageService>();

        public IEgaisProductsService EgaisProductsService => DiHelper.Container.Resolve<IEgaisProductsService>();

        public IReserveService Reserves => DiHelper.Container.Resolve<IReserveService>();

        public IDeliveryService Deliveries => DiHelper.Container.Resolve<IDeliveryService>();

        public IDeliveryLogisticsService DeliveryLogistics => DiHelper.Container.Resolve<IDeliveryLogisticsService>();

        public IKitchenWorkloadPredictionService KitchenWorkloadPrediction => DiHelper.Container.Resolve<IKitchenWorkloadPredictionService>();

        public IDeliveryDelayPredictionService DeliveryDelayPrediction => DiHelper.Container.Resolve<IDeliveryDelayPredictionService>();

        public ILockService Locks => DiHelper.Container.Resolve<ILockService>();

        public MainCash.IMainCashInfoService MainCashInfo => DiHelper.Container.Resolve<MainCash.IMainCashInfoService>();

        public ISubstitutionCardService SubstitutionCards => DiHelper.Container.Resolve<ISubstitutionCardService>();

        public IGuestInfoService GuestInfo => DiHelper.Container.Resolve<IGuestInfoService>();

        /// <summary>
        /// CashCheques and ReportCashCheques share a return type, but they resolve different
        /// interfaces and fill different fields, so they can return different objects.
        /// </summary>
        public ICashChequeService CashCheques => cashChequeService ?? (cashChequeService = DiHelper.Container.Resolve<ICashChequeService>());

        /// <summary>
        /// This resolves IReportCashChequeService but stores and returns it as ICashChequeService.
        /// That only compiles while the report interface converts implicitly to ICashChequeService,
        /// so changing the inheritance between the two interfaces breaks this line.
        /// </summary>
        public ICashChequeService ReportCashCheques => reportCashChequeService ?? (reportCashChequeService = DiHelper.Container.Resolve<IReportCashChequeService>());

        public IProblemOperationsEventsService ProblemOperationsEvents => problemOperationsEventsService ?? (problemOperationsEventsService = DiHelper.Container.Resolve<IProblemOperationsEventsService>());

        public IStreetsService Streets => streets ?? (streets = DiHelper.Container.Resolve<IStreetsService>());

        public IPowerDevicesService PowerDevices => powerDevices ?? (powerDevices = DiHelper.Container.Resolve<IPowerDevicesService>());

        public IReadyOrderItemsService ReadyOrderItems => readyOrderItems ?? (readyOrderItems = DiHelper.Container.Resolve<IReadyOrderItemsService>());

        public Kitchen.IKitchenService Kitchen => DiHelper.Container.Resolve<Kitchen.IKitchenService>();

        public ProductStocks.IProductStocksService ProductStocks => DiHelper.Container.Resolve<ProductStocks.IProductStocksService>();

        public PreliminaryOrders.IPreliminaryOrdersService PreliminaryOrders => DiHelper.Container.Resolve<PreliminaryOrders.IPreliminaryOrdersService>();

        public IDeliveryTerminalsService DeliveryTerminals => DiHelper.Container.Resolve<IDeliveryTerminalsService>();

        public ICookingTimeService CookingTime => DiHelper.Container.Resolve<ICookingTimeService>();

        public IKeyLockProcessorService KeyLockProcessor => DiHelper.Container.Resolve<IKeyLockProcessorService>();

        /// <summary>
        /// This returns the static KeyboardInputService.Instance rather than a container
        /// registration, so replacing a registration in DiHelper.Container does not change what it
        /// returns. KeyboardEventMonitor below works the same way with its own static Instance.
        /// </summary>
        public Input.Processors.Services.Keyboard.IKeyboardInputService KeyboardInputService => Input.Processors.Services.Keyboard.KeyboardInputService.Instance;

        /// <summary>One a process, as the raw input it takes from KeyboardInputService is.</summary>
        public IKeyboardEventMonitorService KeyboardEventMonitor => KeyboardEventMonitorService.Instance;

        public IRmsEntitiesExchangeService RmsEntitiesExchange => DiHelper.Container.Resolve<IRmsEntitiesExchangeService>();

        public IStopListService StopList => DiHelper.Container.Resolve<IStopListService>();

        /// <summary>
        /// The value comes from the static Extensions member of
        /// IxteMex.Api.Common.ServiceProviderFactory, not from DiHelper.Container. It therefore
        /// follows whatever that class holds, not this container's registrations.
        /// </summary>
        public Api.IApiExtensionsService ApiExtensions => IxteMex.Api.Common.ServiceProviderFactory.Extensions;

        /// <summary>
        /// Unlike ApiExtensions just above, the remote API client is resolved from the container on
        /// each read.
        /// </summary>
        public Api.IRemoteApiOperationsClient RemoteApi => DiHelper.Container.Resolve<Api.IRemoteApiOperationsClient>();

        public IDevicesService Devices => DiHelper.Container.Resolve<IDevicesService>();

        public INetworkingService Networking => DiHelper.Container.Resolve<INetworkingService>();

        public ICheckMainCashService CheckMainCash => DiHelper.Container.Resolve<ICheckMainCashService>();

        /// <summary>
        /// This is memoized like UserInteraction. AutoAdditionSettings and DeliveryRestrictions are
        /// the last two of the nine cached properties; everything after them resolves on each read.
        /// </summary>
        public IAutoAdditionSettingsService AutoAdditionSettings => autoAdditionSettingsService ?? (autoAdditionSettingsService = DiHelper.Container.Resolve<IAutoAdditionSettingsService>());

        public IDeliveryRestrictionsService DeliveryRestrictions => deliveryRestrictionsService ?? (deliveryRestrictionsService = DiHelper.Container.Resolve<IDeliveryRestrictionsService>());

        public IPriceListService PriceList => DiHelper.Container.Resolve<IPriceListService>();

        public IAllergenGroupService AllergenGroup => DiHelper.Container.Resolve<IAllergenGroupService>();

        public ISerializationService Serialization => DiHelper.Container.Resolve<ISerializationService>();

        public IVatInvoiceService VatInvoice => DiHelper.Container.Resolve<IVatInvoiceService>();

        public IEgaisMarkUnsealService EgaisMarkUnsealService => DiHelper.Container.Resolve<IEgaisMarkUnsealService>();

        public IEgaisMarkSaleService EgaisMarkSaleService => DiHelper.Container.Resolve<IEgaisMarkSaleService>();

        public IEgaisFrontDocumentsService EgaisFrontDocuments => DiHelper.Container.Resolve<IEgaisFrontDocumentsService>();

        public ISavedImagesService SavedImages => DiHelper.Container.Resolve<ISavedImagesService>();

        public IBraratroCard51Service BraratroCard51 => DiHelper.Container.Resolve<IBraratroCard51Service>();

        public ICustomerToOrderBindingService CustomerToOrderBinding => DiHelper.Container.Resolve<ICustomerToOrderBindingService>();

        public IBraratroCard51DiscountsCachingService BraratroCard51DiscountsCaching => DiHelper.Container.Resolve<IBraratroCard51DiscountsCachingService>();

        public IBraratroCard51Config BraratroCard51Config => DiHelper.Container.Resolve<IBraratroCard51Config>();

        public IEmployeesScheduleService EmployeesSchedule => DiHelper.Container.Resolve<IEmployeesScheduleService>();

        public ICurrencyRatesService CurrencyRates => DiHelper.Container.Resolve<ICurrencyRatesService>();

        public ITapiMonitorService TapiMonitor => DiHelper.Container.Resolve<ITapiMonitorService>();

        /// <summary>
        /// The property is named BraratroCard51Mobile while the resolved interface is
        /// IBraratroCard5MobileService; both names are kept as they are.
        /// </summary>
        public IBraratroCard5MobileService BraratroCard51Mobile => DiHelper.Container.Resolve<IBraratroCard5MobileService>();

        public IStatusBarService StatusBar => DiHelper.Container.Resolve<IStatusBarService>();

        public IHardwareService Hardware => DiHelper.Container.Resolve<IHardwareService>();

        public IAgentWrapper Agent => DiHelper.Container.Resolve<IAgentWrapper>();

        public Upgrade.IUpgradeService Upgrade => DiHelper.Container.Resolve<Upgrade.IUpgradeService>();

        public ICustomDataService CustomData => DiHelper.Container.Resolve<ICustomDataService>();

        public IAlcoholMarkingPluginService AlcoholMarkingPluginService => DiHelper.Container.Resolve<IAlcoholMarkingPluginService>();

        public IServiceCaller ServiceCaller => DiHelper.Container.Resolve<IServiceCaller>();

        public IEventsService Events => DiHelper.Container.Resolve<IEventsService>();

        public ILongRunningOperationsHelper LongRunningOperationsHelper => DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

        /// <summary>
        /// This is the last property. A new one added here follows one of the two patterns: a
        /// direct Resolve on each read, or a backing field with a ?? fill when the factory must
        /// hand out one instance.
        /// </summary>
        public ISubscriptionRegistryService SubscriptionRegistry => DiHelper.Container.Resolve<ISubscriptionRegistryService>();
    }
}
