/*
 * Gives global, static access to the program's service clients by forwarding to an
 * IServiceClientFactory taken from the DiHelper container. The private Instance getter calls
 * Resolve on every read. Every public property returns the member of the same name on that
 * resolved factory, so this class holds no state and keeps no cache. The container needs a
 * registration for IServiceClientFactory before any property is read. Whether successive reads
 * share one factory or one client object is decided by the container setup and the factory
 * implementation, not by this class.
 */
using Brarovo.Data.Services.Accounting;
using Brarovo.Data.Services.CashFlow;
using Brarovo.Data.Services.CentralOffice;
using Brarovo.Data.Services.Common.Authorization;
using Brarovo.Data.Services.Common.BinaryStorage;
using Brarovo.Data.Services.Common.ModifierSchemas;
using Brarovo.Data.Services.Common.Pricing.FixedMarkup;
using Brarovo.Data.Services.Common.ProductsAssemblyChart;
using Brarovo.Data.Services.Common.Products;
using Brarovo.Data.Services.Common.Products.ProductsAssign;
using Brarovo.Data.Services.Common.Products.ProductsAssign.Egais;
using Brarovo.Data.Services.Common.Restaurant;
using Brarovo.Data.Services.Common.Store;
using Brarovo.Data.Services.Common.Store.ByArticle;
using Brarovo.Data.Services.Compound.Documents;
using Brarovo.Data.Services.Compound.Employees;
using Brarovo.Data.Services.Compound.BraraTro;
using Brarovo.Data.Services.Compound.Links;
using Brarovo.Data.Services.Compound.Pricing;
using Brarovo.Data.Services.Compound.Products;
using Brarovo.Data.Services.Compound.Products.Alcohol;
using Brarovo.Data.Services.Compound.Products.ExternalHierarchy;
using Brarovo.Data.Services.Compound.Products.ProductCombo;
using Brarovo.Data.Services.Compound.Reports;
using Brarovo.Data.Services.Compound.Store;
using Brarovo.Data.Services.Compound.Store.Invoice;
using Brarovo.Data.Services.Contracts;
using Brarovo.Data.Services.Contracts.Accounting;
using Brarovo.Data.Services.Contracts.CashFlow;
using Brarovo.Data.Services.Contracts.CentralOffice;
using Brarovo.Data.Services.Contracts.Common.Authorization;
using Brarovo.Data.Services.Contracts.Common.BinaryStorage;
using Brarovo.Data.Services.Contracts.Common.ModifierSchemas;
using Brarovo.Data.Services.Contracts.Common.Pricing.FixedMarkup;
using Brarovo.Data.Services.Contracts.Common.ProductsAssemblyChart;
using Brarovo.Data.Services.Contracts.Common.Products;
using Brarovo.Data.Services.Contracts.Common.Products.ProductsAssign;
using Brarovo.Data.Services.Contracts.Common.Products.ProductsAssign.Egais;
using Brarovo.Data.Services.Contracts.Common.Restaurant;
using Brarovo.Data.Services.Contracts.Common.Store;
using Brarovo.Data.Services.Contracts.Common.Store.ByArticle;
using Brarovo.Data.Services.Contracts.Compound.Documents;
using Brarovo.Data.Services.Contracts.Compound.Employees;
using Brarovo.Data.Services.Contracts.Compound.BraraTro;
using Brarovo.Data.Services.Contracts.Compound.Links;
using Brarovo.Data.Services.Contracts.Compound.Pricing;
using Brarovo.Data.Services.Contracts.Compound.Products;
using Brarovo.Data.Services.Contracts.Compound.Products.Alcohol;
using Brarovo.Data.Services.Contracts.Compound.Products.ExternalHierarchy;
using Brarovo.Data.Services.Contracts.Compound.Products.ProductCombo;
using Brarovo.Data.Services.Contracts.Compound.Reports;
using Brarovo.Data.Services.Contracts.Compound.Store;
using Brarovo.Data.Services.Contracts.Compound.Store.Invoice;
using Brarovo.Data.Services.Contracts.Employees;
using Brarovo.Data.Services.Contracts.Employees.Planning;
using Brarovo.Data.Services.Contracts.Employees.Reports;
using Brarovo.Data.Services.Contracts.BraraTro;
using Brarovo.Data.Services.Contracts.BraraTro.News;
using Brarovo.Data.Services.Contracts.Images;
using Brarovo.Data.Services.Contracts.Links;
using Brarovo.Data.Services.Contracts.Links.OrderEssentials;
using Brarovo.Data.Services.Contracts.Menu.Production;
using Brarovo.Data.Services.Contracts.Notices;
using Brarovo.Data.Services.Contracts.Orders;
using Brarovo.Data.Services.Contracts.Pricing;
using Brarovo.Data.Services.Contracts.Pricing.PriceListUpdates;
using Brarovo.Data.Services.Contracts.Products;
using Brarovo.Data.Services.Contracts.Reports;
using Brarovo.Data.Services.Contracts.Restaurant;
using Brarovo.Data.Services.Contracts.Store;
using Brarovo.Data.Services.Employees;
using Brarovo.Data.Services.Employees.Planning;
using Brarovo.Data.Services.Employees.Reports;
using Brarovo.Data.Services.Selrania.Front;
using Brarovo.Data.Services.Selrania.Networks;
using Brarovo.Data.Services.Selrania.Online;
using Brarovo.Data.Services.Selrania.Online.Announcements;
using Brarovo.Data.Services.Selrania.Online.Baraholka;
using Brarovo.Data.Services.Selrania.Online.Credits;
using Brarovo.Data.Services.Selrania.Online.Employees;
using Brarovo.Data.Services.Selrania.Online.Prepayments;
using Brarovo.Data.Services.Selrania.Online.Subscription;
using Brarovo.Data.Services.Dallevia.Compound.Banquets;
using Brarovo.Data.Services.Dallevia.Contracts.Banquets;
using Brarovo.Data.Services.Dallevia.Sync;
using Brarovo.Data.Services.Independent.BrdDataLoading;
using Brarovo.Data.Services.Independent.Localization.NodaTime;
using Brarovo.Data.Services.Independent.Orders;
using Brarovo.Data.Services.Independent.Orders.PastOrders;
using Brarovo.Data.Services.Independent.Tablet;
using Brarovo.Data.Services.Online;
using Brarovo.Data.Services.Online.BraratroTaxi;
using Brarovo.Data.Services.Payroll;
using Brarovo.Data.Services.Payroll.Tariffs;
using Brarovo.Data.Services.PbxTelephony;
using Brarovo.Data.Services.PbxTelephony.Contracts;
using Brarovo.Data.Services.Plugins.AlcoholMarking;
using Brarovo.Data.Services.Plugins.AlcoholMarking.Entities;
using Brarovo.Data.Services.Plugins.AlcoholMarking.LocalStorage;
using Brarovo.Data.Services.Plugins.Edi;
using Brarovo.Data.Services.Plugins.Edi.Entities;
using Brarovo.Data.Services.Store.Egais;
using Brarovo.Data.Services.Store.Egais.Contracts;
using Brarovo.Data.Services.Surveys;
using Brarovo.Data.Services.Tips;
using Brarovo.Data.Services.Tips.HtmlInteraction;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.MsgPack;
using Brarovo.Nancy;
using Brarovo.MsgPack.Serializers;

