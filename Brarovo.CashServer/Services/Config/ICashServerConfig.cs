/*
 * Declares the settings contracts the cash server reads. ICashServerConfig gathers terminal,
 * kitchen, delivery, payment and device options, and takes panel sizes from IFastMenuConfig and
 * button definitions from IQuickPaymentButton. IRmsConfigService hands out values wrapped in
 * IRmsConfigProperty, which pairs each value with a flag for whether it is set, and also offers
 * telemetry values with a loaded flag. IGroupSettingsService exposes a current group, a validity
 * flag and a change stream. Both services extend IInitable, and IRmsConfigService is also
 * IDisposable. The enums name order views, user start pages and terminal start pages.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Common;
using Brarovo.Deployment;

namespace Brarovo.CashServer.Services.Config
{
    // ReSharper disable once InconsistentNaming
    public interface ICashServerConfig
    {
        bool AllowHandCardRoll { get; }
        bool ShowMinimizeButton { get; }
        bool ShowCancelButtonOnStart { get; }
        
        /// <summary>
        /// TerminalId, AgentId, registration and connection code settings are writable because
        /// terminal registration changes them.
        /// </summary>
        Guid TerminalId { get; set; }
        
        Guid AgentId { get; set; }

        bool TerminalRegistered { get; set; }

        bool TerminalWithConnectionCode { get; set; }

        string ConnectionCode { get; set; }
        /// <summary>
        /// ServerUrl is writable as well and typed as Uri, whereas IRmsConfigService exposes
        /// TransportServerUrl as a plain string that must be parsed before it can be used as a Uri.
        /// </summary>
        Uri ServerUrl { get; set; }
        IDeploymentUpdateConfig DeploymentUpdate { get; }
        bool JoinDuplicateRowsInOrder { get; }
        /// <summary>
        /// The property has no setter, but List&lt;string&gt; is mutable, so a caller can still add
        /// or remove entries on the instance it receives; the same holds for the other list-typed
        /// getters such as QuickPaymentButtons.
        /// </summary>
        List<string> AllowedParsers { get; }
        IFastMenuConfig FastMenuConfig { get; }
        bool CheckDuplicatePrint { get; }
        bool EnableLogDB { get; }
        bool EnableOrderPrint { get; }
        /// <summary>
        /// Integer settings here are counts or durations whose units are set by their callers.
        /// </summary>
        int NewOrderMaxCount { get; }
        int DaysToSaveBackups { get; }
        int LogoutTime { get; }
        int OrderEditTimeout { get; }
        /// <summary>
        /// Null stands for no timeout value being configured.
        /// </summary>
        TimeSpan? UnitWeightMemoryCacheTimeout { get; }
        Guid CashRegisterEmulatorId { get; }
        bool Use2DEffects { get; }
        string UiThemeName { get; set; }
        string ExternalAddress { get; }

        int DaysToSaveDeleted { get; }
        int UpdateQueueBatchSendingCount { get; }
        bool IgnoreFrontVersionCheck { get; }
        bool FastDrawerOpen { get; }
        bool EnableAutomaticCookingCompleteCalculation { get; }
        bool UpdateSessionFullReportAfterEachSessionOperation { get; }
        bool CanIgnoreUnhandledExceptions { get; }
        bool SendErrorReportDefault { get; set; }
        bool UseHardwareKeyboard { get; set; }
        bool EnableKitchenKeyboard { get; }
        bool PrintBarcodeLabelOnWeighting { get; set; }

        System.Globalization.CultureInfo LocalizationCultureInfo { get; set; }
        bool EnableFrontStatus { get; }
        bool EnableMouseClickCount { get; }
        int MaxSearchResults { get; }
        bool ShowDeliveryListOnLogin { get; set; }

        /// <summary>
        /// Here and for KitchenProductSortMode, WaiterLockHidMode and DeliveryTimerMode, the
        /// property carries its type's name, which C# allows; in implementing code the name
        /// resolves to the property or the type by context.
        /// </summary>
        DeliveryInvoiceFormat DeliveryInvoiceFormat { get; }
        Guid LastSelectedDocumentTypeId { get; set; }
        Guid LastSelectedSourceStoreId { get; set; }
        Guid LastSelectedDestinationStoreId { get; set; }
        TimeSpan DocumentsObsolescenceDuration { get; }
        TimeSpan ProductStocksEditInfoExpirationDuration { get; }
        /// <summary>
        /// Unlike the TimeSpan durations around it, this threshold is a plain int whose name gives
        /// seconds. To compare it with a measured TimeSpan it must be converted, so a value of 30
        /// becomes TimeSpan.FromSeconds(30).
        /// </summary>
        int ServerTimeShiftThresholdInSeconds { get; }
        TimeSpan PauseOnRevisionMismatch { get; }

        List<Guid> KitchenSectionsFilter { get; set; }

        /// <summary>
        /// Regular and recall filters share one type but are separate properties, so setting one
        /// leaves the other unchanged.
        /// </summary>
        KitchenProductStatusFilter KitchenProductRegularStatusesFilter { get; set; }
        KitchenProductStatusFilter KitchenProductRecallStatusesFilter { get; set; }

        KitchenServiceTypeFilter KitchenServiceTypesFilter { get; set; }
        KitchenOrderDataFilter KitchenOrderDataFilter { get; set; }

        KitchenProductSortMode KitchenProductSortMode { get; set; }

        bool EnableKitchenOrdersSortingByTimeOfTransitionToStatus { get; }

        bool EnableKitchenOrdersSortingByOrderNumber { get; }

        ProductProcessingStatus KitchenOrdersSortingStatus { get; }

        bool DontSendAttendancesInfoToServer { get; set; }

        /// <summary>
        /// This duration and the cleanup period below are separate TimeSpans, as are the two custom
        /// data values further down; the contract sets no relation between the values in either
        /// pair.
        /// </summary>
        TimeSpan KitchenOrderObsolescenceDuration { get; }

        TimeSpan ObsoleteKitchenOrderCleanupPeriod { get; }

        KitchenProductsScreen DefaultKitchenScreen { get; set; }
        bool EnableKitchenProductsGroupingByStatus { get; }
        string KitchenNotificationBeepSoundFileName { get; }
        string KitchenCanceledBeepSoundFileName { get; }
        TimeSpan LongClickDurationToSelectDish { get; }

        bool ShowDeletedProductsInKitchenScreen { get; }

        bool ShowAllProductsInBarcodeEditor { get; set; }

        bool ShowAllProductsInDocumentEditor { get; set; }

        ProductSearchScopes ProductSearchFilter { get; set; }

        bool PrintXReportOnOpenCashSession { get; }

        TimeSpan DeliveryProcessingTimeout { get; }

        TimeSpan DeliveryConfirmingTimeout { get; }

        bool ValidateEmptyDeliveryAddress { get; }

        bool CanPrepayAndCloseDeliveryOrderOnDifferentTerminals { get; }

        DeliveryEditMode NewDeliveryInitialEditMode { get; set; }

        bool CanSelectPeriodInServerReports { get; }

        bool UseAdvancedProductSearchDialog { get; set; }
        bool ShowProductSearchView { get; set; }

        bool UseDeliveryIntervalsDateTimeDialog { get; set; }

        string WaiterLockPortName { get; }

        WaiterLockHidMode WaiterLockHidMode { get; }
        /// <summary>
        /// Both ids are held as uint. USB vendor and product ids are 16-bit, so only values up to
        /// 0xFFFF can match a USB HID device.
        /// </summary>
        uint WaiterLockHidVendorId { get; }
        uint WaiterLockHidProductId { get; }

        string WaiterLockKeyInsertedPattern { get; }

        string WaiterLockKeyRemovedPattern { get; }

        bool DisplayElapsedCookingTime { get; set; }
        bool AllowPrepayPreliminaryPayments { get; }

        bool SendGuestInCheque { get; }
        bool CanPrintCashRegisterTape { get; }
        bool TrimImageInMenu { get; }
        string LoginScreenVideoPath { get; }
        TimeSpan MessagesExpireTimeout { get; }
        /// <summary>
        /// Writable settings stay in memory until Save is called.
        /// </summary>
        void Save();

        /// <summary>
        /// Nullable bool settings keep null apart from an explicit false, so "not configured" can
        /// fall back to another source.
        /// </summary>
        bool? CanStornoOnCashRegister { get; }

        bool? EnableExpenseCheques { get; }

        bool? SaveChequePreviewData { get; }

        bool DisableCheckDeliveryRestrictions { get; }

        TimeSpan AudioDevicesDetectionTimeout { get; }

        bool EnableAppliedBraratroCard5CampaignsToItemSaleEventFlush { get; }

        bool EnableOzekiLog { get; }

        string PhoneExtensionSymbolOnCall { get; }

        bool CalculateInternalAndBraratroCard51DiscountsIndependent { get; }

        bool CashRegisterStornoPerPosition { get; }

        bool FastTransitionToDeliveriesEnabled { get; set; }

        int KitchenCloseDeletedDishPopUpDuration { get; set; }

        bool KdsTimeRemainingLegacyView { get; }

        int KitchenModifierAddedPopUpDuration { get; set; }

        bool EnableSplitOrderForSplitByDishPayment { get; }

        bool EnableSplitOrderForSplitByPricePayment { get; }

        /// <summary>
        /// Disk and database size thresholds: reaching the error level is more severe than reaching
        /// the warning level.
        /// </summary>
        long MinimumFreeDiskSpaceError { get; }

        /// <summary>
        /// Take an error level of 1000 and a warning level of 5000, in the same unit. Free space of
        /// 3000 has passed only the warning level, and free space of 800 has passed both.
        /// </summary>
        long MinimumFreeDiskSpaceWarning { get; }

        /// <summary>
        /// This database limit is a maximum rather than a minimum and has a warning level only. Its
        /// name gives megabytes, unlike the two free-space values above, whose unit the interface
        /// does not state.
        /// </summary>
        long MaximumEntitiesDatabaseSizeWarningMB { get; }

        TimeSpan CustomDataObsolescenceDuration { get; }

        TimeSpan CustomDataCleanupPeriod { get; }

        bool ShowKitchenProductCounters { get; set; }

        /// <summary>
        /// The list element type is nullable Guid, so entries may be null.
        /// </summary>
        List<Guid?> CountedKitchenProductsIds { get; set; }

        bool UseRoundSumDiscountOnlyForCashPayments { get; }

        /// <summary>
        /// Each entry is an IQuickPaymentButton declared below; its DefinedSum is nullable, so a
        /// button may come with no fixed sum.
        /// </summary>
        List<IQuickPaymentButton> QuickPaymentButtons { get; }
        bool ShowDeliveryTimeOnKDS { get; }

        bool CurrentClosedOrdersViewIsAllGroupsFilterSelected { get; set; }

        /// <summary>
        /// The closed-orders view filters are writable, so the selected group and order type can be
        /// stored and read back.
        /// </summary>
        OrderServiceTypes CurrentClosedOrdersViewOrderTypeFilterSelected { get; set; }

        bool EnableBgEInvoice { get; }

        string ForceEInvoiceCountry { get; }
        int DaysToSaveClosedOrdersAndPaymentEventsInFrontDb { get; }
        bool EnableChangePaymentTypeForDelivery { get; set; }
        bool SplitBillBetweenGuests{get; set;}
        bool EnableExperimentalInternalApi { get; set; }
        bool EnableExperimentalExternalApi { get; set; }
        bool EnableCreateCookingRecordFromShelfManager { get; set; }
        bool EnableKDSSingleRowScroll { get; set; }
        
        /// <summary>
        /// IsKDSTerminal and KDSTerminalUserCode are both writable and independent in this
        /// contract, so an implementation may hold a user code even when the flag is false.
        /// </summary>
        bool IsKDSTerminal { get; set; }
        
        string KDSTerminalUserCode { get; set; }
        bool EnableCourseBlink { get; set; }
        bool DisableLatenessIndication { get; set; }
        
        /// <summary>
        /// Opening and closing each have their own flag, so both, either or neither may be set.
        /// </summary>
        bool ClearStopListOnClosingCashRegisterShifts { get; set; }
        
        bool ClearStopListOnOpeningCashRegisterShifts { get; set; }
        TimeSpan ReservesNotificationOverdueAfter { get; }
        
        bool EnableInstantScroll { get; set; }
        
        bool ShowModifiersBeforeItemSize { get; set; }
        
        TimeSpan MetricsSendingInterval { get; }
        
        bool TelemetryEnabled { get; }
        bool EnableMultiQtyMarks { get; set; }
        /// <summary>
        /// Null means no delivery timer mode was chosen.
        /// </summary>
        DeliveryTimerMode? DeliveryTimerMode { get; set; }
    }

    /// <summary>
    /// Every member is nullable, so each panel size and the slot-size flag can be left unset
    /// independently of the others.
    /// </summary>
    public interface IFastMenuConfig
    {
        /// <summary>
        /// Null panel sizes mean no size is configured for that panel.
        /// </summary>
        int? CommonProductPanelWidth { get; }
        /// <summary>
        /// As a bool?, this flag has three states: true, false and unset.
        /// </summary>
        bool? FixCommonProductPanelSlotSize { get; }
        int? FastLabelsPanelHeight { get; }
        int? FastProductPanelHeight { get; }
        int? FastProductPanelWidth { get; }
    }


    /// <summary>
    /// Check HasValue before reading Value; Value on its own does not tell an unset setting from a
    /// default one.
    /// </summary>
    public interface IRmsConfigProperty<out T>
    {
        /// <summary>
        /// T is declared out, so an IRmsConfigProperty&lt;string&gt; converts implicitly to
        /// IRmsConfigProperty&lt;object&gt;. Covariance does not cover value types, so
        /// IRmsConfigProperty&lt;bool&gt; has no such conversion.
        /// </summary>
        T Value { get; }

        bool HasValue { get; }
    }

    public interface IRmsConfigService : IInitable, IDisposable
    {
        IRmsConfigProperty<string> GeocodeAddressFormat { get; }

        IRmsConfigProperty<bool> CanBindMultipleCustomersToOrder { get; }

        IRmsConfigProperty<bool> EnableToCreateDeliveryWithoutCustomer { get; }

        /// <summary>
        /// The value is a DeliveryDelayPredictionServiceMode enum, not a bool, so callers compare
        /// it against that enum's members rather than testing it as true or false.
        /// </summary>
        IRmsConfigProperty<Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction.DeliveryDelayPredictionServiceMode>
            DeliveryDelayPredictionEnabled { get; }

        IRmsConfigProperty<string> TransportServerUrl { get; }

        /// <summary>
        /// Unlike the members around it, this returns settings directly, with no HasValue flag to
        /// test.
        /// </summary>
        ITransportSettings GetTransportSettings();
        
        /// <summary>
        /// ICashServerConfig also has a plain bool TelemetryEnabled; this one additionally reports
        /// through HasValue whether a value is present.
        /// </summary>
        IRmsConfigProperty<bool> TelemetryEnabled { get; }
        
        IRmsConfigProperty<string> TelemetryCollectorEndpoint { get; }
        
        IRmsConfigProperty<string> TelemetryAuthToken { get; }
        
        /// <summary>
        /// Shows whether the telemetry properties above have been loaded yet.
        /// </summary>
        bool TelemetrySettingsLoaded { get; }
    }

    /// <summary>
    /// Values are given explicitly, so reordering the members keeps their numbers. Casting an int
    /// outside 0 to 3 to this enum still compiles and yields an unnamed value.
    /// </summary>
    public enum OrdersViewMode
    {
        ByWaiters = 0,
        ByTables = 1,
        BySections = 2,
        TabsByWaiters = 3
    }

    public interface IQuickPaymentButton
    {
        string Name { get; }

        /// <summary>
        /// decimal keeps exact base-10 amounts, so a sum such as 0.10 is held without binary
        /// rounding.
        /// </summary>
        decimal? DefinedSum { get; }

        string Background { get; }

        string Foreground { get; }
    }

    /// <summary>
    /// The interface extends IInitable but not IDisposable. Each subscription to ChangesObservable
    /// returns its own IDisposable, and disposing it ends that subscription.
    /// </summary>
    public interface IGroupSettingsService : IInitable
    {
        IGroup Current { get; }
        bool IsValid { get; }

        /// <summary>
        /// Emits a Unit each time group settings change; subscribers re-read Current.
        /// </summary>
        IObservable<System.Reactive.Unit> ChangesObservable { get; }
    }

    /// <summary>
    /// Members take 0 to 3 in declaration order, so UserStartPage.Orders is 1 while
    /// TerminalStartPage.Orders is 0. Converting between the two enums by number would turn Orders
    /// into CloseSessionReports.
    /// </summary>
    public enum UserStartPage
    {
        MainOperations,
        Orders,
        Order,
        Delivery
    }

    /// <summary>
    /// Every named start page after Default is set to 0, so they equal Default and each other;
    /// CloseSessionReports follows as 1, and the last two take 2 and 3.
    /// </summary>
    public enum TerminalStartPage
    {
        Default,

        /// <summary>
        /// Because these names share 0 with Default, a switch cannot list two of them as separate
        /// cases, Enum.Parse of any of them yields a value equal to Default, and ToString on 0 may
        /// return any one of the shared names.
        /// </summary>
        OrdersByAllTables = 0,
        OrdersBySections = 0,
        OrdersByWaiter = 0,
        MainOperations = 0,
        Orders = 0,
        Order = 0,

        CloseSessionReports,
        CloseSessionZReport,
        EmployeeAttendances
    }
}
