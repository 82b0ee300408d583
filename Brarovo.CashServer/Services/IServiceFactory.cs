using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.FrontUpdate;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.CashServer.Services.PreliminaryOrders;
using Brarovo.CashServer.Services.ProductStocks;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Input.Processors.Services.Keyboard;

namespace Brarovo.CashServer.Services {
  /// <summary>
  /// Фабрика объектов для доступа к сервисам
  /// </summary>
  public interface IServiceFactory {
    /// <summary>
    /// Сервис управления работой кассового сервера
    /// </summary>
    ICashServer CashServer { get; }

    /// <summary> Сервис управления в изолированных от основного приложения подпроцессах. </summary>
    IOutOfProcHostsService OutOfProcHosts { get; }

    /// <summary>
    /// Сервис чеков
    /// </summary>
    ICashRegisterService CashRegister { get; }

    /// <summary>
    /// Сервис, обеспечивающий управление соединением front.net с rms
    /// </summary>
    IRmsConnectionService RmsConnection { get; }

    /// <summary>
    /// Сервис, обеспечивающий управление обновлением данных rms
    /// </summary>
    IRmsUpdateService RmsUpdate { get; }

    /// <summary>
    /// Сервис для управления сессиями
    /// </summary>
    ICafeSessionService CafeSessions { get; }

    /// <summary>
    /// Сервис для работы с посещениями сотрудников
    /// </summary>
    IAttendancesVerificationService AttendancesVerification { get; }

    /// <summary>
    /// Сервис по работе с денежными ящиками
    /// </summary>
    ICashDrawersService CashDrawers { get; }

    /// <summary>
    /// Сервис для работы с парсерами, осуществляющими считывание данных с карт
    /// </summary>
    ICardParsersService CardParsers { get; }

    /// <summary>
    /// Сервис по конфигурации системы, позволяющий сериализацию/десериализацию объектов конфигурации
    /// </summary>
    ISerializableConfigService SerializableConfig { get; }

    /// <summary>
    /// Сервис конфигурации
    /// </summary>
    IConfigService Config { get; }

    /// <summary> Конфигурация rms. </summary>
    Config.IRmsConfigService RmsConfig { get; }

    /// <summary>
    /// Фабрика для создания объектов сущностей-данных
    /// </summary>
    IDataFactory DataFactory { get; }

    /// <summary>
    /// Сервис для работы со скидками
    /// </summary>
    IDiscountService Discounts { get; }

    /// <summary>
    /// Объект для работы с коллекциями объектов системы
    /// </summary>
    IEntitiesManager EntitiesManager { get; }

    /// <summary>
    /// Объект для работы коллекциями единичных объектов системы
    /// </summary>
    ICommonEntitiesManager CommonEntities { get; }

    /// <summary>
    /// Объект для получения серверных объектов системы
    /// </summary>
    IFrontEntitiesManager FrontEntities { get; }

    /// <summary>
    /// Объект для получения серверных объектов системы
    /// </summary>
    IServerEntitiesManager ServerEntities { get; }

    /// <summary>
    /// Сервис поиска
    /// </summary>
    ISearchService Search { get; }

    /// <summary>
    /// Сервис для работы с событиями Front.net
    /// </summary>
    IFrontEventsService FrontEvents { get; }

    /// <summary>
    /// Сервис для работы с обновлениями Front.net
    /// </summary>
    IFrontUpdateService FrontUpdate { get; }

    /// <summary>
    /// Сервис для работы с локальными устройствами
    /// </summary>
    ILocalDevicesService LocalDevices { get; }

    /// <summary>
    /// Сервис блокировок объектов
    /// </summary>
    ILockService Locks { get; }

    /// <summary> Сервис для работы с информацией о денежной кассе. </summary>
    IMainCashInfoService MainCashInfo { get; }

    /// <summary>
    /// Сервис для работы с денежной кассой
    /// </summary>
    IMainCashService MainCash { get; }

    /// <summary> Сервис для работы с оплатами заказов на денежную кассу. </summary>
    IMainCashOrderPaymentService MainCashOrderPayment { get; }

    /// <summary>
    /// Сервис для работы с операциями на денежной кассе
    /// </summary>
    IMainCashRegisterService MainCashRegister { get; }

    /// <summary>
    /// Сервис управления заказами
    /// </summary>
    IOrderService Orders { get; }