namespace Brarovo.Data
{
    /// <summary>
    /// Callers write ServiceClientFactory.X instead of resolving the factory themselves. To add a
    /// service, first add the member to IServiceClientFactory, because every property here reads
    /// the member of the same name and won't compile without it. Then add the interface's namespace
    /// to the using list if it is not already there, and add a one-line property that forwards to
    /// Instance.
    /// </summary>
    public static class ServiceClientFactory
    {
        /// <summary>
        /// This getter does not store the factory in a static field, so a read always goes back to
        /// the container and uses whatever it returns at that moment. The class keeps no static
        /// state, so it has no locking of its own, and any concurrency behaviour comes from the
        /// container. The cost is one Resolve per property read.
        /// </summary>
        private static IServiceClientFactory Instance
        {
            get
            {
                // DiHelper.Container is read at call time, so it must be set up before the first
                // property read. If Resolve throws, for example because the interface is not
                // registered, the exception comes straight out of whichever public property was
                // read.
                return DiHelper.Container.Resolve<IServiceClientFactory>();
            }
        }

        /// <summary>
        /// Every public property below has this same shape: read Instance, then return the member
        /// of the same name. Calling ServiceClientFactory.AccountingService twice in a row resolves
        /// the factory twice. Storing the value in a local first needs one resolve and ensures both
        /// calls reach the same object.
        /// </summary>
        public static IAccountingService AccountingService => Instance.AccountingService;

