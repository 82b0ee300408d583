/*
 * Declares one place from which client code reaches the service contracts it uses. Each member is
 * a get-only property typed as a service interface, for example IScheduledPaymentService,
 * IServerUpgradeService, IServiceFeeService, ISessionsService, ISmsSendingService,
 * IStiReportService or IStopListService. Callers read a property and then use that interface's
 * operations, each of which returns a call object, takes callbacks, or returns a Task. The
 * interface declares no operations of its own and fixes nothing about how or when the service
 * instances are created.
 */
namespace Brarovo.Data
{
    /// <summary>
    /// Because no property has a setter, code that holds only this interface cannot replace a
    /// service through it.
    /// </summary>
    public interface IServiceClientFactory
    {
        IAccountingService AccountingService { get; }

        ICashFlowService CashFlowService { get; }

        IUnpaidDocumentsService UnpaidDocumentsService { get; }

        IEntitiesService EntitiesService { get; }

        IUpdateService UpdateService { get; }

        ICompositeUpdateService CompositeUpdateService { get; }

        IDocumentGroupOperationService DocumentGroupOperationService { get; }

        IDocumentService DocumentService { get; }

        IEmployeesService EmployeesService { get; }

        IPayrollService PayrollService { get; }

        IEmployeesPlanningService EmployeesPlanningService { get; }

        IEmployeesReportsService EmployeesReportsService { get; }

        IBraratroCardService BraratroCardService { get; }

        IBraratroNewsService BraratroNewsService { get; }

        IImageService ImageService { get; }

        ILocalTaxService LocalTaxService { get; }

        INoticeService NoticeService { get; }

        /// <summary>
        /// Gives the scheduled payment operations, including generating payments from requests,
        /// counting them first, and creating or finding their transactions.
        /// </summary>
        IScheduledPaymentService ScheduledPaymentService { get; }

        IClientPriceCategoryService ClientPriceCategoryService { get; }

        IPricingService PricingService { get; }

        IAccountingReportsService AccountingReportsService { get; }

        IFrontReportsService FrontReportsService { get; }

        IAnnualPnLBudgetService AnnualPnLBudgetService { get; }

        IMonthlyPnLBudgetService MonthlyPnLBudgetService { get; }

        ICashFlowReportService CashFlowReportService { get; }

        ICounteragentSummaryReportsService CounteragentSummaryReportsService { get; }

        IExport1CService Export1CService { get; }

        IFoodcostAnalysisService FoodcostAnalysisService { get; }

        IGoodMoveReportService GoodMoveReportService { get; }

        IOlapReportService OlapReportService { get; }

        IPurchasingReportService PurchasingReportService { get; }

        ISalesReportService SalesReportService { get; }

        IReservesService ReservesService { get; }

        /// <summary>
        /// Gives the session checks and the loading and saving of the closed-session document.
        /// </summary>
        ISessionsService SessionsService { get; }

        ISalesAnalysisService SalesAnalysisService { get; }

        IAuthorizationService AuthorizationService { get; }

        IBinaryStorageService BinaryStorageService { get; }

        IModifierSchemasService ModifierSchemasService { get; }

        IProductPriceFixedMarkupService ProductPriceFixedMarkupService { get; }

        IProductsAssemblyChartService ProductsAssemblyChartService { get; }

        IProductsAssemblyInfoService ProductsAssemblyInfoService { get; }

        IProductsService ProductsService { get; }

        IStoreReportsService StoreReportsService { get; }

        IStoreService StoreService { get; }

        IAlcoholService AlcoholService { get; }

        IExternalHierarchyService ExternalHierarchyService { get; }

        IComboService ComboService { get; }

        IIncomingReturnedInvoiceService IncomingReturnedInvoiceService { get; }

        IOutgoingInvoiceService OutgoingInvoiceService { get; }

        IIndependentPriceListService IndependentPriceListService { get; }

        ISupplierPriceListService SupplierPriceListService { get; }

        IStoreReplenishmentService StoreReplenishmentService { get; }

        ITemplateReportService TemplateReportService { get; }

        IVatInvoiceService VatInvoiceService { get; }

        ICorporationService CorporationService { get; }

        ICorporationSettingsService CorporationSettingsService { get; }

        IDepartmentService DepartmentService { get; }

        IMenuService MenuService { get; }

        IPriceListUpdateService PriceListUpdateService { get; }

        ISynchroEntityService SynchroEntityService { get; }

        IConsolidatedOrderService ConsolidatedOrderService { get; }

        IPreparedRegisterService PreparedRegisterService { get; }

        IProductionOrderBlankService ProductionOrderBlankService { get; }

        IProductionService ProductionService { get; }

        IAgentService AgentService { get; }

        /// <summary>
        /// This member and others such as CustomerEvents and QuickLabelsHelper are read the same
        /// way as the service properties.
        /// </summary>
        IPaymentConstraintsManager PaymentConstraintsManager { get; }

        IBrarovoSetupService BrarovoSetupService { get; }

        ITablesEditorService TablesEditorService { get; }

        IDBMaintenanceService DBMaintenanceService { get; }

        IDeliveryTerminalService DeliveryTerminalService { get; }

        IEdiService EdiService { get; }

        IAlcoholMarkingPluginService AlcoholMarkingPluginService { get; }