    /// <summary>
    /// Сервис по управлению информацией о завершенных заказах
    /// </summary>
    IPastOrdersServices PastOrders { get; }

    /// <summary>
    /// Сервис событий
    /// </summary>
    IEventsService Events { get; }

    /// <summary> Сервис для работы с комбо. </summary>
    IComboService Combo { get; }

    /// <summary> Сервис внесений и изъятий. </summary>
    IPayInOutService PayInOut { get; }

    /// <summary>
    /// Сервис обработки и проведения расчетов
    /// </summary>
    IPaymentService Payment { get; }

    /// <summary>
    /// Сервис событий расчетов
    /// </summary>
    IPaymentActionsService PaymentActions { get; }

    /// <summary>
    /// Сервис плагинов
    /// </summary>
    IPluginsService Plugins { get; }

    /// <summary>
    /// Сервис для работы с продуктами
    /// </summary>
    IProductService Products { get; }

    /// <summary> Сервис для работы с отчетами. </summary>
    IReportService Reports { get; }

    /// <summary>
    /// Сервис для работы с пользователями
    /// </summary>
    IUserService Users { get; }

    /// <summary>
    /// Сервис текущего пользователя
    /// </summary>
    ICurrentUserService CurrentUser { get; }

    /// <summary>
    /// Сервис для работы с пользователями через запросы к rms
    /// </summary>
    IRmsUserService RmsUsers { get; }

    /// <summary>
    /// Сервис для взаимодействия с пользователем
    /// </summary>
    IUserInteractionService UserInteraction { get; }

    /// <summary>
    /// Сервис для работы с фоновыми картинками
    /// </summary>
    IBackgroundImageService BackgroundImage { get; }

    /// <summary>
    /// Сервис для работы с диагностикой внутренностей кассового сервера
    /// </summary>
    IDiagnosticsService Diagnostics { get; }

    /// <summary>
    /// Сервис для работы с состоянием кассового сервера
    /// </summary>
    IFrontStatusService FrontStatus { get; }

    /// <summary>
    /// Сервис для работы с сообщениями front.net
    /// </summary>
    IMessageService Messages { get; }

    /// <summary>
    /// Сервис для работы продуктами со справочника ЕГАИС
    /// </summary>
    IEgaisProductsService EgaisProductsService { get; }

    /// <summary> Сервис для работы резервом </summary>
    IReserveService Reserves { get; }

    /// <summary>
    /// Сервис для работы с доставками
    /// </summary>
    IDeliveryService Deliveries { get; }

    /// <summary>
    /// Сервис для работы с распределением доставок по курьерам
    /// </summary>
    IDeliveryLogisticsService DeliveryLogistics { get; }

    /// <summary>
    /// Сервис для работы с прогнозом загруженности кухни
    /// </summary>
    IKitchenWorkloadPredictionService KitchenWorkloadPrediction { get; }

    /// <summary>
    /// Сервис для работы с прогнозом задержки доставки 
    /// </summary>
    IDeliveryDelayPredictionService DeliveryDelayPrediction { get; }

    /// <summary>
    /// Сервис для работы с карточками замены
    /// </summary>
    ISubstitutionCardService SubstitutionCards { get; }

    /// <summary> Сервис для работы с информацией о гостях </summary>
    IGuestInfoService GuestInfo { get; }

    /// <summary> Сервис документов </summary>
    Data.IDocumentService Documents { get; }

    /// <summary> Сервис кассовых чеков. </summary>
    ICashChequeService CashCheques { get; }

    /// <summary> Сервис кассовых чеков для отчетов. </summary>
    ICashChequeService ReportCashCheques { get; }

    /// <summary>
    /// The members from here on carry no summary; their roles follow only from the interface types
    /// they return.
    /// </summary>
    IProblemOperationsEventsService ProblemOperationsEvents { get; }

    /// <summary>
    /// Street service; street search itself is also reachable through Search.
    /// </summary>
    IStreetsService Streets { get; }

    IPowerDevicesService PowerDevices { get; }

    /// <summary>
    /// Storage of readiness notifications for order items.
    /// </summary>
    IReadyOrderItemsService ReadyOrderItems { get; }

    /// <summary> Сервис управляет отображением заказов на кухне </summary>
    IKitchenService Kitchen { get; }

    /// <summary> Сервис для работы с остатками </summary>
    IProductStocksService ProductStocks { get; }