        public static ICashFlowService CashFlowService => Instance.CashFlowService;

        public static IUnpaidDocumentsService UnpaidDocumentsService => Instance.UnpaidDocumentsService;

        public static IEntitiesService EntitiesService => Instance.EntitiesService;

        public static IUpdateService UpdateService => Instance.UpdateService;

        public static ICompositeUpdateService CompositeUpdateService => Instance.CompositeUpdateService;

        public static IDocumentGroupOperationService DocumentGroupOperationService => Instance.DocumentGroupOperationService;

        public static IDocumentService DocumentService => Instance.DocumentService;

        /// <summary>
        /// The employee-related properties here, with PayrollService among them, are separate
        /// reads. Code that uses several of them resolves the factory once per property it touches.
        /// </summary>
        public static IEmployeesService EmployeesService => Instance.EmployeesService;

        public static IPayrollService PayrollService => Instance.PayrollService;

        public static IEmployeesPlanningService EmployeesPlanningService => Instance.EmployeesPlanningService;

        public static IEmployeesReportsService EmployeesReportsService => Instance.EmployeesReportsService;

        /// <summary>
        /// The Braratro services are spread across this list rather than kept in one run: cards and
        /// news here, card settings further down, and the Biz services near the end. When searching
        /// for one, go by the property name instead of its position.
        /// </summary>
        public static IBraratroCardService BraratroCardService => Instance.BraratroCardService;

        public static IBraratroNewsService BraratroNewsService => Instance.BraratroNewsService;

        public static IImageService ImageService => Instance.ImageService;

        public static ILocalTaxService LocalTaxService => Instance.LocalTaxService;

        public static INoticeService NoticeService => Instance.NoticeService;

        public static IScheduledPaymentService ScheduledPaymentService => Instance.ScheduledPaymentService;

        public static IClientPriceCategoryService ClientPriceCategoryService => Instance.ClientPriceCategoryService;

        public static IPricingService PricingService => Instance.PricingService;

        /// <summary>
        /// The order of the properties has no effect on behaviour. No property depends on another
        /// having been read first, since each read resolves independently. A new entry can
        /// therefore go anywhere in the class.
        /// </summary>
        public static IAccountingReportsService AccountingReportsService => Instance.AccountingReportsService;

        public static IFrontReportsService FrontReportsService => Instance.FrontReportsService;

        public static IAnnualPnLBudgetService AnnualPnLBudgetService => Instance.AnnualPnLBudgetService;

        public static IMonthlyPnLBudgetService MonthlyPnLBudgetService => Instance.MonthlyPnLBudgetService;

        public static ICashFlowReportService CashFlowReportService => Instance.CashFlowReportService;

        public static ICounteragentSummaryReportsService CounteragentSummaryReportsService => Instance.CounteragentSummaryReportsService;

        public static IExport1CService Export1CService => Instance.Export1CService;

        public static IFoodcostAnalysisService FoodcostAnalysisService => Instance.FoodcostAnalysisService;

        public static IGoodMoveReportService GoodMoveReportService => Instance.GoodMoveReportService;

