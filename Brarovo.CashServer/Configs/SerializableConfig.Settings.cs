using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// The ICashServerConfig settings of later versions. Each is one element of config.xml; an
    /// element missing from the file leaves the value below. Durations are written as
    /// TimeSpan.ToString ("c"), as the other durations of the file.
    /// </summary>
    [XmlInclude(typeof(QuickPaymentButton))]
    public sealed partial class SerializableConfig
    {
        /// <summary>Period of the custom data cleanup (CustomDataService).</summary>
        private static readonly TimeSpan DefaultCustomDataCleanupPeriod = TimeSpan.FromDays(1);

        /// <summary>Custom data unused for so long is removed.</summary>
        private static readonly TimeSpan DefaultCustomDataObsolescenceDuration = TimeSpan.FromDays(7);

        [XmlElement("showCancelButtonOnStart")]
        public bool ShowCancelButtonOnStart { get; set; }

        /// <summary>The terminal was registered with a connection code (ConnectionCode).</summary>
        [XmlElement("terminalWithConnectionCode")]
        public bool TerminalWithConnectionCode { get; set; }

        [XmlElement("connectionCode")]
        public string ConnectionCode { get; set; }

        /// <summary>How long a product's unit weight is cached; null: the cache's own default.</summary>
        [XmlIgnore]
        public TimeSpan? UnitWeightMemoryCacheTimeout { get; private set; }

        [XmlElement("unitWeightMemoryCacheTimeout")]
        public string UnitWeightMemoryCacheTimeoutString
        {
            get { return UnitWeightMemoryCacheTimeout?.ToString(); }
            set { UnitWeightMemoryCacheTimeout = TimeSpan.TryParse(value, out var timeSpan) ? timeSpan : null; }
        }

        /// <summary>Changes sent to the server in one batch (the upload queue sends at least one).</summary>
        [XmlElement("updateQueueBatchSendingCount")]
        public int UpdateQueueBatchSendingCount { get; set; }

        [XmlIgnore]
        public TimeSpan PauseOnRevisionMismatch { get; private set; }

        [XmlElement("pauseOnRevisionMismatch")]
        public string PauseOnRevisionMismatchString
        {
            get { return PauseOnRevisionMismatch.ToString(); }
            set { PauseOnRevisionMismatch = ParseDuration(value, TimeSpan.Zero); }
        }

        [XmlElement("kitchenServiceTypesFilter")]
        public KitchenServiceTypeFilter KitchenServiceTypesFilter { get; set; }

        [XmlElement("kitchenOrderDataFilter")]
        public KitchenOrderDataFilter KitchenOrderDataFilter { get; set; }

        [XmlElement("kitchenProductSortMode")]
        public KitchenProductSortMode KitchenProductSortMode { get; set; }

        [XmlElement("enableKitchenOrdersSortingByTimeOfTransitionToStatus")]
        public bool EnableKitchenOrdersSortingByTimeOfTransitionToStatus { get; set; }

        [XmlElement("enableKitchenOrdersSortingByOrderNumber")]
        public bool EnableKitchenOrdersSortingByOrderNumber { get; set; }

        [XmlElement("kitchenOrdersSortingStatus")]
        public ProductProcessingStatus KitchenOrdersSortingStatus { get; set; }

        [XmlElement("enableKitchenProductsGroupingByStatus")]
        public bool EnableKitchenProductsGroupingByStatus { get; set; }

        [XmlElement("showDeletedProductsInKitchenScreen")]
        public bool ShowDeletedProductsInKitchenScreen { get; set; }

        [XmlElement("showProductSearchView")]
        public bool ShowProductSearchView { get; set; }

        [XmlElement("useDeliveryIntervalsDateTimeDialog")]
        public bool UseDeliveryIntervalsDateTimeDialog { get; set; }

        /// <summary>Left out of the file when null, as canStornoOnCashRegister.</summary>
        [XmlElement("enableExpenseCheques", IsNullable = true)]
        public bool? EnableExpenseCheques { get; set; }

        public bool ShouldSerializeEnableExpenseCheques()
        {
            return EnableExpenseCheques != null;
        }

        /// <summary>The text put between a phone number and its extension when calling.</summary>
        [XmlElement("phoneExtensionSymbolOnCall")]
        public string PhoneExtensionSymbolOnCall { get; set; }

        [XmlElement("fastTransitionToDeliveriesEnabled")]
        public bool FastTransitionToDeliveriesEnabled { get; set; }

        [XmlElement("kitchenCloseDeletedDishPopUpDuration")]
        public int KitchenCloseDeletedDishPopUpDuration { get; set; }

        [XmlElement("kdsTimeRemainingLegacyView")]
        public bool KdsTimeRemainingLegacyView { get; set; }

        [XmlElement("kitchenModifierAddedPopUpDuration")]
        public int KitchenModifierAddedPopUpDuration { get; set; }

        [XmlElement("enableSplitOrderForSplitByDishPayment")]
        public bool EnableSplitOrderForSplitByDishPayment { get; set; }

        [XmlElement("enableSplitOrderForSplitByPricePayment")]
        public bool EnableSplitOrderForSplitByPricePayment { get; set; }

        /// <summary>Free disk space (MB) under which the program stops with an error; 0: no check.</summary>
        [XmlElement("minimumFreeDiskSpaceError")]
        public long MinimumFreeDiskSpaceError { get; set; }

        /// <summary>Free disk space (MB) under which a warning is given; 0: no check.</summary>
        [XmlElement("minimumFreeDiskSpaceWarning")]
        public long MinimumFreeDiskSpaceWarning { get; set; }

        /// <summary>Database size (MB) over which a warning is given; 0: no check.</summary>
        [XmlElement("maximumEntitiesDatabaseSizeWarningMB")]
        public long MaximumEntitiesDatabaseSizeWarningMB { get; set; }

        [XmlIgnore]
        public TimeSpan CustomDataObsolescenceDuration { get; private set; } = DefaultCustomDataObsolescenceDuration;

        /// <summary>An unparsable, zero or negative value gives the default (7 days).</summary>
        [XmlElement("customDataObsolescenceDuration")]
        public string CustomDataObsolescenceDurationString
        {
            get { return CustomDataObsolescenceDuration.ToString(); }
            set { CustomDataObsolescenceDuration = ParsePositiveDuration(value, DefaultCustomDataObsolescenceDuration); }
        }

        [XmlIgnore]
        public TimeSpan CustomDataCleanupPeriod { get; private set; } = DefaultCustomDataCleanupPeriod;

        /// <summary>
        /// An unparsable, zero or negative value gives the default (1 day): the cleanup waits one
        /// period between its cycles.
        /// </summary>
        [XmlElement("customDataCleanupPeriod")]
        public string CustomDataCleanupPeriodString
        {
            get { return CustomDataCleanupPeriod.ToString(); }
            set { CustomDataCleanupPeriod = ParsePositiveDuration(value, DefaultCustomDataCleanupPeriod); }
        }

        [XmlElement("showKitchenProductCounters")]
        public bool ShowKitchenProductCounters { get; set; }

        /// <summary>The products counted on the kitchen screen, one slot each (null: an empty slot).</summary>
        [XmlElement("countedKitchenProductsIds", IsNullable = true)]
        public List<Guid?> CountedKitchenProductsIds { get; set; }

        [XmlElement("useRoundSumDiscountOnlyForCashPayments")]
        public bool UseRoundSumDiscountOnlyForCashPayments { get; set; }

        [XmlArray("quickPaymentButtons")]
        [XmlArrayItem("button")]
        public List<QuickPaymentButton> QuickPaymentButtonsSerializable { get; set; } = new List<QuickPaymentButton>();

        [XmlIgnore]
        public List<IQuickPaymentButton> QuickPaymentButtons
        {
            get { return (QuickPaymentButtonsSerializable ?? new List<QuickPaymentButton>()).Cast<IQuickPaymentButton>().ToList(); }
        }

        [XmlElement("showDeliveryTimeOnKDS")]
        public bool ShowDeliveryTimeOnKDS { get; set; }

        [XmlElement("currentClosedOrdersViewIsAllGroupsFilterSelected")]
        public bool CurrentClosedOrdersViewIsAllGroupsFilterSelected { get; set; }

        [XmlElement("currentClosedOrdersViewOrderTypeFilterSelected")]
        public OrderServiceTypes CurrentClosedOrdersViewOrderTypeFilterSelected { get; set; }

        [XmlElement("enableBgEInvoice")]
        public bool EnableBgEInvoice { get; set; }

        /// <summary>A country code (e.g. "BG") that turns its e-invoices on whatever the licence's country.</summary>
        [XmlElement("forceEInvoiceCountry")]
        public string ForceEInvoiceCountry { get; set; }

        [XmlElement("daysToSaveClosedOrdersAndPaymentEventsInFrontDb")]
        public int DaysToSaveClosedOrdersAndPaymentEventsInFrontDb { get; set; }

        [XmlElement("enableChangePaymentTypeForDelivery")]
        public bool EnableChangePaymentTypeForDelivery { get; set; }

        [XmlElement("splitBillBetweenGuests")]
        public bool SplitBillBetweenGuests { get; set; }

        [XmlElement("enableExperimentalInternalApi")]
        public bool EnableExperimentalInternalApi { get; set; }

        [XmlElement("enableExperimentalExternalApi")]
        public bool EnableExperimentalExternalApi { get; set; }

        [XmlElement("enableCreateCookingRecordFromShelfManager")]
        public bool EnableCreateCookingRecordFromShelfManager { get; set; }

        [XmlElement("enableKDSSingleRowScroll")]
        public bool EnableKDSSingleRowScroll { get; set; }

        [XmlElement("isKDSTerminal")]
        public bool IsKDSTerminal { get; set; }

        [XmlElement("kdsTerminalUserCode")]
        public string KDSTerminalUserCode { get; set; }

        [XmlElement("enableCourseBlink")]
        public bool EnableCourseBlink { get; set; }

        [XmlElement("disableLatenessIndication")]
        public bool DisableLatenessIndication { get; set; }

        [XmlElement("clearStopListOnClosingCashRegisterShifts")]
        public bool ClearStopListOnClosingCashRegisterShifts { get; set; }

        [XmlElement("clearStopListOnOpeningCashRegisterShifts")]
        public bool ClearStopListOnOpeningCashRegisterShifts { get; set; }

        [XmlIgnore]
        public TimeSpan ReservesNotificationOverdueAfter { get; private set; }

        [XmlElement("reservesNotificationOverdueAfter")]
        public string ReservesNotificationOverdueAfterString
        {
            get { return ReservesNotificationOverdueAfter.ToString(); }
            set { ReservesNotificationOverdueAfter = ParseDuration(value, TimeSpan.Zero); }
        }

        [XmlElement("enableInstantScroll")]
        public bool EnableInstantScroll { get; set; }

        [XmlElement("showModifiersBeforeItemSize")]
        public bool ShowModifiersBeforeItemSize { get; set; }

        [XmlIgnore]
        public TimeSpan MetricsSendingInterval { get; private set; }

        [XmlElement("metricsSendingInterval")]
        public string MetricsSendingIntervalString
        {
            get { return MetricsSendingInterval.ToString(); }
            set { MetricsSendingInterval = ParseDuration(value, TimeSpan.Zero); }
        }

        /// <summary>The config's part of the telemetry switch (the licence and the server's settings too).</summary>
        [XmlElement("telemetryEnabled")]
        public bool TelemetryEnabled { get; set; }

        [XmlElement("enableMultiQtyMarks")]
        public bool EnableMultiQtyMarks { get; set; }

        /// <summary>Null (left out of the file): the delivery screen's own timer mode.</summary>
        [XmlElement("deliveryTimerMode", IsNullable = true)]
        public DeliveryTimerMode? DeliveryTimerMode { get; set; }

        public bool ShouldSerializeDeliveryTimerMode()
        {
            return DeliveryTimerMode != null;
        }

        /// <summary>An unparsable or negative value gives <paramref name="defaultValue"/>.</summary>
        private static TimeSpan ParseDuration(string value, TimeSpan defaultValue)
        {
            return TimeSpan.TryParse(value, out var timeSpan) && timeSpan >= TimeSpan.Zero ? timeSpan : defaultValue;
        }

        /// <summary>An unparsable, zero or negative value gives <paramref name="defaultValue"/>.</summary>
        private static TimeSpan ParsePositiveDuration(string value, TimeSpan defaultValue)
        {
            return TimeSpan.TryParse(value, out var timeSpan) && timeSpan > TimeSpan.Zero ? timeSpan : defaultValue;
        }
    }
}
