using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Класс группы
	/// </summary>
	[RootEntity]
	[DataClass("Group")]
	public class Group : LocalizableNamePersistedEntity {
		/// <summary>
		/// Most references below may be null. Only the fields marked NotNullField are kept
		/// non-null.
		/// </summary>
		private DepartmentEntity department;
		private CashRegister cashRegister;
		private Terminal mainTerminal;
		/// <summary>
		/// The collections marked readonly are created at construction and have no setter. They are
		/// never null, and callers change them in place.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<Terminal> standbyTerminals = new List<Terminal>();
		private GroupServiceMode serviceMode;
		/// <summary>
		/// Default printer for receipts. It may be null.
		/// </summary>
		private IPrinterDevice defaultPrinter;
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<RestaurantSection> restaurantSections = new HashSet<RestaurantSection>();
		/// <summary>
		/// Defaults to false.
		/// </summary>
		[HasDefaultValue]
		private bool askCashierForMultiCashRegisterPayment;
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<CookingPlaceType, CookingPlaceTypeSettings> defaultCookingPlaceMap = new Dictionary<CookingPlaceType, CookingPlaceTypeSettings>();
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<Product, CookingPlaceTypeSettings> cookingPlaceOverride = new Dictionary<Product, CookingPlaceTypeSettings>();
		/// <summary>
		/// Fiscal group mode. The setter rejects null. The constructor-less path leaves it null
		/// until it is assigned.
		/// </summary>
		[NotNullField]
		private FiscalGroupOverrideType allowOverrideFiscalGroup;
		/// <summary>
		/// Registers keyed by kitchen type. Used together with the COOKING_PLACE_TYPE mode.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<CookingPlaceType, List<PointOfSale>> fiscalGroupOverride = new Dictionary<CookingPlaceType, List<PointOfSale>>();
		/// <summary>
		/// Registers keyed by order type. Used together with the ORDER_TYPE mode.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<OrderType, List<PointOfSale>> fiscalGroupOverrideByOrderType = new Dictionary<OrderType, List<PointOfSale>>();
		/// <summary>
		/// Taxation system settings. The setter rejects null.
		/// </summary>
		[NotNullField]
		private TaxationSystemsSettings taxationSystemsSettings;
		/// <summary>
		/// Maps each kitchen type to a fiscal section number. A kitchen type with no entry has no
		/// section mapped.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<CookingPlaceType, int> fiscalSectionMap = new Dictionary<CookingPlaceType, int>();
		private Table defaultTable;
		[HasDefaultValue]
		private bool hidePrintedDeletedProducts;
		private PaymentType defaultPaymentType;
		/// <summary>
		/// Unlike the other collections, this has no initializer and has a setter, so it can be
		/// null and can be replaced as a whole.
		/// </summary>
		private HashSet<PointOfSale> pointsOfSale;
		/// <summary>
		/// Defaults to the string "0".
		/// </summary>
		[HasDefaultValue]
		private string locationId = "0";
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<PaymentType> excludedPaymentTypes = new HashSet<PaymentType>();
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<OrderType> excludedOrderTypes = new HashSet<OrderType>();
		private TableServiceSettings tableServiceSettings;
		[HasDefaultValue]
		private bool servicePrintOvaldeNexit;
		[HasDefaultValue]
		private bool printArticleOnCheque;
		[HasDefaultValue] 
        private bool useTerminalMenu;
		private PreliminaryCookedProductsSettings preliminaryCookedProductsSettings;
		/// <summary>
		/// Points to another Group. It may be null.
		/// </summary>
		private Group preliminaryCookedProductsMasterGroup;
		private CustomerSearchMode searchMode;
		[HasDefaultValue]
		private bool isTabMode;

	    /// <summary>
	    /// Конструктор по умолчанию
	    /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Group() {
		}

	    /// <summary>
	    /// Создает группу, id - GUID, cashRegister - привязанный кассовый аппарат, defaultPrinter - принтер для печати чеков по умолчанию, allowOverrideFiscalGroup - настройка относительно того, можно ли переопределить принтер фискального документа для какого-то конкретного блюда, taxationSystemsSettings - параметры СНО, defaultTable - столик по умолчанию
	    /// </summary>
	    /// <param name="id">GUID</param>
	    /// <param name="name">Название группы</param>
	    /// <param name="cashRegister">Привязанный кассовый аппарат</param>
	    /// <param name="defaultPrinter">Принтер для печати чеков по умолчанию</param>
	    /// <param name="allowOverrideFiscalGroup">Может ли принтер фискального документа быть переопределен для какого-то блюда</param>
	    /// <param name="taxationSystemsSettings">Параметры СНО</param>
	    /// <param name="defaultTable">Столик по умолчанию</param>
		public Group(Guid id, LocalizableValue name, CashRegister cashRegister, IPrinterDevice defaultPrinter, FiscalGroupOverrideType allowOverrideFiscalGroup, TaxationSystemsSettings taxationSystemsSettings, Table defaultTable)
			: base(id, name) {
			this.cashRegister = cashRegister;
			this.defaultPrinter = defaultPrinter;
			this.allowOverrideFiscalGroup = allowOverrideFiscalGroup;
			this.taxationSystemsSettings = taxationSystemsSettings;
			// Department, terminals, service mode and the other settings stay unset. Assign them
			// through the properties.
			this.defaultTable = defaultTable;
		}

	    /// <summary>
	    /// Создает группу, id - GUID, allowOverrideFiscalGroup - может ли принтер фискального документа быть переопределен для какого-то конкретного блюда, taxationSystemsSettings - параметры СНО
	    /// </summary>
	    /// <param name="id">GUID</param>
	    /// <param name="name">Название группы</param>
	    /// <param name="allowOverrideFiscalGroup">Может ли принтер фискального документа быть переопределен для какого-то конкретного блюда</param>
	    /// <param name="taxationSystemsSettings">Параметры СНО</param>
		public Group(Guid id, LocalizableValue name, FiscalGroupOverrideType allowOverrideFiscalGroup,
					TaxationSystemsSettings taxationSystemsSettings)
			: base(id, name) {
			this.allowOverrideFiscalGroup = allowOverrideFiscalGroup;
			// Cash register, default printer and default table stay null here.
			this.taxationSystemsSettings = taxationSystemsSettings;
		}

		/// <summary>
		/// Бизнес область
		/// </summary>
		public DepartmentEntity Department {
			get { return department; }
			set { department = value; }
		}

		/// <summary>
		/// Касса привязанная к группе
		/// </summary>
		public CashRegister CashRegister {
			get { return cashRegister; }
			set { cashRegister = value; }
		}

		/// <summary>
		/// Основной терминал
		/// </summary>
		public Terminal MainTerminal {
			get { return mainTerminal; }
			set { mainTerminal = value; }
		}

		/// <summary>
		/// Резервные терминалы
		/// </summary>
		public List<Terminal> StandbyTerminals {
			// There is no setter. Change the list in place. The list itself is never null.
			get { return standbyTerminals; }
		}

		/// <summary>
		/// Режим обслуживания
		/// </summary>
		public GroupServiceMode ServiceMode {
			get { return serviceMode; }
			set { serviceMode = value; }
		}

		/// <summary>
		/// Принтер для печати чеков по умолчанию
		/// </summary>
		public IPrinterDevice DefaultPrinter {
			get { return defaultPrinter; }
			set { defaultPrinter = value; }
		}

		/// <summary>
		/// Помещения, в которых может располагаться данная группа
		/// </summary>
		public HashSet<RestaurantSection> RestaurantSections {
			// There is no setter. Change the set in place.
			get { return restaurantSections; }
		}

		/// <summary>
		/// Спрашивать у кассира какой аппарат использовать при оплате
		/// </summary>
		public bool AskCashierForMultiCashRegisterPayment {
			get {
				return askCashierForMultiCashRegisterPayment;
			}
			set {
				askCashierForMultiCashRegisterPayment = value;
			}
		}

		/// <summary>
		/// Словарь типов кухонь по умолчанию, используемый при оплате
		/// </summary>
		public Dictionary<CookingPlaceType, CookingPlaceTypeSettings> DefaultCookingPlaceMap {
			// There is no setter. Entries are added or removed in place.
			get {
				return defaultCookingPlaceMap;
			}
		}

		/// <summary>
		/// Словарь продуктов, привязанными к ним кухнями. Они будут переопределять типы кухонь, которые были назначены аэтим продуктам в базе
		/// </summary>
		public Dictionary<Product, CookingPlaceTypeSettings> CookingPlaceOverride {
			// Entries here take precedence over the kitchen type stored on the product. There is
			// no setter; change the map in place.
			get {
				return cookingPlaceOverride;
			}
		}

		/// <summary>
		/// Опция определяющая возможно ли переопределения фискальной группы
		/// </summary>
		public FiscalGroupOverrideType AllowOverrideFiscalGroup {
			get {
				return allowOverrideFiscalGroup;
			}
			set {
				// Rejects null to keep the NotNullField rule.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				allowOverrideFiscalGroup = value;
			}
		}

		/// <summary>
		/// Словарь привязанных касс по типам кухонь
		/// </summary>
		public Dictionary<CookingPlaceType, List<PointOfSale>> FiscalGroupOverride {
			get {
				return fiscalGroupOverride;
			}
		}

		/// <summary>
		/// Словарь привязанных касс типам заказа
		/// </summary>
		public Dictionary<OrderType, List<PointOfSale>> FiscalGroupOverrideByOrderType {
			get {
				return fiscalGroupOverrideByOrderType;
			}
		}

		/// <summary>
		/// параметры систем налогообложения
		/// </summary>
		public TaxationSystemsSettings TaxationSystemsSettings {
			get {
				return taxationSystemsSettings;
			}
			set {
				// Rejects null to keep the NotNullField rule.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				taxationSystemsSettings = value;
			}
		}

		/// <summary>
		/// Словарь сопоставлений кухонь и секций
		/// </summary>
		public Dictionary<CookingPlaceType, int> FiscalSectionMap {
			get {
				return fiscalSectionMap;
			}
		}

		/// <summary>
		/// Столик по умолчанию
		/// </summary>
		public Table DefaultTable {
			get { return defaultTable; }
			set { defaultTable = value; }
		}

		/// <summary>
		/// Скрывать позиции, удаленные в напечатанном заказе, при печати на гостевом принтере
		/// </summary>
		public bool HidePrintedDeletedProducts {
			get {
				return hidePrintedDeletedProducts;
			}
			set {
				hidePrintedDeletedProducts = value;
			}
		}

		/// <summary>
		/// Тип оплаты по умолчанию
		/// </summary>
		public PaymentType DefaultPaymentType {
			get { return defaultPaymentType; }
			set { defaultPaymentType = value; }
		}

		/// <summary>
		/// Точки применения групп ТА, ограничивающих группу
		/// </summary>
		public HashSet<PointOfSale> PointsOfSale {
			// May be null. Check before iterating.
			get { return pointsOfSale; }
			set { pointsOfSale = value; }
		}

		/// <summary>
		/// Id локации, в которой находится группа
		/// </summary>
		public string LocationId {
			get { return locationId; }
			set { locationId = value; }
		}

		/// <summary>
		/// Типы оплат, которые исключены из данной группы
		/// </summary>
		public HashSet<PaymentType> ExcludedPaymentTypes
		{
			get
			{
				return excludedPaymentTypes;
			}
		}

		/// <summary>
		/// Типы заказов, с которыми запрещено работать в данной группе
		/// </summary>
		public HashSet<OrderType> ExcludedOrderTypes
		{
			get
			{
				return excludedOrderTypes;
			}
		}

		/// <summary>
		/// Настройки обслуживания столов
		/// </summary>
		public TableServiceSettings TableServiceSettings
		{
			get
			{
				return tableServiceSettings;
			}
			set
			{
				tableServiceSettings = value;
			}
		}

		/// <summary>
		/// Печатать сервисные чеки при выходе из заказа
		/// </summary>
		public bool ServicePrintOvaldeNexit
		{
			get
			{
				return servicePrintOvaldeNexit;
			}
			set
			{
				servicePrintOvaldeNexit = value;
			}
		}

		/// <summary>
		/// Печатать артикул на гостевом чеке
		/// </summary>
		public bool PrintArticleOnCheque
		{
			get
			{
				return printArticleOnCheque;
			}
			set
			{
				printArticleOnCheque = value;
			}
		}

		/// <summary>
		/// Использовать терминальное меню
		/// </summary>
		public bool UseTerminalMenu {
			get {
				return useTerminalMenu;
			}
			set {
				useTerminalMenu = value;
			}
		}

		/// <summary>
		/// Настройки полуготовых блюд
		/// </summary>
		public PreliminaryCookedProductsSettings PreliminaryCookedProductsSettings {
			get {
				return preliminaryCookedProductsSettings;
			}
			set {
				preliminaryCookedProductsSettings = value;
			}
		}

		/// <summary>
		/// Мастер полуготовых блюд
		/// </summary>
		public Group PreliminaryCookedProductsMasterGroup {
			get {
				return preliminaryCookedProductsMasterGroup;
			}
			set {
				preliminaryCookedProductsMasterGroup = value;
			}
		}

		/// <summary>
		/// Режим поиска гостей
		/// </summary>
		public CustomerSearchMode SearchMode {
			get {
				return searchMode;
			}
			set {
				searchMode = value;
			}
		}

		/// <summary>
		/// Флаг исп. режима обслуживания по счетам
		/// </summary>
		public bool IsTabMode {
			get {
				return isTabMode;
			}
			set {
				isTabMode = value;
			}
		}
	}
}