        public static IOlapReportService OlapReportService => Instance.OlapReportService;

        public static IPurchasingReportService PurchasingReportService => Instance.PurchasingReportService;

        public static ISalesReportService SalesReportService => Instance.SalesReportService;

        public static IReservesService ReservesService => Instance.ReservesService;

        public static ISessionsService SessionsService => Instance.SessionsService;

        public static ISalesAnalysisService SalesAnalysisService => Instance.SalesAnalysisService;

        /// <summary>
        /// Nothing in this class checks who is calling or whether a session exists. The getter only
        /// forwards, so any such handling lives behind the returned object or inside the factory.
        /// </summary>
        public static IAuthorizationService AuthorizationService => Instance.AuthorizationService;

        public static IBinaryStorageService BinaryStorageService => Instance.BinaryStorageService;

        public static IModifierSchemasService ModifierSchemasService => Instance.ModifierSchemasService;

        public static IProductPriceFixedMarkupService ProductPriceFixedMarkupService => Instance.ProductPriceFixedMarkupService;

        public static IProductsAssemblyChartService ProductsAssemblyChartService => Instance.ProductsAssemblyChartService;

        public static IProductsAssemblyInfoService ProductsAssemblyInfoService => Instance.ProductsAssemblyInfoService;

        /// <summary>
        /// The getter passes on whatever the factory member returns, including null, without a
        /// check. A caller that can see a null result must handle it itself.
        /// </summary>
        public static IProductsService ProductsService => Instance.ProductsService;

        public static IStoreReportsService StoreReportsService => Instance.StoreReportsService;

        public static IStoreService StoreService => Instance.StoreService;

        public static IAlcoholService AlcoholService => Instance.AlcoholService;

        public static IExternalHierarchyService ExternalHierarchyService => Instance.ExternalHierarchyService;

        public static IComboService ComboService => Instance.ComboService;

        public static IIncomingReturnedInvoiceService IncomingReturnedInvoiceService => Instance.IncomingReturnedInvoiceService;

        public static IOutgoingInvoiceService OutgoingInvoiceService => Instance.OutgoingInvoiceService;

        public static IIndependentPriceListService IndependentPriceListService => Instance.IndependentPriceListService;

        public static ISupplierPriceListService SupplierPriceListService => Instance.SupplierPriceListService;

        public static IStoreReplenishmentService StoreReplenishmentService => Instance.StoreReplenishmentService;

        public static ITemplateReportService TemplateReportService => Instance.TemplateReportService;

        public static IVatInvoiceService VatInvoiceService => Instance.VatInvoiceService;

        public static ICorporationService CorporationService => Instance.CorporationService;

        public static ICorporationSettingsService CorporationSettingsService => Instance.CorporationSettingsService;

        public static IDepartmentService DepartmentService => Instance.DepartmentService;

        public static IMenuService MenuService => Instance.MenuService;

        public static IPriceListUpdateService PriceListUpdateService => Instance.PriceListUpdateService;

        public static ISynchroEntityService SynchroEntityService => Instance.SynchroEntityService;

        public static IConsolidatedOrderService ConsolidatedOrderService => Instance.ConsolidatedOrderService;

        public static IPreparedRegisterService PreparedRegisterService => Instance.PreparedRegisterService;

        public static IProductionOrderBlankService ProductionOrderBlankService => Instance.ProductionOrderBlankService;

        public static IProductionService ProductionService => Instance.ProductionService;

        public static IAgentService AgentService => Instance.AgentService;

        /// <summary>
        /// Despite the Manager suffix, this is exposed and resolved exactly like the service
        /// properties and gets no special lifetime handling here.
        /// </summary>
        public static IPaymentConstraintsManager PaymentConstraintsManager => Instance.PaymentConstraintsManager;

        public static IBrarovoSetupService BrarovoSetupService => Instance.BrarovoSetupService;

        public static ITablesEditorService TablesEditorService => Instance.TablesEditorService;

        public static IDBMaintenanceService DBMaintenanceService => Instance.DBMaintenanceService;