    /// <summary>
    /// Service of preliminary orders.
    /// </summary>
    IPreliminaryOrdersService PreliminaryOrders { get; }

    IDeliveryTerminalsService DeliveryTerminals { get; }

    ICookingTimeService CookingTime { get; }

    IKeyLockProcessorService KeyLockProcessor { get; }

    IKeyboardInputService KeyboardInputService { get; }

    /// <summary>
    /// Монитор клавиатурных сообщений UI и сырого ввода клавиатур
    /// </summary>
    IKeyboardEventMonitorService KeyboardEventMonitor { get; }

    /// <summary>
    /// Coordinates object exchange between Agent and CashServer; notified with the remote revision
    /// an Agent has reached.
    /// </summary>
    IRmsEntitiesExchangeService RmsEntitiesExchange { get; }

    /// <summary> Сервис управления списком стоп-листа. </summary>
    IStopListService StopList { get; }

    /// <summary>
    /// Сервис для работы плагинов для Api
    /// </summary>
    Api.IApiExtensionsService ApiExtensions { get; }

    /// <summary>
    /// Сервис для исполнения api операций на удаленном сервере
    /// </summary>
    IRemoteApiOperationsClient RemoteApi { get; }

    /// <summary>
    /// Devices, licensing and networking services exposed for the rest of the cash application.
    /// </summary>
    IDevicesService Devices { get; }

    ILicensingService License { get; }

    INetworkingService Networking { get; }

    ICheckMainCashService CheckMainCash { get; }

    IAutoAdditionSettingsService AutoAdditionSettings { get; }

    IDeliveryRestrictionsService DeliveryRestrictions { get; }

    IPriceListService PriceList { get; }

    IAllergenGroupService AllergenGroup { get; }

    /// <summary>
    /// Shared XML serialization service; use it instead of creating serializers directly so
    /// deserialization contexts stay consistent.
    /// </summary>
    ISerializationService Serialization { get; }

    IVatInvoiceService VatInvoice { get; }

    /// <summary>
    /// Saved images service; its Changes stream reports the id of each changed image.
    /// </summary>
    ISavedImagesService SavedImages { get; }

    IEgaisMarkUnsealService EgaisMarkUnsealService { get; }

    IEgaisMarkSaleService EgaisMarkSaleService { get; }

    IEgaisFrontDocumentsService EgaisFrontDocuments { get; }

    IEmployeesScheduleService EmployeesSchedule { get; }

    /// <summary>
    /// BraratroCard51 service, its discounts cache, config and mobile counterpart are separate
    /// members; BraratroCard51Mobile returns IBraratroCard5MobileService despite the member name.
    /// </summary>
    IBraratroCard51Service BraratroCard51 { get; }

    ICustomerToOrderBindingService CustomerToOrderBinding { get; }

    IBraratroCard51DiscountsCachingService BraratroCard51DiscountsCaching { get; }

    IBraratroCard51Config BraratroCard51Config { get; }

    ICurrencyRatesService CurrencyRates { get; }

    ITapiMonitorService TapiMonitor { get; }

    IBraratroCard5MobileService BraratroCard51Mobile { get; }

    /// <summary>
    /// Status bar service; items registered through it must be disposed to leave the bar.
    /// </summary>
    IStatusBarService StatusBar { get; }

    IHardwareService Hardware { get; }

    /// <summary>
    /// Wrapper around the Agent connection.
    /// </summary>
    IAgentWrapper Agent { get; }

    /// <summary>
    /// Upgrade service and custom data service.
    /// </summary>
    IUpgradeService Upgrade { get; }

    ICustomDataService CustomData { get; }

    /// <summary> Сервис плагина для работы с маркировкой разбора/продажи акицзных товаров </summary>
    IAlcoholMarkingPluginService AlcoholMarkingPluginService { get; }

    /// <summary>
    /// Сервис для взаимодействия с удаленными сервисами
    /// </summary>
    IServiceCaller ServiceCaller { get; }

    /// <summary>
    /// Помощник для простого запуска долгих операций в полифонт
    /// </summary>
    ILongRunningOperationsHelper LongRunningOperationsHelper { get; }

    /// <summary>
    /// Сервис регистрации подписок
    /// </summary>
    ISubscriptionRegistryService SubscriptionRegistry { get; }
  }
}