        IEgaisBalanceService EgaisBalanceService { get; }

        IEgaisDeclarationService EgaisDeclarationService { get; }

        IEgaisDocumentsFrontService EgaisDocumentsFrontService { get; }

        IEgaisDocumentsService EgaisDocumentsService { get; }

        IEgaisEntitiesService EgaisEntitiesService { get; }

        IEgaisIncomingInvoicesService EgaisIncomingInvoicesService { get; }

        IEgaisInventoryService EgaisInventoryService { get; }

        IEgaisInvoicesService EgaisInvoicesService { get; }

        IEgaisOutgoingInvoicesService EgaisOutgoingInvoicesService { get; }

        IEgaisReconciliationService EgaisReconciliationService { get; }

        IEgaisRepealService EgaisRepealService { get; }

        IEgaisSalesService EgaisSalesService { get; }

        IEgaisService EgaisService { get; }

        IEgaisUnsealService EgaisUnsealService { get; }

        IFranchiseService FranchiseService { get; }

        /// <summary>
        /// Gives the add, update, list, delete and undelete operations for ServiceFee objects.
        /// </summary>
        IServiceFeeService ServiceFeeService { get; }

        IKladrService KladrService { get; }

        ICityService CityService { get; }

        IStreetService StreetService { get; }

        IAnnouncementService AnnouncementService { get; }

        ICardProcessingService CardProcessingService { get; }

        IEdelweissConfigurationService EdelweissConfigurationService { get; }

        IEpitomeConfigurationService EpitomeConfigurationService { get; }

        IHoistConfigurationService HoistConfigurationService { get; }

        IBraratroCard5SettingsService BraratroCard5SettingsService { get; }

        ICurrencyRateService CurrencyRateService { get; }

        ICurrencyService CurrencyService { get; }

        ICustomerEvents CustomerEvents { get; }

        ICustomerService CustomerService { get; }

        IDeliveryService DeliveryService { get; }

        IDeliveryOrderGeocodeService DeliveryOrderGeocodeService { get; }

        IDeliveryHeatMapService DeliveryHeatMapService { get; }

        IBrdDataLoadingService BrdDataLoadingService { get; }

        ITerminalDeliveryDurationService TerminalDeliveryDurationService { get; }

        IDeliveryTerminalWorkloadService DeliveryTerminalWorkloadService { get; }
        /// <summary>
        /// These two properties sit next to each other with no blank line between them, unlike the
        /// rest; the order of properties has no effect on their use.
        /// </summary>
        IDeliveryExternalAssignationService DeliveryExternalAssignationService { get; }

        IDeliveryLogisticsService DeliveryLogisticsService { get; }

        IMarketingSourceService MarketingSourceService { get; }

        IDiscountService DiscountService { get; }

        ILuckyTicketService LuckyTicketService { get; }

        IPastOrdersService PastOrdersService { get; }

        IChequeTemplateService ChequeTemplateService { get; }

        /// <summary>
        /// Gives the operations that look up a report template by StiReportType, save it and delete
        /// it.
        /// </summary>
        IStiReportService StiReportService { get; }

        IRegionsService RegionsService { get; }

        IQuickLabelsHelper QuickLabelsHelper { get; }

        ISurveyItemsService SurveyItemsService { get; }

        /// <summary>
        /// Gives the upgrade report and the calls that send terminal upgrade state and server
        /// upgrade settings.
        /// </summary>
        IServerUpgradeService ServerUpgradeService { get; }

        IFrontUpdateService FrontUpdateService { get; }

        IEmailSendingService EmailSendingService { get; }

        IFindFaceService FindFaceService { get; }

        /// <summary>
        /// Gives a single operation, SendSms, which takes an SmsSendingRequest and yields an
        /// SmsSendingResultDto in each of its three forms.
        /// </summary>
        ISmsSendingService SmsSendingService { get; }

        /// <summary>
        /// Gives a single operation that fetches a stop list update for a revision the caller
        /// already knows.
        /// </summary>
        IStopListService StopListService { get; }

        IBraratroBizService BraratroBizService { get; }

        IBraratroBizRegistrationService BraratroBizRegistrationService { get; }

        IBraratroBizConnectionService BraratroBizConnectionService { get; }

        IIncentiveService IncentiveService { get; }

        ILicenseService LicenseService { get; }

        IHttpReverseTunnelProxyService HttpReverseTunnelProxyService { get; }

        IPbxService PbxService { get; }

        IPermissionService PermissionService { get; }

        IReplicationService ReplicationService { get; }

        IReplicationMasterServerService ReplicationMasterServerService { get; }

        IReplicationSlaveServerService ReplicationSlaveServerService { get; }

        ITestSalesGeneratorService TestSalesGeneratorService { get; }

        ISystemService SystemService { get; }

        ILockTestService LockTestService { get; }

        IHandshakeSettingsService HandshakeSettingsService { get; }

        IDiagnosticsService DiagnosticsService { get; }

        IWatchDogService WatchDogService { get; }

        IEventsService EventsService { get; }

        IInformationService InformationService { get; }

        /// <summary>
        /// The list ends here; a service added to the client needs its own property declared in
        /// this interface before callers can reach it through the factory.
        /// </summary>
        IUsersService UsersService { get; }
    }
}
