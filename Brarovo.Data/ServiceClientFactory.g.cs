using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Contains factory methods for creating service clients
    /// </summary>
    /// <exclude />
	internal class ServiceClientFactoryInternal : IServiceClientFactory
    {
        private readonly Lazy<IAccountingService> accountingService = new Lazy<IAccountingService>(() => new AccountingService());

        /// <summary>
        /// Returns client for IAccountingService
        /// </summary>
        public IAccountingService AccountingService
        {
            get { return accountingService.Value; }
        }

        private readonly Lazy<ICashFlowService> cashFlowService = new Lazy<ICashFlowService>(() => new CashFlowService());

        /// <summary>
        /// Returns client for ICashFlowService
        /// </summary>
        public ICashFlowService CashFlowService
        {
            get { return cashFlowService.Value; }
        }

        private readonly Lazy<IUnpaidDocumentsService> unpaidDocumentsService = new Lazy<IUnpaidDocumentsService>(() => new UnpaidDocumentsService());

        /// <summary>
        /// Returns client for IUnpaidDocumentsService
        /// </summary>
        public IUnpaidDocumentsService UnpaidDocumentsService
        {
            get { return unpaidDocumentsService.Value; }
        }

        private readonly Lazy<IEntitiesService> entitiesService = new Lazy<IEntitiesService>(() => new EntitiesService());

        /// <summary>
        /// Returns client for IEntitiesService
        /// </summary>
        public IEntitiesService EntitiesService
        {
            get { return entitiesService.Value; }
        }

        private readonly Lazy<IUpdateService> updateService = new Lazy<IUpdateService>(() => new UpdateService());

        /// <summary>
        /// Returns client for IUpdateService
        /// </summary>
        public IUpdateService UpdateService
        {
            get { return updateService.Value; }
        }

        private readonly Lazy<ICompositeUpdateService> compositeUpdateService = new Lazy<ICompositeUpdateService>(() => new CompositeUpdateService());

        /// <summary>
        /// Returns client for ICompositeUpdateService
        /// </summary>
        public ICompositeUpdateService CompositeUpdateService
        {
            get { return compositeUpdateService.Value; }
        }

        private readonly Lazy<IDocumentGroupOperationService> documentGroupOperationService = new Lazy<IDocumentGroupOperationService>(() => new DocumentGroupOperationService());

        /// <summary>
        /// Returns client for IDocumentGroupOperationService
        /// </summary>
        public IDocumentGroupOperationService DocumentGroupOperationService
        {
            get { return documentGroupOperationService.Value; }
        }

        private readonly Lazy<IDocumentService> documentService = new Lazy<IDocumentService>(() => new DocumentService());

        /// <summary>
        /// Returns client for IDocumentService
        /// </summary>
        public IDocumentService DocumentService
        {
            get { return documentService.Value; }
        }

        private readonly Lazy<IEmployeesService> employeesService = new Lazy<IEmployeesService>(() => new EmployeesService());

        /// <summary>
        /// Returns client for IEmployeesService
        /// </summary>
        public IEmployeesService EmployeesService
        {
            get { return employeesService.Value; }
        }

        private readonly Lazy<IPayrollService> payrollService = new Lazy<IPayrollService>(() => new PayrollService());

        /// <summary>
        /// Returns client for IPayrollService
        /// </summary>
        public IPayrollService PayrollService
        {
            get { return payrollService.Value; }
        }

        private readonly Lazy<IEmployeesPlanningService> employeesPlanningService = new Lazy<IEmployeesPlanningService>(() => new EmployeesPlanningService());

        /// <summary>
        /// Returns client for IEmployeesPlanningService
        /// </summary>
        public IEmployeesPlanningService EmployeesPlanningService
        {
            get { return employeesPlanningService.Value; }
        }

        private readonly Lazy<IEmployeesReportsService> employeesReportsService = new Lazy<IEmployeesReportsService>(() => new EmployeesReportsService());

        /// <summary>
        /// Returns client for IEmployeesReportsService
        /// </summary>
        public IEmployeesReportsService EmployeesReportsService
        {
            get { return employeesReportsService.Value; }
        }

        private readonly Lazy<IBraratroCardService> braratroCardService = new Lazy<IBraratroCardService>(() => new BraratroCardService());

        /// <summary>
        /// Returns client for IBraratroCardService
        /// </summary>
        public IBraratroCardService BraratroCardService
        {
            get { return braratroCardService.Value; }
        }

        private readonly Lazy<IBraratroNewsService> braratroNewsService = new Lazy<IBraratroNewsService>(() => new BraratroNewsService());

        /// <summary>
        /// Returns client for IBraratroNewsService
        /// </summary>
        public IBraratroNewsService BraratroNewsService
        {
            get { return braratroNewsService.Value; }
        }

        private readonly Lazy<IImageService> imageService = new Lazy<IImageService>(() => new ImageService());

        /// <summary>
        /// Returns client for IImageService
        /// </summary>
        public IImageService ImageService
        {
            get { return imageService.Value; }
        }

        private readonly Lazy<ILocalTaxService> localTaxService = new Lazy<ILocalTaxService>(() => new LocalTaxService());

        /// <summary>
        /// Returns client for ILocalTaxService
        /// </summary>
        public ILocalTaxService LocalTaxService
        {
            get { return localTaxService.Value; }
        }

        private readonly Lazy<INoticeService> noticeService = new Lazy<INoticeService>(() => new NoticeService());

        /// <summary>
        /// Returns client for INoticeService
        /// </summary>
        public INoticeService NoticeService
        {
            get { return noticeService.Value; }
        }

        private readonly Lazy<IScheduledPaymentService> scheduledPaymentService = new Lazy<IScheduledPaymentService>(() => new ScheduledPaymentService());

        /// <summary>
        /// Returns client for IScheduledPaymentService
        /// </summary>
        public IScheduledPaymentService ScheduledPaymentService
        {
            get { return scheduledPaymentService.Value; }
        }

        private readonly Lazy<IClientPriceCategoryService> clientPriceCategoryService = new Lazy<IClientPriceCategoryService>(() => new ClientPriceCategoryService());

        /// <summary>
        /// Returns client for IClientPriceCategoryService
        /// </summary>
        public IClientPriceCategoryService ClientPriceCategoryService
        {
            get { return clientPriceCategoryService.Value; }
        }

        private readonly Lazy<IPricingService> pricingService = new Lazy<IPricingService>(() => new PricingService());

        /// <summary>
        /// Returns client for IPricingService
        /// </summary>
        public IPricingService PricingService
        {
            get { return pricingService.Value; }
        }

        private readonly Lazy<IAccountingReportsService> accountingReportsService = new Lazy<IAccountingReportsService>(() => new AccountingReportsService());

        /// <summary>
        /// Returns client for IAccountingReportsService
        /// </summary>
        public IAccountingReportsService AccountingReportsService
        {
            get { return accountingReportsService.Value; }
        }

        private readonly Lazy<IFrontReportsService> frontReportsService = new Lazy<IFrontReportsService>(() => new FrontReportsService());

        /// <summary>
        /// Returns client for IFrontReportsService
        /// </summary>
        public IFrontReportsService FrontReportsService
        {
            get { return frontReportsService.Value; }
        }

        private readonly Lazy<IAnnualPnLBudgetService> annualPnLBudgetService = new Lazy<IAnnualPnLBudgetService>(() => new AnnualPnLBudgetService());

        /// <summary>
        /// Returns client for IAnnualPnLBudgetService
        /// </summary>
        public IAnnualPnLBudgetService AnnualPnLBudgetService
        {
            get { return annualPnLBudgetService.Value; }
        }

        private readonly Lazy<IMonthlyPnLBudgetService> monthlyPnLBudgetService = new Lazy<IMonthlyPnLBudgetService>(() => new MonthlyPnLBudgetService());

        /// <summary>
        /// Returns client for IMonthlyPnLBudgetService
        /// </summary>
        public IMonthlyPnLBudgetService MonthlyPnLBudgetService
        {
            get { return monthlyPnLBudgetService.Value; }
        }

        private readonly Lazy<ICashFlowReportService> cashFlowReportService = new Lazy<ICashFlowReportService>(() => new CashFlowReportService());

        /// <summary>
        /// Returns client for ICashFlowReportService
        /// </summary>
        public ICashFlowReportService CashFlowReportService
        {
            get { return cashFlowReportService.Value; }
        }

        private readonly Lazy<ICounteragentSummaryReportsService> counteragentSummaryReportsService = new Lazy<ICounteragentSummaryReportsService>(() => new CounteragentSummaryReportsService());

        /// <summary>
        /// Returns client for ICounteragentSummaryReportsService
        /// </summary>
        public ICounteragentSummaryReportsService CounteragentSummaryReportsService
        {
            get { return counteragentSummaryReportsService.Value; }
        }

        private readonly Lazy<IExport1CService> export1CService = new Lazy<IExport1CService>(() => new Export1CService());

        /// <summary>
        /// Returns client for IExport1CService
        /// </summary>
        public IExport1CService Export1CService
        {
            get { return export1CService.Value; }
        }

        private readonly Lazy<IFoodcostAnalysisService> foodcostAnalysisService = new Lazy<IFoodcostAnalysisService>(() => new FoodcostAnalysisService());

        /// <summary>
        /// Returns client for IFoodcostAnalysisService
        /// </summary>
        public IFoodcostAnalysisService FoodcostAnalysisService
        {
            get { return foodcostAnalysisService.Value; }
        }

        private readonly Lazy<IGoodMoveReportService> goodMoveReportService = new Lazy<IGoodMoveReportService>(() => new GoodMoveReportService());

        /// <summary>
        /// Returns client for IGoodMoveReportService
        /// </summary>
        public IGoodMoveReportService GoodMoveReportService
        {
            get { return goodMoveReportService.Value; }
        }

        private readonly Lazy<IOlapReportService> olapReportService = new Lazy<IOlapReportService>(() => new OlapReportService());

        /// <summary>
        /// Returns client for IOlapReportService
        /// </summary>
        public IOlapReportService OlapReportService
        {
            get { return olapReportService.Value; }
        }

        private readonly Lazy<IPurchasingReportService> purchasingReportService = new Lazy<IPurchasingReportService>(() => new PurchasingReportService());

        /// <summary>
        /// Returns client for IPurchasingReportService
        /// </summary>
        public IPurchasingReportService PurchasingReportService
        {
            get { return purchasingReportService.Value; }
        }

        private readonly Lazy<ISalesReportService> salesReportService = new Lazy<ISalesReportService>(() => new SalesReportService());

        /// <summary>
        /// Returns client for ISalesReportService
        /// </summary>
        public ISalesReportService SalesReportService
        {
            get { return salesReportService.Value; }
        }

        private readonly Lazy<IReservesService> reservesService = new Lazy<IReservesService>(() => new ReservesService());

        /// <summary>
        /// Returns client for IReservesService
        /// </summary>
        public IReservesService ReservesService
        {
            get { return reservesService.Value; }
        }

        private readonly Lazy<ISessionsService> sessionsService = new Lazy<ISessionsService>(() => new SessionsService());

        /// <summary>
        /// Returns client for ISessionsService
        /// </summary>
        public ISessionsService SessionsService
        {
            get { return sessionsService.Value; }
        }

        private readonly Lazy<ISalesAnalysisService> salesAnalysisService = new Lazy<ISalesAnalysisService>(() => new SalesAnalysisService());

        /// <summary>
        /// Returns client for ISalesAnalysisService
        /// </summary>
        public ISalesAnalysisService SalesAnalysisService
        {
            get { return salesAnalysisService.Value; }
        }

        private readonly Lazy<IAuthorizationService> authorizationService = new Lazy<IAuthorizationService>(() => new AuthorizationService());

        /// <summary>
        /// Returns client for IAuthorizationService
        /// </summary>
        public IAuthorizationService AuthorizationService
        {
            get { return authorizationService.Value; }
        }

        private readonly Lazy<IBinaryStorageService> binaryStorageService = new Lazy<IBinaryStorageService>(() => new BinaryStorageService());

        /// <summary>
        /// Returns client for IBinaryStorageService
        /// </summary>
        public IBinaryStorageService BinaryStorageService
        {
            get { return binaryStorageService.Value; }
        }

        private readonly Lazy<IModifierSchemasService> modifierSchemasService = new Lazy<IModifierSchemasService>(() => new ModifierSchemasService());

        /// <summary>
        /// Returns client for IModifierSchemasService
        /// </summary>
        public IModifierSchemasService ModifierSchemasService
        {
            get { return modifierSchemasService.Value; }
        }

        private readonly Lazy<IProductPriceFixedMarkupService> productPriceFixedMarkupService = new Lazy<IProductPriceFixedMarkupService>(() => new ProductPriceFixedMarkupService());

        /// <summary>
        /// Returns client for IProductPriceFixedMarkupService
        /// </summary>
        public IProductPriceFixedMarkupService ProductPriceFixedMarkupService
        {
            get { return productPriceFixedMarkupService.Value; }
        }

        private readonly Lazy<IProductsAssemblyChartService> productsAssemblyChartService = new Lazy<IProductsAssemblyChartService>(() => new ProductsAssemblyChartService());

        /// <summary>
        /// Returns client for IProductsAssemblyChartService
        /// </summary>
        public IProductsAssemblyChartService ProductsAssemblyChartService
        {
            get { return productsAssemblyChartService.Value; }
        }

        private readonly Lazy<IProductsAssemblyInfoService> productsAssemblyInfoService = new Lazy<IProductsAssemblyInfoService>(() => new ProductsAssemblyInfoService());

        /// <summary>
        /// Returns client for IProductsAssemblyInfoService
        /// </summary>
        public IProductsAssemblyInfoService ProductsAssemblyInfoService
        {
            get { return productsAssemblyInfoService.Value; }
        }

        private readonly Lazy<IProductsService> productsService = new Lazy<IProductsService>(() => new ProductsService());

        /// <summary>
        /// Returns client for IProductsService
        /// </summary>
        public IProductsService ProductsService
        {
            get { return productsService.Value; }
        }

        private readonly Lazy<IStoreReportsService> storeReportsService = new Lazy<IStoreReportsService>(() => new StoreReportsService());

        /// <summary>
        /// Returns client for IStoreReportsService
        /// </summary>
        public IStoreReportsService StoreReportsService
        {
            get { return storeReportsService.Value; }
        }

        private readonly Lazy<IStoreService> storeService = new Lazy<IStoreService>(() => new StoreService());

        /// <summary>
        /// Returns client for IStoreService
        /// </summary>
        public IStoreService StoreService
        {
            get { return storeService.Value; }
        }

        private readonly Lazy<IAlcoholService> alcoholService = new Lazy<IAlcoholService>(() => new AlcoholService());

        /// <summary>
        /// Returns client for IAlcoholService
        /// </summary>
        public IAlcoholService AlcoholService
        {
            get { return alcoholService.Value; }
        }

        private readonly Lazy<IExternalHierarchyService> externalHierarchyService = new Lazy<IExternalHierarchyService>(() => new ExternalHierarchyService());

        /// <summary>
        /// Returns client for IExternalHierarchyService
        /// </summary>
        public IExternalHierarchyService ExternalHierarchyService
        {
            get { return externalHierarchyService.Value; }
        }

        private readonly Lazy<IComboService> comboService = new Lazy<IComboService>(() => new ComboService());

        /// <summary>
        /// Returns client for IComboService
        /// </summary>
        public IComboService ComboService
        {
            get { return comboService.Value; }
        }

        private readonly Lazy<IIncomingReturnedInvoiceService> incomingReturnedInvoiceService = new Lazy<IIncomingReturnedInvoiceService>(() => new IncomingReturnedInvoiceService());

        /// <summary>
        /// Returns client for IIncomingReturnedInvoiceService
        /// </summary>
        public IIncomingReturnedInvoiceService IncomingReturnedInvoiceService
        {
            get { return incomingReturnedInvoiceService.Value; }
        }

        private readonly Lazy<IOutgoingInvoiceService> outgoingInvoiceService = new Lazy<IOutgoingInvoiceService>(() => new OutgoingInvoiceService());

        /// <summary>
        /// Returns client for IOutgoingInvoiceService
        /// </summary>
        public IOutgoingInvoiceService OutgoingInvoiceService
        {
            get { return outgoingInvoiceService.Value; }
        }

        private readonly Lazy<IIndependentPriceListService> independentPriceListService = new Lazy<IIndependentPriceListService>(() => new IndependentPriceListService());

        /// <summary>
        /// Returns client for IIndependentPriceListService
        /// </summary>
        public IIndependentPriceListService IndependentPriceListService
        {
            get { return independentPriceListService.Value; }
        }

        private readonly Lazy<ISupplierPriceListService> supplierPriceListService = new Lazy<ISupplierPriceListService>(() => new SupplierPriceListService());

        /// <summary>
        /// Returns client for ISupplierPriceListService
        /// </summary>
        public ISupplierPriceListService SupplierPriceListService
        {
            get { return supplierPriceListService.Value; }
        }

        private readonly Lazy<IStoreReplenishmentService> storeReplenishmentService = new Lazy<IStoreReplenishmentService>(() => new StoreReplenishmentService());

        /// <summary>
        /// Returns client for IStoreReplenishmentService
        /// </summary>
        public IStoreReplenishmentService StoreReplenishmentService
        {
            get { return storeReplenishmentService.Value; }
        }

        private readonly Lazy<ITemplateReportService> templateReportService = new Lazy<ITemplateReportService>(() => new TemplateReportService());

        /// <summary>
        /// Returns client for ITemplateReportService
        /// </summary>
        public ITemplateReportService TemplateReportService
        {
            get { return templateReportService.Value; }
        }

        private readonly Lazy<IVatInvoiceService> vatInvoiceService = new Lazy<IVatInvoiceService>(() => new VatInvoiceService());

        /// <summary>
        /// Returns client for IVatInvoiceService
        /// </summary>
        public IVatInvoiceService VatInvoiceService
        {
            get { return vatInvoiceService.Value; }
        }

        private readonly Lazy<ICorporationService> corporationService = new Lazy<ICorporationService>(() => new CorporationService());

        /// <summary>
        /// Returns client for ICorporationService
        /// </summary>
        public ICorporationService CorporationService
        {
            get { return corporationService.Value; }
        }

        private readonly Lazy<ICorporationSettingsService> corporationSettingsService = new Lazy<ICorporationSettingsService>(() => new CorporationSettingsService());

        /// <summary>
        /// Returns client for ICorporationSettingsService
        /// </summary>
        public ICorporationSettingsService CorporationSettingsService
        {
            get { return corporationSettingsService.Value; }
        }

        private readonly Lazy<IDepartmentService> departmentService = new Lazy<IDepartmentService>(() => new DepartmentService());

        /// <summary>
        /// Returns client for IDepartmentService
        /// </summary>
        public IDepartmentService DepartmentService
        {
            get { return departmentService.Value; }
        }

        private readonly Lazy<IMenuService> menuService = new Lazy<IMenuService>(() => new MenuService());

        /// <summary>
        /// Returns client for IMenuService
        /// </summary>
        public IMenuService MenuService
        {
            get { return menuService.Value; }
        }

        private readonly Lazy<IPriceListUpdateService> priceListUpdateService = new Lazy<IPriceListUpdateService>(() => new PriceListUpdateService());

        /// <summary>
        /// Returns client for IPriceListUpdateService
        /// </summary>
        public IPriceListUpdateService PriceListUpdateService
        {
            get { return priceListUpdateService.Value; }
        }

        private readonly Lazy<ISynchroEntityService> synchroEntityService = new Lazy<ISynchroEntityService>(() => new SynchroEntityService());

        /// <summary>
        /// Returns client for ISynchroEntityService
        /// </summary>
        public ISynchroEntityService SynchroEntityService
        {
            get { return synchroEntityService.Value; }
        }

        private readonly Lazy<IConsolidatedOrderService> consolidatedOrderService = new Lazy<IConsolidatedOrderService>(() => new ConsolidatedOrderService());

        /// <summary>
        /// Returns client for IConsolidatedOrderService
        /// </summary>
        public IConsolidatedOrderService ConsolidatedOrderService
        {
            get { return consolidatedOrderService.Value; }
        }

        private readonly Lazy<IPreparedRegisterService> preparedRegisterService = new Lazy<IPreparedRegisterService>(() => new PreparedRegisterService());

        /// <summary>
        /// Returns client for IPreparedRegisterService
        /// </summary>
        public IPreparedRegisterService PreparedRegisterService
        {
            get { return preparedRegisterService.Value; }
        }

        private readonly Lazy<IProductionOrderBlankService> productionOrderBlankService = new Lazy<IProductionOrderBlankService>(() => new ProductionOrderBlankService());

        /// <summary>
        /// Returns client for IProductionOrderBlankService
        /// </summary>
        public IProductionOrderBlankService ProductionOrderBlankService
        {
            get { return productionOrderBlankService.Value; }
        }

        private readonly Lazy<IProductionService> productionService = new Lazy<IProductionService>(() => new ProductionService());

        /// <summary>
        /// Returns client for IProductionService
        /// </summary>
        public IProductionService ProductionService
        {
            get { return productionService.Value; }
        }

        private readonly Lazy<IAgentService> agentService = new Lazy<IAgentService>(() => new AgentService());

        /// <summary>
        /// Returns client for IAgentService
        /// </summary>
        public IAgentService AgentService
        {
            get { return agentService.Value; }
        }

        private readonly Lazy<IPaymentConstraintsManager> paymentConstraintsManager = new Lazy<IPaymentConstraintsManager>(() => new PaymentConstraintsManager());

        /// <summary>
        /// Returns client for IPaymentConstraintsManager
        /// </summary>
        public IPaymentConstraintsManager PaymentConstraintsManager
        {
            get { return paymentConstraintsManager.Value; }
        }

        private readonly Lazy<IBrarovoSetupService> brarovoSetupService = new Lazy<IBrarovoSetupService>(() => new BrarovoSetupService());

        /// <summary>
        /// Returns client for IBrarovoSetupService
        /// </summary>
        public IBrarovoSetupService BrarovoSetupService
        {
            get { return brarovoSetupService.Value; }
        }

        private readonly Lazy<ITablesEditorService> tablesEditorService = new Lazy<ITablesEditorService>(() => new TablesEditorService());

        /// <summary>
        /// Returns client for ITablesEditorService
        /// </summary>
        public ITablesEditorService TablesEditorService
        {
            get { return tablesEditorService.Value; }
        }

        private readonly Lazy<IDBMaintenanceService> dBMaintenanceService = new Lazy<IDBMaintenanceService>(() => new DBMaintenanceService());

        /// <summary>
        /// Returns client for IDBMaintenanceService
        /// </summary>
        public IDBMaintenanceService DBMaintenanceService
        {
            get { return dBMaintenanceService.Value; }
        }

        private readonly Lazy<IDeliveryTerminalService> deliveryTerminalService = new Lazy<IDeliveryTerminalService>(() => new DeliveryTerminalService());

        /// <summary>
        /// Returns client for IDeliveryTerminalService
        /// </summary>
        public IDeliveryTerminalService DeliveryTerminalService
        {
            get { return deliveryTerminalService.Value; }
        }

        private readonly Lazy<IEdiService> ediService = new Lazy<IEdiService>(() => new EdiService());

        /// <summary>
        /// Returns client for IEdiService
        /// </summary>
        public IEdiService EdiService
        {
            get { return ediService.Value; }
        }

        private readonly Lazy<IAlcoholMarkingPluginService> alcoholMarkingPluginService = new Lazy<IAlcoholMarkingPluginService>(() => new AlcoholMarkingPluginService());

        /// <summary>
        /// Returns client for IAlcoholMarkingPluginService
        /// </summary>
        public IAlcoholMarkingPluginService AlcoholMarkingPluginService
        {
            get { return alcoholMarkingPluginService.Value; }
        }

        private readonly Lazy<IEgaisBalanceService> egaisBalanceService = new Lazy<IEgaisBalanceService>(() => new EgaisBalanceService());

        /// <summary>
        /// Returns client for IEgaisBalanceService
        /// </summary>
        public IEgaisBalanceService EgaisBalanceService
        {
            get { return egaisBalanceService.Value; }
        }

        private readonly Lazy<IEgaisDeclarationService> egaisDeclarationService = new Lazy<IEgaisDeclarationService>(() => new EgaisDeclarationService());

        /// <summary>
        /// Returns client for IEgaisDeclarationService
        /// </summary>
        public IEgaisDeclarationService EgaisDeclarationService
        {
            get { return egaisDeclarationService.Value; }
        }

        private readonly Lazy<IEgaisDocumentsFrontService> egaisDocumentsFrontService = new Lazy<IEgaisDocumentsFrontService>(() => new EgaisDocumentsFrontService());

        /// <summary>
        /// Returns client for IEgaisDocumentsFrontService
        /// </summary>
        public IEgaisDocumentsFrontService EgaisDocumentsFrontService
        {
            get { return egaisDocumentsFrontService.Value; }
        }

        private readonly Lazy<IEgaisDocumentsService> egaisDocumentsService = new Lazy<IEgaisDocumentsService>(() => new EgaisDocumentsService());

        /// <summary>
        /// Returns client for IEgaisDocumentsService
        /// </summary>
        public IEgaisDocumentsService EgaisDocumentsService
        {
            get { return egaisDocumentsService.Value; }
        }

        private readonly Lazy<IEgaisEntitiesService> egaisEntitiesService = new Lazy<IEgaisEntitiesService>(() => new EgaisEntitiesService());

        /// <summary>
        /// Returns client for IEgaisEntitiesService
        /// </summary>
        public IEgaisEntitiesService EgaisEntitiesService
        {
            get { return egaisEntitiesService.Value; }
        }

        private readonly Lazy<IEgaisIncomingInvoicesService> egaisIncomingInvoicesService = new Lazy<IEgaisIncomingInvoicesService>(() => new EgaisIncomingInvoicesService());

        /// <summary>
        /// Returns client for IEgaisIncomingInvoicesService
        /// </summary>
        public IEgaisIncomingInvoicesService EgaisIncomingInvoicesService
        {
            get { return egaisIncomingInvoicesService.Value; }
        }

        private readonly Lazy<IEgaisInventoryService> egaisInventoryService = new Lazy<IEgaisInventoryService>(() => new EgaisInventoryService());

        /// <summary>
        /// Returns client for IEgaisInventoryService
        /// </summary>
        public IEgaisInventoryService EgaisInventoryService
        {
            get { return egaisInventoryService.Value; }
        }

        private readonly Lazy<IEgaisInvoicesService> egaisInvoicesService = new Lazy<IEgaisInvoicesService>(() => new EgaisInvoicesService());

        /// <summary>
        /// Returns client for IEgaisInvoicesService
        /// </summary>
        public IEgaisInvoicesService EgaisInvoicesService
        {
            get { return egaisInvoicesService.Value; }
        }

        private readonly Lazy<IEgaisOutgoingInvoicesService> egaisOutgoingInvoicesService = new Lazy<IEgaisOutgoingInvoicesService>(() => new EgaisOutgoingInvoicesService());

        /// <summary>
        /// Returns client for IEgaisOutgoingInvoicesService
        /// </summary>
        public IEgaisOutgoingInvoicesService EgaisOutgoingInvoicesService
        {
            get { return egaisOutgoingInvoicesService.Value; }
        }

        private readonly Lazy<IEgaisReconciliationService> egaisReconciliationService = new Lazy<IEgaisReconciliationService>(() => new EgaisReconciliationService());

        /// <summary>
        /// Returns client for IEgaisReconciliationService
        /// </summary>
        public IEgaisReconciliationService EgaisReconciliationService
        {
            get { return egaisReconciliationService.Value; }
        }

        private readonly Lazy<IEgaisRepealService> egaisRepealService = new Lazy<IEgaisRepealService>(() => new EgaisRepealService());

        /// <summary>
        /// Returns client for IEgaisRepealService
        /// </summary>
        public IEgaisRepealService EgaisRepealService
        {
            get { return egaisRepealService.Value; }
        }

        private readonly Lazy<IEgaisSalesService> egaisSalesService = new Lazy<IEgaisSalesService>(() => new EgaisSalesService());

        /// <summary>
        /// Returns client for IEgaisSalesService
        /// </summary>
        public IEgaisSalesService EgaisSalesService
        {
            get { return egaisSalesService.Value; }
        }

        private readonly Lazy<IEgaisService> egaisService = new Lazy<IEgaisService>(() => new EgaisService());

        /// <summary>
        /// Returns client for IEgaisService
        /// </summary>
        public IEgaisService EgaisService
        {
            get { return egaisService.Value; }
        }

        private readonly Lazy<IEgaisUnsealService> egaisUnsealService = new Lazy<IEgaisUnsealService>(() => new EgaisUnsealService());

        /// <summary>
        /// Returns client for IEgaisUnsealService
        /// </summary>
        public IEgaisUnsealService EgaisUnsealService
        {
            get { return egaisUnsealService.Value; }
        }

        private readonly Lazy<IFranchiseService> franchiseService = new Lazy<IFranchiseService>(() => new FranchiseService());

        /// <summary>
        /// Returns client for IFranchiseService
        /// </summary>
        public IFranchiseService FranchiseService
        {
            get { return franchiseService.Value; }
        }

        private readonly Lazy<IServiceFeeService> serviceFeeService = new Lazy<IServiceFeeService>(() => new ServiceFeeService());

        /// <summary>
        /// Returns client for IServiceFeeService
        /// </summary>
        public IServiceFeeService ServiceFeeService
        {
            get { return serviceFeeService.Value; }
        }

        private readonly Lazy<IKladrService> kladrService = new Lazy<IKladrService>(() => new KladrService());

        /// <summary>
        /// Returns client for IKladrService
        /// </summary>
        public IKladrService KladrService
        {
            get { return kladrService.Value; }
        }

        private readonly Lazy<ICityService> cityService = new Lazy<ICityService>(() => new CityService());

        /// <summary>
        /// Returns client for ICityService
        /// </summary>
        public ICityService CityService
        {
            get { return cityService.Value; }
        }

        private readonly Lazy<IStreetService> streetService = new Lazy<IStreetService>(() => new StreetService());

        /// <summary>
        /// Returns client for IStreetService
        /// </summary>
        public IStreetService StreetService
        {
            get { return streetService.Value; }
        }

        private readonly Lazy<IAnnouncementService> announcementService = new Lazy<IAnnouncementService>(() => new AnnouncementService());

        /// <summary>
        /// Returns client for IAnnouncementService
        /// </summary>
        public IAnnouncementService AnnouncementService
        {
            get { return announcementService.Value; }
        }

        private readonly Lazy<ICardProcessingService> cardProcessingService = new Lazy<ICardProcessingService>(() => new CardProcessingService());

        /// <summary>
        /// Returns client for ICardProcessingService
        /// </summary>
        public ICardProcessingService CardProcessingService
        {
            get { return cardProcessingService.Value; }
        }

        private readonly Lazy<IEdelweissConfigurationService> edelweissConfigurationService = new Lazy<IEdelweissConfigurationService>(() => new EdelweissConfigurationService());

        /// <summary>
        /// Returns client for IEdelweissConfigurationService
        /// </summary>
        public IEdelweissConfigurationService EdelweissConfigurationService
        {
            get { return edelweissConfigurationService.Value; }
        }

        private readonly Lazy<IEpitomeConfigurationService> epitomeConfigurationService = new Lazy<IEpitomeConfigurationService>(() => new EpitomeConfigurationService());

        /// <summary>
        /// Returns client for IEpitomeConfigurationService
        /// </summary>
        public IEpitomeConfigurationService EpitomeConfigurationService
        {
            get { return epitomeConfigurationService.Value; }
        }

        private readonly Lazy<IHoistConfigurationService> hoistConfigurationService = new Lazy<IHoistConfigurationService>(() => new HoistConfigurationService());

        /// <summary>
        /// Returns client for IHoistConfigurationService
        /// </summary>
        public IHoistConfigurationService HoistConfigurationService
        {
            get { return hoistConfigurationService.Value; }
        }

        private readonly Lazy<IBraratroCard5SettingsService> braratroCard5SettingsService = new Lazy<IBraratroCard5SettingsService>(() => new BraratroCard5SettingsService());

        /// <summary>
        /// Returns client for IBraratroCard5SettingsService
        /// </summary>
        public IBraratroCard5SettingsService BraratroCard5SettingsService
        {
            get { return braratroCard5SettingsService.Value; }
        }

        private readonly Lazy<ICurrencyRateService> currencyRateService = new Lazy<ICurrencyRateService>(() => new CurrencyRateService());

        /// <summary>
        /// Returns client for ICurrencyRateService
        /// </summary>
        public ICurrencyRateService CurrencyRateService
        {
            get { return currencyRateService.Value; }
        }

        private readonly Lazy<ICurrencyService> currencyService = new Lazy<ICurrencyService>(() => new CurrencyService());

        /// <summary>
        /// Returns client for ICurrencyService
        /// </summary>
        public ICurrencyService CurrencyService
        {
            get { return currencyService.Value; }
        }

        private readonly Lazy<ICustomerEvents> customerEvents = new Lazy<ICustomerEvents>(() => new CustomerEvents());

        /// <summary>
        /// Returns client for ICustomerEvents
        /// </summary>
        public ICustomerEvents CustomerEvents
        {
            get { return customerEvents.Value; }
        }

        private readonly Lazy<ICustomerService> customerService = new Lazy<ICustomerService>(() => new CustomerService());

        /// <summary>
        /// Returns client for ICustomerService
        /// </summary>
        public ICustomerService CustomerService
        {
            get { return customerService.Value; }
        }

        private readonly Lazy<IDeliveryService> deliveryService = new Lazy<IDeliveryService>(() => new DeliveryService());

        /// <summary>
        /// Returns client for IDeliveryService
        /// </summary>
        public IDeliveryService DeliveryService
        {
            get { return deliveryService.Value; }
        }

        private readonly Lazy<IDeliveryOrderGeocodeService> deliveryOrderGeocodeService = new Lazy<IDeliveryOrderGeocodeService>(() => new DeliveryOrderGeocodeService());

        /// <summary>
        /// Returns client for IDeliveryOrderGeocodeService
        /// </summary>
        public IDeliveryOrderGeocodeService DeliveryOrderGeocodeService
        {
            get { return deliveryOrderGeocodeService.Value; }
        }

        private readonly Lazy<IDeliveryHeatMapService> deliveryHeatMapService = new Lazy<IDeliveryHeatMapService>(() => new DeliveryHeatMapService());

        /// <summary>
        /// Returns client for IDeliveryHeatMapService
        /// </summary>
        public IDeliveryHeatMapService DeliveryHeatMapService
        {
            get { return deliveryHeatMapService.Value; }
        }

        private readonly Lazy<IBrdDataLoadingService> brdDataLoadingService = new Lazy<IBrdDataLoadingService>(() => new BrdDataLoadingService());

        /// <summary>
        /// Returns client for IBrdDataLoadingService
        /// </summary>
        public IBrdDataLoadingService BrdDataLoadingService
        {
            get { return brdDataLoadingService.Value; }
        }

        private readonly Lazy<ITerminalDeliveryDurationService> terminalDeliveryDurationService = new Lazy<ITerminalDeliveryDurationService>(() => new TerminalDeliveryDurationService());

        /// <summary>
        /// Returns client for ITerminalDeliveryDurationService
        /// </summary>
        public ITerminalDeliveryDurationService TerminalDeliveryDurationService
        {
            get { return terminalDeliveryDurationService.Value; }
        }

        private readonly Lazy<IDeliveryTerminalWorkloadService> deliveryTerminalWorkloadService = new Lazy<IDeliveryTerminalWorkloadService>(() => new DeliveryTerminalWorkloadService());

        /// <summary>
        /// Returns client for IDeliveryTerminalWorkloadService
        /// </summary>
        public IDeliveryTerminalWorkloadService DeliveryTerminalWorkloadService
        {
            get { return deliveryTerminalWorkloadService.Value; }
        }

        private readonly Lazy<IDeliveryExternalAssignationService> deliveryExternalAssignationService = new Lazy<IDeliveryExternalAssignationService>(() => new DeliveryExternalAssignationService());

        /// <summary>
        /// Returns client for IDeliveryExternalAssignationService
        /// </summary>
        public IDeliveryExternalAssignationService DeliveryExternalAssignationService
        {
            get { return deliveryExternalAssignationService.Value; }
        }

        private readonly Lazy<IDeliveryLogisticsService> deliveryLogisticsService = new Lazy<IDeliveryLogisticsService>(() => new DeliveryLogisticsService());

        /// <summary>
        /// Returns client for IDeliveryLogisticsService
        /// </summary>
        public IDeliveryLogisticsService DeliveryLogisticsService
        {
            get { return deliveryLogisticsService.Value; }
        }

        private readonly Lazy<IMarketingSourceService> marketingSourceService = new Lazy<IMarketingSourceService>(() => new MarketingSourceService());

        /// <summary>
        /// Returns client for IMarketingSourceService
        /// </summary>
        public IMarketingSourceService MarketingSourceService
        {
            get { return marketingSourceService.Value; }
        }

        private readonly Lazy<IDiscountService> discountService = new Lazy<IDiscountService>(() => new DiscountService());

        /// <summary>
        /// Returns client for IDiscountService
        /// </summary>
        public IDiscountService DiscountService
        {
            get { return discountService.Value; }
        }

        private readonly Lazy<ILuckyTicketService> luckyTicketService = new Lazy<ILuckyTicketService>(() => new LuckyTicketService());

        /// <summary>
        /// Returns client for ILuckyTicketService
        /// </summary>
        public ILuckyTicketService LuckyTicketService
        {
            get { return luckyTicketService.Value; }
        }

        private readonly Lazy<IPastOrdersService> pastOrdersService = new Lazy<IPastOrdersService>(() => new PastOrdersService());

        /// <summary>
        /// Returns client for IPastOrdersService
        /// </summary>
        public IPastOrdersService PastOrdersService
        {
            get { return pastOrdersService.Value; }
        }

        private readonly Lazy<IChequeTemplateService> chequeTemplateService = new Lazy<IChequeTemplateService>(() => new ChequeTemplateService());

        /// <summary>
        /// Returns client for IChequeTemplateService
        /// </summary>
        public IChequeTemplateService ChequeTemplateService
        {
            get { return chequeTemplateService.Value; }
        }

        private readonly Lazy<IStiReportService> stiReportService = new Lazy<IStiReportService>(() => new StiReportService());

        /// <summary>
        /// Returns client for IStiReportService
        /// </summary>
        public IStiReportService StiReportService
        {
            get { return stiReportService.Value; }
        }

        private readonly Lazy<IRegionsService> regionsService = new Lazy<IRegionsService>(() => new RegionsService());

        /// <summary>
        /// Returns client for IRegionsService
        /// </summary>
        public IRegionsService RegionsService
        {
            get { return regionsService.Value; }
        }

        private readonly Lazy<IQuickLabelsHelper> quickLabelsHelper = new Lazy<IQuickLabelsHelper>(() => new QuickLabelsHelper());

        /// <summary>
        /// Returns client for IQuickLabelsHelper
        /// </summary>
        public IQuickLabelsHelper QuickLabelsHelper
        {
            get { return quickLabelsHelper.Value; }
        }

        private readonly Lazy<ISurveyItemsService> surveyItemsService = new Lazy<ISurveyItemsService>(() => new SurveyItemsService());

        /// <summary>
        /// Returns client for ISurveyItemsService
        /// </summary>
        public ISurveyItemsService SurveyItemsService
        {
            get { return surveyItemsService.Value; }
        }

        private readonly Lazy<IServerUpgradeService> serverUpgradeService = new Lazy<IServerUpgradeService>(() => new ServerUpgradeService());

        /// <summary>
        /// Returns client for IServerUpgradeService
        /// </summary>
        public IServerUpgradeService ServerUpgradeService
        {
            get { return serverUpgradeService.Value; }
        }

        private readonly Lazy<IFrontUpdateService> frontUpdateService = new Lazy<IFrontUpdateService>(() => new FrontUpdateService());

        /// <summary>
        /// Returns client for IFrontUpdateService
        /// </summary>
        public IFrontUpdateService FrontUpdateService
        {
            get { return frontUpdateService.Value; }
        }

        private readonly Lazy<IEmailSendingService> emailSendingService = new Lazy<IEmailSendingService>(() => new EmailSendingService());

        /// <summary>
        /// Returns client for IEmailSendingService
        /// </summary>
        public IEmailSendingService EmailSendingService
        {
            get { return emailSendingService.Value; }
        }

        private readonly Lazy<IFindFaceService> findFaceService = new Lazy<IFindFaceService>(() => new FindFaceService());

        /// <summary>
        /// Returns client for IFindFaceService
        /// </summary>
        public IFindFaceService FindFaceService
        {
            get { return findFaceService.Value; }
        }

        private readonly Lazy<ISmsSendingService> smsSendingService = new Lazy<ISmsSendingService>(() => new SmsSendingService());

        /// <summary>
        /// Returns client for ISmsSendingService
        /// </summary>
        public ISmsSendingService SmsSendingService
        {
            get { return smsSendingService.Value; }
        }

        private readonly Lazy<IStopListService> stopListService = new Lazy<IStopListService>(() => new StopListService());

        /// <summary>
        /// Returns client for IStopListService
        /// </summary>
        public IStopListService StopListService
        {
            get { return stopListService.Value; }
        }

        private readonly Lazy<IBraratroBizService> braratroBizService = new Lazy<IBraratroBizService>(() => new BraratroBizService());

        /// <summary>
        /// Returns client for IBraratroBizService
        /// </summary>
        public IBraratroBizService BraratroBizService
        {
            get { return braratroBizService.Value; }
        }

        private readonly Lazy<IBraratroBizRegistrationService> braratroBizRegistrationService = new Lazy<IBraratroBizRegistrationService>(() => new BraratroBizRegistrationService());

        /// <summary>
        /// Returns client for IBraratroBizRegistrationService
        /// </summary>
        public IBraratroBizRegistrationService BraratroBizRegistrationService
        {
            get { return braratroBizRegistrationService.Value; }
        }

        private readonly Lazy<IBraratroBizConnectionService> braratroBizConnectionService = new Lazy<IBraratroBizConnectionService>(() => new BraratroBizConnectionService());

        /// <summary>
        /// Returns client for IBraratroBizConnectionService
        /// </summary>
        public IBraratroBizConnectionService BraratroBizConnectionService
        {
            get { return braratroBizConnectionService.Value; }
        }

        private readonly Lazy<IIncentiveService> incentiveService = new Lazy<IIncentiveService>(() => new IncentiveService());

        /// <summary>
        /// Returns client for IIncentiveService
        /// </summary>
        public IIncentiveService IncentiveService
        {
            get { return incentiveService.Value; }
        }

        private readonly Lazy<ILicenseService> licenseService = new Lazy<ILicenseService>(() => new LicenseService());

        /// <summary>
        /// Returns client for ILicenseService
        /// </summary>
        public ILicenseService LicenseService
        {
            get { return licenseService.Value; }
        }

        private readonly Lazy<IHttpReverseTunnelProxyService> httpReverseTunnelProxyService = new Lazy<IHttpReverseTunnelProxyService>(() => new HttpReverseTunnelProxyService());

        /// <summary>
        /// Returns client for IHttpReverseTunnelProxyService
        /// </summary>
        public IHttpReverseTunnelProxyService HttpReverseTunnelProxyService
        {
            get { return httpReverseTunnelProxyService.Value; }
        }

        private readonly Lazy<IPbxService> pbxService = new Lazy<IPbxService>(() => new PbxService());

        /// <summary>
        /// Returns client for IPbxService
        /// </summary>
        public IPbxService PbxService
        {
            get { return pbxService.Value; }
        }

        private readonly Lazy<IPermissionService> permissionService = new Lazy<IPermissionService>(() => new PermissionService());

        /// <summary>
        /// Returns client for IPermissionService
        /// </summary>
        public IPermissionService PermissionService
        {
            get { return permissionService.Value; }
        }

        private readonly Lazy<IReplicationService> replicationService = new Lazy<IReplicationService>(() => new ReplicationService());

        /// <summary>
        /// Returns client for IReplicationService
        /// </summary>
        public IReplicationService ReplicationService
        {
            get { return replicationService.Value; }
        }

        private readonly Lazy<IReplicationMasterServerService> replicationMasterServerService = new Lazy<IReplicationMasterServerService>(() => new ReplicationMasterServerService());

        /// <summary>
        /// Returns client for IReplicationMasterServerService
        /// </summary>
        public IReplicationMasterServerService ReplicationMasterServerService
        {
            get { return replicationMasterServerService.Value; }
        }

        private readonly Lazy<IReplicationSlaveServerService> replicationSlaveServerService = new Lazy<IReplicationSlaveServerService>(() => new ReplicationSlaveServerService());

        /// <summary>
        /// Returns client for IReplicationSlaveServerService
        /// </summary>
        public IReplicationSlaveServerService ReplicationSlaveServerService
        {
            get { return replicationSlaveServerService.Value; }
        }

        private readonly Lazy<ITestSalesGeneratorService> testSalesGeneratorService = new Lazy<ITestSalesGeneratorService>(() => new TestSalesGeneratorService());

        /// <summary>
        /// Returns client for ITestSalesGeneratorService
        /// </summary>
        public ITestSalesGeneratorService TestSalesGeneratorService
        {
            get { return testSalesGeneratorService.Value; }
        }

        private readonly Lazy<ISystemService> systemService = new Lazy<ISystemService>(() => new SystemService());

        /// <summary>
        /// Returns client for ISystemService
        /// </summary>
        public ISystemService SystemService
        {
            get { return systemService.Value; }
        }

        private readonly Lazy<ILockTestService> lockTestService = new Lazy<ILockTestService>(() => new LockTestService());

        /// <summary>
        /// Returns client for ILockTestService
        /// </summary>
        public ILockTestService LockTestService
        {
            get { return lockTestService.Value; }
        }

        private readonly Lazy<IHandshakeSettingsService> handshakeSettingsService = new Lazy<IHandshakeSettingsService>(() => new HandshakeSettingsService());

        /// <summary>
        /// Returns client for IHandshakeSettingsService
        /// </summary>
        public IHandshakeSettingsService HandshakeSettingsService
        {
            get { return handshakeSettingsService.Value; }
        }

        private readonly Lazy<IDiagnosticsService> diagnosticsService = new Lazy<IDiagnosticsService>(() => new DiagnosticsService());

        /// <summary>
        /// Returns client for IDiagnosticsService
        /// </summary>
        public IDiagnosticsService DiagnosticsService
        {
            get { return diagnosticsService.Value; }
        }

        private readonly Lazy<IWatchDogService> watchDogService = new Lazy<IWatchDogService>(() => new WatchDogService());

        /// <summary>
        /// Returns client for IWatchDogService
        /// </summary>
        public IWatchDogService WatchDogService
        {
            get { return watchDogService.Value; }
        }

        private readonly Lazy<IEventsService> eventsService = new Lazy<IEventsService>(() => new EventsService());

        /// <summary>
        /// Returns client for IEventsService
        /// </summary>
        public IEventsService EventsService
        {
            get { return eventsService.Value; }
        }

        private readonly Lazy<IInformationService> informationService = new Lazy<IInformationService>(() => new InformationService());

        /// <summary>
        /// Returns client for IInformationService
        /// </summary>
        public IInformationService InformationService
        {
            get { return informationService.Value; }
        }

        private readonly Lazy<IUsersService> usersService = new Lazy<IUsersService>(() => new UsersService());

        /// <summary>
        /// Returns client for IUsersService
        /// </summary>
        public IUsersService UsersService
        {
            get { return usersService.Value; }
        }
    }
}