        public static IDeliveryTerminalService DeliveryTerminalService => Instance.DeliveryTerminalService;

        public static IEdiService EdiService => Instance.EdiService;

        public static IAlcoholMarkingPluginService AlcoholMarkingPluginService => Instance.AlcoholMarkingPluginService;

        /// <summary>
        /// The Egais properties from here to EgaisUnsealService are independent reads. A workflow
        /// that spans several of them resolves the factory once per read, and nothing here ties
        /// them to one shared object.
        /// </summary>
        public static IEgaisBalanceService EgaisBalanceService => Instance.EgaisBalanceService;

        public static IEgaisDeclarationService EgaisDeclarationService => Instance.EgaisDeclarationService;

        public static IEgaisDocumentsFrontService EgaisDocumentsFrontService => Instance.EgaisDocumentsFrontService;

        public static IEgaisDocumentsService EgaisDocumentsService => Instance.EgaisDocumentsService;

        public static IEgaisEntitiesService EgaisEntitiesService => Instance.EgaisEntitiesService;

        public static IEgaisIncomingInvoicesService EgaisIncomingInvoicesService => Instance.EgaisIncomingInvoicesService;

        public static IEgaisInventoryService EgaisInventoryService => Instance.EgaisInventoryService;

        public static IEgaisInvoicesService EgaisInvoicesService => Instance.EgaisInvoicesService;

        public static IEgaisOutgoingInvoicesService EgaisOutgoingInvoicesService => Instance.EgaisOutgoingInvoicesService;

        public static IEgaisReconciliationService EgaisReconciliationService => Instance.EgaisReconciliationService;

        public static IEgaisRepealService EgaisRepealService => Instance.EgaisRepealService;

        public static IEgaisSalesService EgaisSalesService => Instance.EgaisSalesService;

        public static IEgaisService EgaisService => Instance.EgaisService;

        public static IEgaisUnsealService EgaisUnsealService => Instance.EgaisUnsealService;

        public static IFranchiseService FranchiseService => Instance.FranchiseService;

        public static IServiceFeeService ServiceFeeService => Instance.ServiceFeeService;

        public static IKladrService KladrService => Instance.KladrService;

        public static ICityService CityService => Instance.CityService;

        public static IStreetService StreetService => Instance.StreetService;

        public static IAnnouncementService AnnouncementService => Instance.AnnouncementService;

        public static ICardProcessingService CardProcessingService => Instance.CardProcessingService;

        public static IEdelweissConfigurationService EdelweissConfigurationService => Instance.EdelweissConfigurationService;

        public static IEpitomeConfigurationService EpitomeConfigurationService => Instance.EpitomeConfigurationService;

        public static IHoistConfigurationService HoistConfigurationService => Instance.HoistConfigurationService;

        public static IBraratroCard5SettingsService BraratroCard5SettingsService => Instance.BraratroCard5SettingsService;

        public static ICurrencyRateService CurrencyRateService => Instance.CurrencyRateService;

        public static ICurrencyService CurrencyService => Instance.CurrencyService;

        /// <summary>
        /// This type does not follow the Service naming, but it is forwarded the same way. Code
        /// that must reach the same ICustomerEvents object again later should keep the returned
        /// reference, because this class does not promise that a later read returns the same
        /// object.
        /// </summary>
        public static ICustomerEvents CustomerEvents => Instance.CustomerEvents;

        public static ICustomerService CustomerService => Instance.CustomerService;

        public static IDeliveryService DeliveryService => Instance.DeliveryService;

        public static IDeliveryOrderGeocodeService DeliveryOrderGeocodeService => Instance.DeliveryOrderGeocodeService;
        
        public static IDeliveryHeatMapService DeliveryHeatMapService => Instance.DeliveryHeatMapService;

        public static IBrdDataLoadingService BrdDataLoadingService => Instance.BrdDataLoadingService;

        public static ITerminalDeliveryDurationService TerminalDeliveryDurationService => Instance.TerminalDeliveryDurationService;

