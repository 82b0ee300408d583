using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    /// <summary>
    /// Root entity for a restaurant section. Collections are created empty and read-only, so
    /// callers change their contents instead of replacing them. Five reference fields are not null:
    /// the barcode type, auto-print option, grouping, cheque receive type and, inherited, the name.
    /// </summary>
    [DataClass("RestaurantSection"), RootEntity]
    public class RestaurantSection : LocalizableNamePersistedEntity {

        /// <summary>
        /// Родительская группа, в которой размещается ресторанный раздел.
        /// </summary>
        private Group group;

        /// <summary>
        /// Столы раздела.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Table> tables = new HashSet<Table>();

        /// <summary>
        /// Склад по умолчанию для списания блюд.
        /// </summary>
        private Store defaultStore;

        /// <summary>
        /// Принтер для печати чеков на оплату.
        /// </summary>
        private IPrinterDevice billPrinter;

        /// <summary>
        /// Принтер для печати чеков для отдела кухни.
        /// </summary>
        private IPrinterDevice dishPrinter;

        /// <summary>
        /// Вторичный принтер для печати чеков для отдела кухни в случае, когда основной недоступен.
        /// </summary>
        private IPrinterDevice secondDishPrinter;

        /// <summary>
        /// Принтер для печати Z-отчета.
        /// </summary>
        private IPrinterDevice reportPrinter;

        /// <summary>
        /// Принтер для печати чека по резерверу.
        /// </summary>
        private IPrinterDevice reservePrinter;

        /// <summary>
        /// Принтер для печати штрихкодов.
        /// </summary>
        private IPrinterDevice barcodePrinter;

        /// <summary>
        /// Цвет блюд для Kitchen Display System.
        /// </summary>
        private RGBColor kitchenColor;

        /// <summary>
        /// Признак кухни.
        /// </summary>
        [HasDefaultValue]
        private bool isKitchen;

        /// <summary>
        /// Настройки мест приготовления по типам.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<CookingPlaceType, CookingPlaceTypeSettings> cookingPlaceMap = new Dictionary<CookingPlaceType, CookingPlaceTypeSettings>();

        /// <summary>
        /// Переопределение настроек мест приготовления для продуктов.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Product, CookingPlaceTypeSettings> cookingPlaceOverride = new Dictionary<Product, CookingPlaceTypeSettings>();

        /// <summary>
        /// Сценарий приготовления блюд.
        /// </summary>
        private KitchenProductCookingScenario kitchenProductCookingScenario;
        /// <summary>
        /// Автоматическое приготовление без нажатия на кнопку.
        /// </summary>
        [HasDefaultValue]
        private bool cookingAutoComplete;

        /// <summary>
        /// Терминалы раздела.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Terminal> terminals = new HashSet<Terminal>();

        /// <summary>
        /// Показывать заказы всех терминалов.
        /// </summary>
        [HasDefaultValue]
        private bool showOrdersForAllTerminals = true;

        /// <summary>
        /// Показывать простанции (курсы) в официантском интерфейсе
        /// </summary>
        [HasDefaultValue]
        private bool showCourses = true;

        /// <summary>
        /// Порядок секции ресторанного раздела в списке секций.
        /// </summary>
        private int index;

        /// <summary>
        /// Схема расположения.
        /// </summary>
        private RestaurantSectionSchema sectionSchema;

        /// <summary>
        /// Может ли официант добавлять блюда в заказ, открытый другим официантом.
        /// </summary>
        [HasDefaultValue]
        private bool waiterCanOpenOthersOrders;

        /// <summary>
        /// Скругление столов в графической схеме.
        /// </summary>
        [HasDefaultValue]
        private bool roundTablesInSectionSchema;

        /// <summary>
        /// Включены ли для раздела комментарии для позиций заказа.
        /// </summary>
        [HasDefaultValue]
        private bool orderItemCommentEnabled;

        /// <summary>
        /// Должны ли печататься комментарии к блюду в пречеке
        /// </summary>
        [HasDefaultValue]
        private bool orderItemCommentInCheque;

        /// <summary>
        /// Разделять блюда при печати.
        /// </summary>
        [HasDefaultValue]
        private bool separateDishesWhenPrinting;

        /// <summary>
        /// Включить/отключить микс блюд из разных станций в одном чеке печати на кухне.
        /// </summary>
        [HasDefaultValue]
        private bool mixEnabled = true;

        /// <summary>
        /// Печатать штрихкод на чеки кухни
        /// </summary>
        [NotNullField]
        private PrintKitchenBarcodeType printKitchenBarcodeType;

        /// <summary>
        /// Допустимо ли закрытие заказов без предварительной печати предчека.
        /// </summary>
        [HasDefaultValue]
        private bool payWithoutPrechequeAllowed = true;

        /// <summary>
        /// Должна ли появляться форма подтверждения при печати пречека.
        /// </summary>
        [HasDefaultValue]
        private bool confirmPrechequePrint;

        /// <summary>
        /// Устанавливает автоматическое формирование и печать пречека при закрытии заказа в данном разделе.
        /// </summary>
        [NotNullField]
        private AutoServicePrintTimeOption autoServicePrintOnPay;

        /// <summary>
        /// Способ группировки элементов заказа при печати пречека.
        /// </summary>
        [NotNullField]
        private OrderItemsGroupingType orderItemsGrouping;

        /// <summary>
        /// Должны ли попадать доп. заказы на кухню.
        /// </summary>
        [HasDefaultValue]
        private bool keepAdditionalOrder;

        /// <summary>
        /// Ценовая категория по умолчанию.
        /// </summary>
        private ClientPriceCategory defaultPriceCategory;

        /// <summary>
        /// Печатать сводный пречек.
        /// </summary>
        [HasDefaultValue]
        private bool summaryServiceCheque;

        /// <summary>
        /// Печатать уже напечатанные блюда (или блюда от других официантов) в сводный пречек 
        /// </summary>        
        [HasDefaultValue]
        private bool includeInSummaryServiceCheque = false;

        /// <summary>
        /// Источник информации о месте приготовления.
        /// </summary>
        private CookingPlaceSource cookingPlaceSource;

        /// <summary>
        /// Печать фискального чека предоплаты.
        /// </summary>
        [HasDefaultValue]
        private bool fiscalChequeBeforeClosing;

        /// <summary>
        /// Отображать пункт меню "Печать счета с фискальным чеком".
        /// </summary>
        [HasDefaultValue]
        private bool printBillWithFiscalChequeBeforeClosing;

        /// <summary>
        /// Тип заказа по умолчанию.
        /// </summary>
        private OrderType defaultOrderType;

        /// <summary>
        /// Режим запроса гостей при открытии нового заказа.
        /// </summary>
        [HasDefaultValue]
        private bool enterGuestCountInNewOrder = true;

        /// <summary>
        /// Отображать данные о гостях в форме оформления заказа.
        /// </summary>
        [HasDefaultValue]
        private bool showGuestsInOrder = true;

        /// <summary>
        /// Смежные разделы.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<RestaurantSection> adjacentSections = new HashSet<RestaurantSection>();

        /// <summary>
        /// Сигнализация по показателям в заказе
        /// </summary>
        private OrderAlertSettings orderAlertSettings;

        /// <summary>
        /// Тип получения чека.
        /// </summary>
        [NotNullField]
        private ChequeReceiveType chequeReceiveType;

        /// <summary>
        /// Автоматическое задание или корректировка электронного адреса для получения чека.
        /// </summary>
        private string chequeReceiveDefaultEmail;

        /// <summary>
        /// Задерживать сканирование товара маркировки
        /// </summary>
        [HasDefaultValue]
        private bool commodityMarkDelayedScan;

        /// <summary>
        /// Parameterless constructor for the RPC layer; it leaves the not-null fields null until
        /// they are assigned.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public RestaurantSection()
            : base() {
        }

        /// <summary>
        /// Full constructor. It does not check arguments for null, so the not-null fields can still
        /// end up null. The second dish printer, report printer and barcode printer are not set
        /// here and stay null.
        /// </summary>
        public RestaurantSection( Guid id, LocalizableValue name, Group group, Store defaultStore, IPrinterDevice billPrinter,
            IPrinterDevice dishPrinter, IPrinterDevice reservePrinter, KitchenProductCookingScenario kitchenProductCookingScenario,
            int index, RestaurantSectionSchema sectionSchema, PrintKitchenBarcodeType printKitchenBarcodeType,
            AutoServicePrintTimeOption autoServicePrintOnPay, OrderItemsGroupingType orderItemsGrouping, ChequeReceiveType chequeReceiveType )
            : base( id, name ) {
            this.group = group;
            this.defaultStore = defaultStore;
            this.billPrinter = billPrinter;
            this.dishPrinter = dishPrinter;
            this.reservePrinter = reservePrinter;
            this.kitchenProductCookingScenario = kitchenProductCookingScenario;
            this.index = index;
            this.sectionSchema = sectionSchema;
            this.printKitchenBarcodeType = printKitchenBarcodeType;
            this.autoServicePrintOnPay = autoServicePrintOnPay;
            this.orderItemsGrouping = orderItemsGrouping;
            this.chequeReceiveType = chequeReceiveType;
        }

        /// <summary>
        /// Minimal constructor: sets only the not-null fields, and leaves group, store, printers,
        /// scenario and schema null and index at 0.
        /// </summary>
        public RestaurantSection( Guid id, LocalizableValue name, PrintKitchenBarcodeType printKitchenBarcodeType,
            AutoServicePrintTimeOption autoServicePrintOnPay, OrderItemsGroupingType orderItemsGrouping, ChequeReceiveType chequeReceiveType )
            : base( id, name ) {
            this.printKitchenBarcodeType = printKitchenBarcodeType;
            this.autoServicePrintOnPay = autoServicePrintOnPay;
            this.orderItemsGrouping = orderItemsGrouping;
            this.chequeReceiveType = chequeReceiveType;
        }

        public Group Group {
            get { return group; }
            set { this.group = value; }
        }

        /// <summary>
        /// Returns the live set, so adding or removing tables changes this section directly;
        /// membership uses the equality of Table.
        /// </summary>
        public HashSet<Table> Tables {
            get {
                return tables;
            }
        }

        public Store DefaultStore {
            get {
                return defaultStore;
            }
            set {
                defaultStore = value;
            }
        }

        public IPrinterDevice BillPrinter {
            get {
                return billPrinter;
            }
            set {
                billPrinter = value;
            }
        }

        public IPrinterDevice DishPrinter {
            get {
                return dishPrinter;
            }
            set {
                dishPrinter = value;
            }
        }

        public IPrinterDevice SecondDishPrinter {
            get {
                return secondDishPrinter;
            }
            set {
                secondDishPrinter = value;
            }
        }

        public IPrinterDevice ReportPrinter {
            get {
                return reportPrinter;
            }
            set {
                reportPrinter = value;
            }
        }

        public IPrinterDevice ReservePrinter {
            get {
                return reservePrinter;
            }
            set {
                reservePrinter = value;
            }
        }

        public IPrinterDevice BarcodePrinter {
            get {
                return barcodePrinter;
            }
            set {
                barcodePrinter = value;
            }
        }

        public RGBColor KitchenColor {
            get {
                return kitchenColor;
            }
            set {
                kitchenColor = value;
            }
        }

        public bool IsKitchen {
            get {
                return isKitchen;
            }
            set {
                isKitchen = value;
            }
        }

        /// <summary>
        /// Live dictionary, one settings entry per cooking place type; an indexer lookup on a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public Dictionary<CookingPlaceType, CookingPlaceTypeSettings> CookingPlaceMap {
            get {
                return cookingPlaceMap;
            }
        }

        /// <summary>
        /// Live dictionary of per-product settings, kept beside CookingPlaceMap; a missing product
        /// key throws on indexer lookup.
        /// </summary>
        public Dictionary<Product, CookingPlaceTypeSettings> CookingPlaceOverride {
            get {
                return cookingPlaceOverride;
            }
        }

        public KitchenProductCookingScenario KitchenProductCookingScenario {
            get {
                return kitchenProductCookingScenario;
            }
            set {
                kitchenProductCookingScenario = value;
            }
        }

        public bool CookingAutoComplete {
            get {
                return cookingAutoComplete;
            }
            set {
                cookingAutoComplete = value;
            }
        }

        /// <summary>
        /// Live set of terminals; changes are made on the returned instance.
        /// </summary>
        public HashSet<Terminal> Terminals {
            get {
                return terminals;
            }
        }

        /// <summary>
        /// Sort position among sections. Uniqueness is not enforced here.
        /// </summary>
        public int Index {
            get {
                return index;
            }
            set {
                index = value;
            }
        }

        public RestaurantSectionSchema SectionSchema {
            get {
                return sectionSchema;
            }
            set {
                sectionSchema = value;
            }
        }

        public bool WaiterCanOpenOthersOrders {
            get {
                return waiterCanOpenOthersOrders;
            }
            set {
                waiterCanOpenOthersOrders = value;
            }
        }

        public bool RoundTablesInSectionSchema {
            get {
                return roundTablesInSectionSchema;
            }
            set {
                roundTablesInSectionSchema = value;
            }
        }

        public bool ShowOrdersForAllTerminals {
            get {
                return showOrdersForAllTerminals;
            }
            set {
                showOrdersForAllTerminals = value;
            }
        }

        public bool ShowCourses {
            get {
                return showCourses;
            }
            set {
                showCourses = value;
            }
        }

        public bool MixEnabled {
            get {
                return mixEnabled;
            }
            set {
                mixEnabled = value;
            }
        }

        public bool OrderItemCommentEnabled {
            get {
                return orderItemCommentEnabled;
            }
            set {
                orderItemCommentEnabled = value;
            }
        }

        public bool OrderItemCommentInCheque {
            get {
                return orderItemCommentInCheque;
            }
            set {
                orderItemCommentInCheque = value;
            }
        }

        public bool SeparateDishesWhenPrinting {
            get {
                return separateDishesWhenPrinting;
            }
            set {
                separateDishesWhenPrinting = value;
            }
        }

        /// <summary>
        /// Not-null rule: a null throws ArgumentNullException and the previous value is kept. The
        /// same applies to the other not-null setters below.
        /// </summary>
        public PrintKitchenBarcodeType PrintKitchenBarcodeType {
            get {
                return printKitchenBarcodeType;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                printKitchenBarcodeType = value;
            }
        }

        public bool PayWithoutPrechequeAllowed {
            get {
                return payWithoutPrechequeAllowed;
            }
            set {
                payWithoutPrechequeAllowed = value;
            }
        }

        public bool ConfirmPrechequePrint {
            get {
                return confirmPrechequePrint;
            }
            set {
                confirmPrechequePrint = value;
            }
        }

        public AutoServicePrintTimeOption AutoServicePrintOnPay {
            get {
                return autoServicePrintOnPay;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                autoServicePrintOnPay = value;
            }
        }

        public OrderItemsGroupingType OrderItemsGrouping {
            get {
                return orderItemsGrouping;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                orderItemsGrouping = value;
            }
        }

        public bool KeepAdditionalOrder {
            get {
                return keepAdditionalOrder;
            }
            set {
                keepAdditionalOrder = value;
            }
        }

        public ClientPriceCategory DefaultPriceCategory {
            get {
                return defaultPriceCategory;
            }
            set {
                defaultPriceCategory = value;
            }
        }

        public bool SummaryServiceCheque {
            get {
                return summaryServiceCheque;
            }
            set {
                summaryServiceCheque = value;
            }
        }

        public bool IncludeInSummaryServiceCheque {
            get {
                return includeInSummaryServiceCheque;
            }
            set {
                includeInSummaryServiceCheque = value;
            }
        }

        public CookingPlaceSource CookingPlaceSource {
            get {
                return cookingPlaceSource;
            }
            set {
                cookingPlaceSource = value;
            }
        }

        public bool EnterGuestCountInNewOrder {
            get {
                return enterGuestCountInNewOrder;
            }
            set {
                enterGuestCountInNewOrder = value;
            }
        }

        public bool ShowGuestsInOrder {
            get {
                return showGuestsInOrder;
            }
            set {
                showGuestsInOrder = value;
            }
        }

        public bool FiscalChequeBeforeClosing {
            get {
                return fiscalChequeBeforeClosing;
            }
            set {
                fiscalChequeBeforeClosing = value;
            }
        }

        public bool PrintBillWithFiscalChequeBeforeClosing {
            get {
                return printBillWithFiscalChequeBeforeClosing;
            }
            set {
                printBillWithFiscalChequeBeforeClosing = value;
            }
        }

        public OrderType DefaultOrderType {
            get {
                return defaultOrderType;
            }
            set {
                defaultOrderType = value;
            }
        }

        /// <summary>
        /// Live set of adjacent sections. It may include this same section, and adjacency is not
        /// made mutual here.
        /// </summary>
        public HashSet<RestaurantSection> AdjacentSections {
            get {
                return adjacentSections;
            }
        }

        /// <summary>
        /// May be null; no OrderAlertSettings instance is created by default.
        /// </summary>
        public OrderAlertSettings OrderAlertSettings {
            get {
                return orderAlertSettings;
            }
            set {
                orderAlertSettings = value;
            }
        }

        public ChequeReceiveType ChequeReceiveType {
            get {
                return chequeReceiveType;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                chequeReceiveType = value;
            }
        }

        /// <summary>
        /// Not validated; null and empty strings are stored as given.
        /// </summary>
        public string ChequeReceiveDefaultEmail {
            get {
                return chequeReceiveDefaultEmail;
            }
            set {
                chequeReceiveDefaultEmail = value;
            }
        }

        public bool CommodityMarkDelayedScan {
            get {
                return commodityMarkDelayedScan;
            }
            set {
                commodityMarkDelayedScan = value;
            }
        }
    }
}