        public static IDeliveryTerminalWorkloadService DeliveryTerminalWorkloadService => Instance.DeliveryTerminalWorkloadService;

        public static IDeliveryExternalAssignationService DeliveryExternalAssignationService => Instance.DeliveryExternalAssignationService;

        public static IDeliveryLogisticsService DeliveryLogisticsService => Instance.DeliveryLogisticsService;

        public static IMarketingSourceService MarketingSourceService => Instance.MarketingSourceService;

        public static IDiscountService DiscountService => Instance.DiscountService;

        public static ILuckyTicketService LuckyTicketService => Instance.LuckyTicketService;

        public static IPastOrdersService PastOrdersService => Instance.PastOrdersService;

        public static IChequeTemplateService ChequeTemplateService => Instance.ChequeTemplateService;

        public static IStiReportService StiReportService => Instance.StiReportService;

        public static IRegionsService RegionsService => Instance.RegionsService;

        /// <summary>
        /// Like PaymentConstraintsManager, this Helper-named member is exposed through the same
        /// factory forwarding as the services around it.
        /// </summary>
        public static IQuickLabelsHelper QuickLabelsHelper => Instance.QuickLabelsHelper;

        public static ISurveyItemsService SurveyItemsService => Instance.SurveyItemsService;

        public static IServerUpgradeService ServerUpgradeService => Instance.ServerUpgradeService;

        public static IFrontUpdateService FrontUpdateService => Instance.FrontUpdateService;

        public static IEmailSendingService EmailSendingService => Instance.EmailSendingService;

        public static IFindFaceService FindFaceService => Instance.FindFaceService;

        public static ISmsSendingService SmsSendingService => Instance.SmsSendingService;

        public static IStopListService StopListService => Instance.StopListService;

        public static IBraratroBizService BraratroBizService => Instance.BraratroBizService;

        public static IBraratroBizRegistrationService BraratroBizRegistrationService => Instance.BraratroBizRegistrationService;

        public static IBraratroBizConnectionService BraratroBizConnectionService => Instance.BraratroBizConnectionService;

        public static IIncentiveService IncentiveService => Instance.IncentiveService;

        public static ILicenseService LicenseService => Instance.LicenseService;

        public static IHttpReverseTunnelProxyService HttpReverseTunnelProxyService => Instance.HttpReverseTunnelProxyService;

        public static IPbxService PbxService => Instance.PbxService;

        public static IPermissionService PermissionService => Instance.PermissionService;

        /// <summary>
        /// The three replication properties are separate reads. Code that uses master and slave
        /// clients together resolves the factory once for each property it reads.
        /// </summary>
        public static IReplicationService ReplicationService => Instance.ReplicationService;

        public static IReplicationMasterServerService ReplicationMasterServerService => Instance.ReplicationMasterServerService;

        public static IReplicationSlaveServerService ReplicationSlaveServerService => Instance.ReplicationSlaveServerService;

        /// <summary>
        /// This property and LockTestService are open to any caller in the same way as the rest.
        /// The class applies no build or environment gating to them.
        /// </summary>
        public static ITestSalesGeneratorService TestSalesGeneratorService => Instance.TestSalesGeneratorService;

        public static ISystemService SystemService => Instance.SystemService;

        public static ILockTestService LockTestService => Instance.LockTestService;

        public static IHandshakeSettingsService HandshakeSettingsService => Instance.HandshakeSettingsService;

        public static IDiagnosticsService DiagnosticsService => Instance.DiagnosticsService;

        public static IWatchDogService WatchDogService => Instance.WatchDogService;

        public static IEventsService EventsService => Instance.EventsService;

        public static IInformationService InformationService => Instance.InformationService;

        /// <summary>
        /// This is the last forwarding property. Removing a member from IServiceClientFactory
        /// breaks compilation here until its property is removed as well, which keeps the two lists
        /// in step.
        /// </summary>
        public static IUsersService UsersService => Instance.UsersService;
    }
}
