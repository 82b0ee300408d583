using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Data.E_Catalog;
using Brarovo.Data.Economy;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.ExpressionSerializer;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Dependency;
using Brarovo.Framework.ServerApi;

namespace Brarovo.Data {
	/// <summary>
	///     <para>Cafe orders state </para>
	/// </summary>
	[DataClass("CafeState")]
	[RootEntity]
	public class CafeState : PersistedEntity {
		private StopList stopList;

		/// <summary>
		///     The number that will be issued for the next custom transaction <para>Номер, который будет присвоен следующей кастомной транзакции </para>
		/// </summary>
		private int nextCustomTransactionNumber;

		/// <summary>
		///     The counter for order numbers<para>Счётчик для номеров заказов </para>
		/// </summary>
		private int orderNumberCounter;

		/// <summary>
		/// The protected constructor sets nothing, so every field keeps its default.
		/// </summary>
		protected CafeState() {}

		/// <summary>
		/// The counters are taken as given, with no check on their range or on how they relate to
		/// each other.
		/// </summary>
		public CafeState(Guid id, StopList stopList, int nextCustomTransactionNumber, int orderNumberCounter) : base(id) {
			this.stopList = stopList;
			this.nextCustomTransactionNumber = nextCustomTransactionNumber;
			this.orderNumberCounter = orderNumberCounter;
		}

		/// <summary>
		/// This overload leaves the stop list null and both counters at zero.
		/// </summary>
		public CafeState(Guid id) : base(id) {}

		/// <summary>
		///     List of items included in the stop list<para>Список позиций, включённых в стоп-лист </para>
		/// </summary>
		public StopList StopList {
			get { return stopList; }
			set { stopList = value; }
		}

		/// <summary>
		///     The number that will be issued for the next custom transaction<para>Номер, который будет присвоен следующей кастомной транзакции </para>
		/// </summary>
		public int NextCustomTransactionNumber {
			get { return nextCustomTransactionNumber; }
			set { nextCustomTransactionNumber = value; }
		}

		/// <summary>
		///     The counter for order numbers<para>Счётчик для номеров заказов </para>
		/// </summary>
		public int OrderNumberCounter {
			get { return orderNumberCounter; }
			set { orderNumberCounter = value; }
		}
	}

	[DataClass("ChoiceBinding")]
	public class ChoiceBinding : AbstractChoiceBinding {
		/// <summary>
		///     Minimim available amount
		///     <para>Минимальное доступное количество </para>
		/// </summary>
		private int minimumAmount;

		/// <summary>
		///     Maximum available amount
		///     <para>Максимальное доступное количество </para>
		/// </summary>
		private int maximumAmount;

		/// <summary>
		///     Defines if the modifier will be hidden in the editing window when its amount is default.
		///     <para>Определяет, будет ли скрытым модификатор в окне редактирования блюда, когда его количество по-умолчанию. </para>
		/// </summary>
		[HasDefaultValue] private bool hideIfDefaultAmount;

		/// <summary>
		///     Required or not
		///     <para>Обязательный или нет </para>
		/// </summary>
		[HasDefaultValue] private bool required;

		/// <summary>
		///     If <see langword="true" />, then we check that the sum of <code> modifier.minimumAmount</code> of all children for
		///     this node is not less than this modifier's <code> minimumAmount</code>
		///     and sum of <code> modifier.maximumAmount</code> not greater, and when adding each child modifiers quantity can
		///     not be more product.maximumAmount - this modifier.minimumAmount + childModifier.minimumAmount;
		///     <para>
		///         Если <see langword="true" />, то проверяем, что сумма всех <code> modifier.minimumAmount</code> детей у этой
		///         ноды не меньше чем
		///         <code> minimumAmount</code> данного модификатора, а сумма <code> maximumAmount</code> не больше чем, и при
		///         добавлении каждому ребенку количество модификаторов не может быть больше,
		///         чем product.maximumAmount - this.minimumAmount + childModifier.minimumAmount;
		///     </para>
		///     <para>
		///         Если <see langword="false" />, то <code> maximumChildModifiers</code> и <code> minimumChildModifiers</code>
		///         ограничений нет
		///     </para>
		/// </summary>
		[HasDefaultValue] private bool childModifiersHaveMinMaxRestrictions;

		/// <summary>
		/// The HasDefaultValue attribute marks this flag like the other boolean options, and it
		/// starts as false.
		/// </summary>
		[HasDefaultValue] private bool splittable;

		/// <summary>
		///     Child modifiers, available for this selected modifier
		///     <para>Дочерние модификаторы, доступные для выбранного модификатора </para>
		/// </summary>
		private List<ChoiceBinding> childModifiers;

		/// <summary>
		/// The Obsolete attribute marks calls to this constructor in C# code, and the constructor
		/// leaves every field at its default.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public ChoiceBinding() {}

		/// <summary>
		/// Neither bound is checked here, so a minimum above the maximum is stored as it is. Child
		/// modifiers start as null, not as an empty list.
		/// </summary>
		public ChoiceBinding(ProductTreeEntity modifier, int minimumAmount, int maximumAmount) : base(modifier) {
			this.minimumAmount = minimumAmount;
			this.maximumAmount = maximumAmount;
		}

		/// <summary>
		///     Minimim available amount<para>Минимальное доступное количество </para>
		/// </summary>
		public int MinimumAmount {
			get { return minimumAmount; }
			set { minimumAmount = value; }
		}

		/// <summary>
		///     Maximum available amount<para>Максимальное доступное количество </para>
		/// </summary>
		public int MaximumAmount {
			get { return maximumAmount; }
			set { maximumAmount = value; }
		}

		/// <summary>
		///     Defines if the modifier will be hidden in the editing window when its amount is default.
		///     <para>Определяет, будет ли скрытым модификатор в окне редактирования блюда, когда его количество по-умолчанию. </para>
		/// </summary>
		public bool HideIfDefaultAmount {
			get { return hideIfDefaultAmount; }
			set { hideIfDefaultAmount = value; }
		}

		/// <summary>
		///     Required or not<para>Обязательный или нет </para>
		/// </summary>
		public bool Required {
			get { return required; }
			set { required = value; }
		}

		/// <summary>
		///     If <see langword="true" />, then we check that the sum of <code> modifier.minimumAmount</code> of all children for this node is not less than this modifier's <code> minimumAmount</code>
		///     and sum of <code> modifier.maximumAmount</code> not greater, and when adding each child modifiers quantity can not be more product.maximumAmount - this modifier.minimumAmount + childModifier.minimumAmount;
		///     <para>
		///         Если <see langword="true" />, то проверяем, что сумма всех <code> modifier.minimumAmount</code> детей у этой ноды не меньше чем
		///         <code> minimumAmount</code> данного модификатора, а сумма <code> maximumAmount</code> не больше чем, и при добавлении каждому ребенку количество модификаторов не может быть больше,
		///         чем product.maximumAmount - this.minimumAmount + childModifier.minimumAmount;
		///     </para>
		///     <para>
		///         Если <see langword="false" />, то <code> maximumChildModifiers</code> и <code> minimumChildModifiers</code> ограничений нет
		///     </para>
		/// </summary>
		public bool ChildModifiersHaveMinMaxRestrictions {
			get { return childModifiersHaveMinMaxRestrictions; }
			set { childModifiersHaveMinMaxRestrictions = value; }
		}

		public bool Splittable {
			get { return splittable; }
			set { splittable = value; }
		}

		/// <summary>
		///     Child modifiers, available for this selected modifier<para>Дочерние модификаторы, доступные для выбранного модификатора </para>
		/// </summary>
		public List<ChoiceBinding> ChildModifiers {
			// The getter may return null, because nothing in this class sets a list.
			get { return childModifiers; }
			set { childModifiers = value; }
		}
	}

	[DataClass("ChoiceBindingRedefinition")]
	public class ChoiceBindingRedefinition : AbstractChoiceBinding {
		/// <summary>
		///     Minimim available amount<para>Минимальное доступное количество </para>
		/// </summary>
		private int? minimumAmount;

		/// <summary>
		///     Maximum available amount<para>Максимальное доступное количество </para>
		/// </summary>
		private int? maximumAmount;

		/// <summary>
		///     Child modifiers, available for this selected modifier
		///     <para>Дочерние модификаторы, доступные для выбранного модификатора </para>
		/// </summary>
		private List<ChoiceBindingRedefinition> childModifiers;

		protected ChoiceBindingRedefinition() {}

		/// <summary>
		/// Only the modifier is set, so both bounds and the child list start as null.
		/// </summary>
		public ChoiceBindingRedefinition(ProductTreeEntity modifier) : base(modifier) {}

		/// <summary>
		///     Minimim available amount<para>Минимальное доступное количество </para>
		/// </summary>
		public int? MinimumAmount {
			get { return minimumAmount; }
			set { minimumAmount = value; }
		}

		/// <summary>
		///     Maximum available amount<para>Максимальное доступное количество </para>
		/// </summary>
		public int? MaximumAmount {
			get { return maximumAmount; }
			set { maximumAmount = value; }
		}

		/// <summary>
		///     Child modifiers, available for this selected modifier<para>Дочерние модификаторы, доступные для выбранного модификатора </para>
		/// </summary>
		public List<ChoiceBindingRedefinition> ChildModifiers {
			get { return childModifiers; }
			set { childModifiers = value; }
		}
	}

	/// <summary>
	///     <para>Кухонный пост, где готовится блюдо.</para>
	///     <para>
	///         При выбранном значении <see cref="SECTION_TABLE" />, страна печати блюда
	///         определяется по месту присаживания гостя к столу,
	///         а при значении <see cref="SECTION_TERMINAL" /> страна печати будет определятся по машине, собиравшей заказ.
	///     </para>
	/// </summary>
	[DataClassAttribute("CookingPlaceSource")]
	[EnumClass]
	public class CookingPlaceSource : LocalizableName<CookingPlaceSource> {
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		///     По месту присаживания гостя к столу
		/// </summary>
		public static readonly CookingPlaceSource SECTION_TABLE = new CookingPlaceSource("SECTION_TABLE");

		/// <summary>
		///     По машине, собиравшей заказ.
		/// </summary>
		public static readonly CookingPlaceSource SECTION_TERMINAL = new CookingPlaceSource("SECTION_TERMINAL");

		/// <summary>
		/// The constructor is private, so the two static fields are the only instances. Reference
		/// comparison is enough to tell the values apart.
		/// </summary>
		private CookingPlaceSource(string __value) : base() {
			this.__value = __value;
			// The resource key is the fixed prefix plus the raw value, for example
			// "COOKINGPLACESOURCE_NAME_SECTION_TABLE". Renaming a constant therefore changes its
			// resource key as well.
			this.__nameResId = "COOKINGPLACESOURCE_NAME_" + __value;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so only the constant names themselves parse. Any
		/// other text, including a null or lower-case string, reaches the default branch and throws
		/// ArgumentException. A null input leaves nothing after the colon in the message.
		/// </summary>
		public static CookingPlaceSource Parse(String value) {
			switch(value) {
				case "SECTION_TABLE" :
					return SECTION_TABLE;
				case "SECTION_TERMINAL" :
					return SECTION_TERMINAL;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Each read builds a new array, so a caller may reorder or overwrite it without affecting
		/// other callers. The element order here is the order in which the values are listed.
		/// </summary>
		public static CookingPlaceSource[] VALUES {
			get { return new[] {SECTION_TABLE, SECTION_TERMINAL}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}


	/// <summary>
	///     <para>Типы устройств </para>
	/// </summary>
	[DataClassAttribute("DeviceType")]
	[EnumClass]
	public class DeviceType {
		private readonly string __value;

		/// <summary>
		///     Cash register <para>Кассовый аппарат </para>
		/// </summary>
		public static readonly DeviceType CASH_REGISTER = new DeviceType("CASH_REGISTER", "CashRegister");

		/// <summary>
		///     Printer device <para>Устройство печати </para>
		/// </summary>
		public static readonly DeviceType PRINTER_DEVICE = new DeviceType("PRINTER_DEVICE", "PrinterDevice");

		/// <summary>
		///     Customer display <para>Устройство для показа покупателю </para>
		/// </summary>
		public static readonly DeviceType CUSTOMER_DISPLAY = new DeviceType("CUSTOMER_DISPLAY", "CustomerDisplay");

		/// <summary>
		///     Card processing <para>Банковский терминал </para>
		/// </summary>
		public static readonly DeviceType CARD_PROCESSING = new DeviceType("CARD_PROCESSING", "CardProcessing");

		/// <summary>
		///     Scale device <para>Весы </para>
		/// </summary>
		public static readonly DeviceType SCALE_DEVICE = new DeviceType("SCALE_DEVICE", "ScaleDevice");

		/// <summary>
		///     Cash drawer device <para>Устройство для открытия денежного ящика </para>
		/// </summary>
		public static readonly DeviceType CASH_DRAWER_DEVICE = new DeviceType("CASH_DRAWER_DEVICE", "CashDrawerDevice");

		/// <summary>
		///     Power device <para>Устройство для выключения электропитания </para>
		/// </summary>
		public static readonly DeviceType POWER_DEVICE = new DeviceType("POWER_DEVICE", "PowerDevice");

		// The camera that API V6's and V7's device type converters name.
		public static readonly DeviceType CAMERA_DEVICE = new DeviceType("CAMERA_DEVICE", "CameraDevice");

		/// <summary>
		/// The field initializer on deviceTypeName runs before this body, so the empty string is
		/// always overwritten by the name passed in.
		/// </summary>
		private DeviceType(string __value, string deviceTypeName) : base() {
			this.__value = __value;
			this.deviceTypeName = deviceTypeName;
		}

		/// <summary>
		/// The empty-string initializer only matters for instances not built through the
		/// constructor above. Every static value here passes a non-empty name.
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly string deviceTypeName = "";

		/// <summary>
		/// The string accepted here is the first constructor argument, not DeviceTypeName. For
		/// example, "SCALE_DEVICE" parses, while "ScaleDevice" throws.
		/// </summary>
		public static DeviceType Parse(String value) {
			switch(value) {
				case "CASH_REGISTER" :
					return CASH_REGISTER;
				case "PRINTER_DEVICE" :
					return PRINTER_DEVICE;
				case "CUSTOMER_DISPLAY" :
					return CUSTOMER_DISPLAY;
				case "CARD_PROCESSING" :
					return CARD_PROCESSING;
				case "SCALE_DEVICE" :
					return SCALE_DEVICE;
				case "CASH_DRAWER_DEVICE" :
					return CASH_DRAWER_DEVICE;
				case "POWER_DEVICE" :
					return POWER_DEVICE;
				case "CAMERA_DEVICE" :
					return CAMERA_DEVICE;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// This returns a fresh array on every call, and the order matches the declaration order
		/// above.
		/// </summary>
		public static DeviceType[] VALUES {
			get { return new[] {CASH_REGISTER, PRINTER_DEVICE, CUSTOMER_DISPLAY, CARD_PROCESSING, SCALE_DEVICE, CASH_DRAWER_DEVICE, POWER_DEVICE, CAMERA_DEVICE}; }
		}

		public string _Value {
			get { return __value; }
		}

		/// <summary>
		/// ToString returns the same text that Parse accepts, so Parse(x.ToString()) gives back the
		/// same instance.
		/// </summary>
		public override String ToString() {
			return __value;
		}

		public string DeviceTypeName {
			get { return deviceTypeName; }
		}
	}

	/// <summary>
	///     Режим выбора блюд.
	///     Представление состоит из нескольких предопределённых значений.
	/// </summary>
	[DataClassAttribute("DishesSelectionMode")]
	[EnumClass]
	public class DishesSelectionMode : LocalizableName<DishesSelectionMode> {
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		///     Выборка по короткому клику с выводом всплывающего окна
		/// </summary>
		public static readonly DishesSelectionMode SHORT_CLICK_WITH_POPUP = new DishesSelectionMode("SHORT_CLICK_WITH_POPUP");

		/// <summary>
		///     Выборка по длинному клику с выводом всплывающего окна
		/// </summary>
		public static readonly DishesSelectionMode LONG_CLICK_WITH_POPUP = new DishesSelectionMode("LONG_CLICK_WITH_POPUP");

		/// <summary>
		///     Выборка по короткому клику и без вывода всплывающего окна
		/// </summary>
		public static readonly DishesSelectionMode SHORT_CLICK_NO_POPUP = new DishesSelectionMode("SHORT_CLICK_NO_POPUP");

		private DishesSelectionMode(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "DISHESSELECTIONMODE_NAME_SHORT_CLICK_NO_POPUP".
			this.__nameResId = "DISHESSELECTIONMODE_NAME_" + __value;
		}

		public static DishesSelectionMode Parse(String value) {
			switch(value) {
				case "SHORT_CLICK_WITH_POPUP" :
					return SHORT_CLICK_WITH_POPUP;
				case "LONG_CLICK_WITH_POPUP" :
					return LONG_CLICK_WITH_POPUP;
				case "SHORT_CLICK_NO_POPUP" :
					return SHORT_CLICK_NO_POPUP;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DishesSelectionMode[] VALUES {
			get { return new[] {SHORT_CLICK_WITH_POPUP, LONG_CLICK_WITH_POPUP, SHORT_CLICK_NO_POPUP}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}

	/// <summary>
	///     <para>Драйвер устройства </para>
	/// </summary>
	[DataClassAttribute("DriverType")]
	[EnumClass]
	public class DriverType {
		private readonly string __value;

		public static readonly DriverType CAS_SCALE = new DriverType("CAS_SCALE", "CASScaleDriver");

		public static readonly DriverType MASSA_SCALE = new DriverType("MASSA_SCALE", "MassaScaleDriver");

		public static readonly DriverType SHTRIH_SCALE = new DriverType("SHTRIH_SCALE", "ShtrihScaleDriver");

		public static readonly DriverType SHTRIH_PRINT_SCALE = new DriverType("SHTRIH_PRINT_SCALE", "ShtrihPrintScaleDriver");

		public static readonly DriverType DIGI_SCALE = new DriverType("DIGI_SCALE", "DigiScaleDriver");

		public static readonly DriverType SPARK_CASHREGISTER = new DriverType("SPARK_CASHREGISTER", "SparkDriver");

		public static readonly DriverType SPARK_FN_CASHREGISTER = new DriverType("SPARK_FN_CASHREGISTER", "SparkFnDriver");

		/// <summary>
		/// The first argument is the value that Parse matches. The second is kept only for
		/// DriverTypeName and plays no part in parsing.
		/// </summary>
		private DriverType(string __value, string driverTypeName) : base() {
			this.__value = __value;
			this.driverTypeName = driverTypeName;
		}

		[NotNullField] [HasDefaultValue] private readonly string driverTypeName = "";

		/// <summary>
		/// The value is matched exactly against the first constructor argument. For example,
		/// "CAS_SCALE" parses, while "CASScaleDriver" throws ArgumentException.
		/// </summary>
		public static DriverType Parse(String value) {
			switch(value) {
				case "CAS_SCALE" :
					return CAS_SCALE;
				case "MASSA_SCALE" :
					return MASSA_SCALE;
				case "SHTRIH_SCALE" :
					return SHTRIH_SCALE;
				case "SHTRIH_PRINT_SCALE" :
					return SHTRIH_PRINT_SCALE;
				case "DIGI_SCALE" :
					return DIGI_SCALE;
				case "SPARK_CASHREGISTER" :
					return SPARK_CASHREGISTER;
				case "SPARK_FN_CASHREGISTER" :
					return SPARK_FN_CASHREGISTER;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DriverType[] VALUES {
			get { return new[] {CAS_SCALE, MASSA_SCALE, SHTRIH_SCALE, SHTRIH_PRINT_SCALE, DIGI_SCALE, SPARK_CASHREGISTER, SPARK_FN_CASHREGISTER}; }
		}

		public string _Value {
			get { return __value; }
		}

		/// <summary>
		/// This returns the parse key, so the value can be written out and read back through Parse
		/// without a lookup table.
		/// </summary>
		public override String ToString() {
			return __value;
		}

		public string DriverTypeName {
			get { return driverTypeName; }
		}
	}

	/// <summary>
	///     Дробный режим для меню айтема
	/// </summary>
	[DataClassAttribute("FractionalProductAmountMode")]
	[EnumClass]
	public class FractionalProductAmountMode : LocalizableName<FractionalProductAmountMode> {
		private readonly string __value;
		private readonly string __nameResId;

		public static readonly FractionalProductAmountMode ALLOWED = new FractionalProductAmountMode("ALLOWED");

		public static readonly FractionalProductAmountMode DENIED = new FractionalProductAmountMode("DENIED");

		public static readonly FractionalProductAmountMode WEIGHT_ONLY = new FractionalProductAmountMode("WEIGHT_ONLY");

		private FractionalProductAmountMode(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "FRACTIONALPRODUCTAMOUNTMODE_NAME_WEIGHT_ONLY".
			this.__nameResId = "FRACTIONALPRODUCTAMOUNTMODE_NAME_" + __value;
		}

		public static FractionalProductAmountMode Parse(String value) {
			switch(value) {
				case "ALLOWED" :
					return ALLOWED;
				case "DENIED" :
					return DENIED;
				case "WEIGHT_ONLY" :
					return WEIGHT_ONLY;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static FractionalProductAmountMode[] VALUES {
			get { return new[] {ALLOWED, DENIED, WEIGHT_ONLY}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}

	[DataClass("FrontSessionsProperties")]
	[RootEntity]
	public class FrontSessionsProperties : PersistedEntity {
		/// <summary>
		///     Максимальная средняя длительность сессии для роли
		/// </summary>
		[HasDefaultValue] [NotNullField] private readonly Dictionary<Role, long> maximumSessionDurationForRole = new Dictionary<Role, long>();

		/// <summary>
		///     Максимальная длительность любой сессии фронта
		/// </summary>
		[HasDefaultValue] private long maximumSessionDuration = 86400;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public FrontSessionsProperties() {}

		public FrontSessionsProperties(Guid id) : base(id) {}

		/// <summary>
		///     Максимальная средняя длительность сессии для роли
		///     <para>The property never returns null </para>
		/// </summary>
		public Dictionary<Role, long> MaximumSessionDurationForRole {
			// Callers receive the live dictionary, so any change they make alters this object
			// directly.
			get { return maximumSessionDurationForRole; }
		}

		/// <summary>
		///     Максимальная длительность любой сессии фронта
		/// </summary>
		public long MaximumSessionDuration {
			get { return maximumSessionDuration; }
			set { maximumSessionDuration = value; }
		}
	}


	/// <summary>
	///     <para>Класс, перечисляющий возможные типы полов. </para>
	/// </summary>
	[DataClass("Gender")]
	[EnumClass]
	public class Gender : LocalizableName<Gender> {
		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		///     Пол не указан
		/// </summary>
		public static readonly Gender NOT_SPECIFIED = new Gender("NOT_SPECIFIED");

		/// <summary>
		///     Мужской пол
		/// </summary>
		public static readonly Gender MALE = new Gender("MALE");

		/// <summary>
		///     Женский пол
		/// </summary>
		public static readonly Gender FEMALE = new Gender("FEMALE");

		private Gender(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "GENDER_NAME_NOT_SPECIFIED".
			this.__nameResId = "GENDER_NAME_" + __value;
		}

		public static Gender Parse(String value) {
			switch(value) {
				case "NOT_SPECIFIED" :
					return NOT_SPECIFIED;
				case "MALE" :
					return MALE;
				case "FEMALE" :
					return FEMALE;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static Gender[] VALUES {
			get { return new[] {NOT_SPECIFIED, MALE, FEMALE}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}

	[DataClassAttribute("InputRequisitesType")]
	[EnumClass]
	public class InputRequisitesType : LocalizableName<InputRequisitesType> {
		private readonly string __value;
		private readonly string __nameResId;

		public static readonly InputRequisitesType NOT_REQUIRED = new InputRequisitesType("NOT_REQUIRED");

		public static readonly InputRequisitesType FILL_ON_ORGANIZATION_DETAILS = new InputRequisitesType("FILL_ON_ORGANIZATION_DETAILS");

		public static readonly InputRequisitesType FILL_ON_ORGANIZATION_AND_GUEST_DETAILS = new InputRequisitesType("FILL_ON_ORGANIZATION_AND_GUEST_DETAILS");

		private InputRequisitesType(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "INPUTREQUISITESTYPE_NAME_NOT_REQUIRED".
			this.__nameResId = "INPUTREQUISITESTYPE_NAME_" + __value;
		}

		public static InputRequisitesType Parse(String value) {
			switch(value) {
				case "NOT_REQUIRED" :
					return NOT_REQUIRED;
				case "FILL_ON_ORGANIZATION_DETAILS" :
					return FILL_ON_ORGANIZATION_DETAILS;
				case "FILL_ON_ORGANIZATION_AND_GUEST_DETAILS" :
					return FILL_ON_ORGANIZATION_AND_GUEST_DETAILS;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static InputRequisitesType[] VALUES {
			get { return new[] {NOT_REQUIRED, FILL_ON_ORGANIZATION_DETAILS, FILL_ON_ORGANIZATION_AND_GUEST_DETAILS}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}

	[DataClassAttribute("OrderTypeFillRequirements")]
	[EnumClass]
	public class OrderTypeFillRequirements : LocalizableName<OrderTypeFillRequirements> {
		private readonly string __value;
		private readonly string __nameResId;

		public static readonly OrderTypeFillRequirements NOT_REQUIRED = new OrderTypeFillRequirements("NOT_REQUIRED");

		public static readonly OrderTypeFillRequirements FILL_ON_ORDER_CREATE = new OrderTypeFillRequirements("FILL_ON_ORDER_CREATE");

		public static readonly OrderTypeFillRequirements FILL_ON_SERVICE_PRINT = new OrderTypeFillRequirements("FILL_ON_SERVICE_PRINT");

		public static readonly OrderTypeFillRequirements FILL_ON_PRECHEQUE = new OrderTypeFillRequirements("FILL_ON_PRECHEQUE");

		private OrderTypeFillRequirements(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "ORDERTYPEFILLREQUIREMENTS_NAME_FILL_ON_PRECHEQUE". NOT_REQUIRED here and in
			// InputRequisitesType are separate instances with different keys.
			this.__nameResId = "ORDERTYPEFILLREQUIREMENTS_NAME_" + __value;
		}

		public static OrderTypeFillRequirements Parse(String value) {
			switch(value) {
				// "NOT_REQUIRED" yields this class's own constant. Passing it to
				// InputRequisitesType.Parse yields a different object.
				case "NOT_REQUIRED" :
					return NOT_REQUIRED;
				case "FILL_ON_ORDER_CREATE" :
					return FILL_ON_ORDER_CREATE;
				case "FILL_ON_SERVICE_PRINT" :
					return FILL_ON_SERVICE_PRINT;
				case "FILL_ON_PRECHEQUE" :
					return FILL_ON_PRECHEQUE;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static OrderTypeFillRequirements[] VALUES {
			get { return new[] {NOT_REQUIRED, FILL_ON_ORDER_CREATE, FILL_ON_SERVICE_PRINT, FILL_ON_PRECHEQUE}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}

	[DataClass("PassportInfo")]
	public class PassportInfo {
		private String series;
		private String number;
		private String issuer;
		/// <summary>
		/// The issue date is taken in the constructor, while the valid-till date is set only
		/// through its property and starts as null.
		/// </summary>
		private DateInfo issueDate;
		private DateInfo validTillDate;

		protected PassportInfo() {}

		/// <summary>
		/// The four values are stored unchecked, and any of them may be null.
		/// </summary>
		public PassportInfo(String series, String number, String issuer, DateInfo issueDate) {
			this.series = series;
			this.number = number;
			this.issuer = issuer;
			this.issueDate = issueDate;
		}

		public String Series {
			get { return series; }
			set { series = value; }
		}

		public String Number {
			get { return number; }
			set { number = value; }
		}

		public String Issuer {
			get { return issuer; }
			set { issuer = value; }
		}

		public DateInfo IssueDate {
			get { return issueDate; }
			set { issueDate = value; }
		}

		public DateInfo ValidTillDate {
			get { return validTillDate; }
			set { validTillDate = value; }
		}
	}

	[DataClass("PreferencesStorage")]
	public class PreferencesStorage {
		private string jsVarName;

		/// <summary>
		///     <para>Настройки внешнего вида кассового приложения, должны быть в формате Json </para>
		///     <para>The property never returns null </para>
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly Dictionary<string, string> preferences = new Dictionary<string, string>();

		protected PreferencesStorage() {}

		/// <summary>
		/// Only the variable name is set, and the preferences start empty.
		/// </summary>
		public PreferencesStorage(String jsVarName) {
			this.jsVarName = jsVarName;
		}

		/// <summary>
		///     <para>Настройки внешнего вида кассового приложения, должны быть в формате Json </para>
		/// </summary>
		public Dictionary<String, String> Preferences {
			// Callers get the live dictionary and change it in place. The values are stored as
			// given, with no JSON check here.
			get { return preferences; }
		}

		public string JsVarName {
			get { return jsVarName; }
			set { jsVarName = value; }
		}
	}

	[DataClassAttribute("RecalculateInfo")]
	public class RecalculateInfo {
		private decimal? realCashRest;
		private decimal? priorCashRest;
		private decimal? finalCashRest;

		private DateTime? date;

		/// <summary>
		///     Пользователь, считавший выручку
		/// </summary>
		private User author;

		/// <summary>
		///     <para>Авторизационные данные пользователей, подтвержавших снятие выручки </para>
		///     <para>The property never returns null </para>
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly List<AuthData> auths = new List<AuthData>();

		/// <summary>
		/// The list is created with the object and has no setter, so the penalty users are appended
		/// in place.
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly List<User> penaltyUsers = new List<User>();

		protected RecalculateInfo() {}

		/// <summary>
		/// All three amounts and the date may be null, and none of them is checked against the
		/// others.
		/// </summary>
		public RecalculateInfo(decimal? realCashRest, decimal? priorCashRest, decimal? finalCashRest, DateTime? date, User author) {
			this.realCashRest = realCashRest;
			this.priorCashRest = priorCashRest;
			this.finalCashRest = finalCashRest;
			this.date = date;
			this.author = author;
		}

		/// <summary>
		///     Реальное значение выручки
		/// </summary>
		public decimal? RealCashRest {
			get { return realCashRest; }
			set { realCashRest = value; }
		}

		/// <summary>
		///     Расчетное значение выручки
		/// </summary>
		public decimal? PriorCashRest {
			get { return priorCashRest; }
			set { priorCashRest = value; }
		}

		/// <summary>
		///     Заключительное значение выручки
		/// </summary>
		public decimal? FinalCashRest {
			get { return finalCashRest; }
			set { finalCashRest = value; }
		}

		/// <summary>
		///     Дата и время выполнения операции
		/// </summary>
		public DateTime? Date {
			get { return date; }
			set { date = value; }
		}

		/// <summary>
		///     Пользователь, считавший выручку
		/// </summary>
		public User Author {
			get { return author; }
			set { author = value; }
		}

		/// <summary>
		///     <para>Авторизационные данные пользователей, подтвержавших снятие выручки </para>
		///     <para>The property never returns null </para>
		/// </summary>
		public List<AuthData> Auths {
			// Callers receive the live list, so they append confirmations directly.
			get { return auths; }
		}

		public List<User> PenaltyUsers {
			get { return penaltyUsers; }
		}
	}

	/// <summary>
	///     <para>Роль пользователя<para>Простейшая модель ролей, в которую включены "Фиксированная сумма" и "Оплата за час", при этом оплата за час
	///         может подсчитываться по графику или нет. Определяется, в том числе и по специальному правам доступа</para>
	///     </para>
	/// </summary>
	[DataClass("Role")]
	[RootEntity]
	public class Role : SimplePermissionOwner {
		/// <summary>
		///     Кодовое имя роли
		/// </summary>
		[NotNullField] [HasDefaultValue] private String code = "";

		/// <summary>
		///     Оплата за час
		///     <para>При скоростном режиме - предельный уровень зарплаты, до которого делается повременная оплата - делим зп за
		///         месяц на часы в месяце.
		///     </para>
		/// </summary>
		[HasDefaultValue] private decimal? paymentPerHour = 0;

		/// <summary>
		///     Фиксированная сумма
		/// </summary>
		[HasDefaultValue] private decimal? steadySalary = 0;

		/// <summary>
		///     Аванс
		/// </summary>
		[HasDefaultValue] private decimal? advance = 0;

		/// <summary>
		///     Комментарий
		/// </summary>
		[HasDefaultValue] private string comment = string.Empty;

		/// <summary>
		///     Определяет модель работы, по графику или нет
		/// </summary>
		private RoleScheduleType scheduleType;

		/// <summary>
		///     <para>Ответственные сотрудники для должности</para>
		///     <para>The property never returns null </para>
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly HashSet<User> responsibleUsers = new HashSet<User>();

		/// <summary>
		///     Сверхурочное время для учета перерыва (в рабочих часах, т.е. перерыв от 9 до 18 сверхурочного времени означает 9 часов,
		///     т.е. одну смену)
		/// </summary>
		private DayTime attendanceOvertime;

		/// <summary>
		/// Both flags start as true, so a new role allows substituted-card work and asks for
		/// confirmation outside the schedule until one of them is cleared.
		/// </summary>
		[HasDefaultValue] private bool canWorkBySubstitutedCard = true;

		[HasDefaultValue] private bool requiresConfirmationForWorkOutOfSchedule = true;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Role() {}

		/// <summary>
		/// The code argument is stored unchecked, and the empty-string default applies only when
		/// this constructor is not used.
		/// </summary>
		public Role(Guid id, LocalizableValue name, String code) : base(id, name) {
			this.code = code;
		}

		public String Code {
			get { return code; }
			set {
				// Only this setter rejects null. The constructor assigns code without a check, so
				// a null passed there is stored as it is.
				if(value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				code = value;
			}
		}

		/// <summary>
		///     <para>Оплата за час<para>При скоростном режиме - предельный уровень зарплаты, до которого делается повременная оплата -
		///         делим зп за месяц на часы в месяце.
		///     </para>
		///     </para>
		/// </summary>
		public decimal? PaymentPerHour {
			get { return paymentPerHour; }
			set { paymentPerHour = value; }
		}

		/// <summary>
		///     Фиксированная сумма
		/// </summary>
		public decimal? SteadySalary {
			get { return steadySalary; }
			set { steadySalary = value; }
		}

		/// <summary>
		///     Аванс
		/// </summary>
		public decimal? Advance {
			get { return advance; }
			set { advance = value; }
		}

		/// <summary>
		///     Комментарий
		/// </summary>
		public string Comment {
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		///     Определяет модель работы, по графику или нет
		/// </summary>
		public RoleScheduleType ScheduleType {
			// The schedule type is not set by the constructor, so it keeps the default for
			// RoleScheduleType until it is assigned.
			get { return scheduleType; }
			set { scheduleType = value; }
		}

		/// <summary>
		///     Ответственные сотрудники для должности<para>The property never returns null </para>
		/// </summary>
		public HashSet<User> ResponsibleUsers {
			// There is no setter, so the set is changed in place and its reference stays the same.
			// Adding the same user twice leaves a single entry, as equality for User defines.
			get { return responsibleUsers; }
		}

		/// <summary>
		///     Сверхурочное время для учета перерыва (в рабочих часах, т.е. перерыв от 9 до 18 сверхурочного времени означает 9 часов, т.е. одну смену)
		/// </summary>
		public DayTime AttendanceOvertime {
			get { return attendanceOvertime; }
			set { attendanceOvertime = value; }
		}

		public bool CanWorkBySubstitutedCard {
			get { return canWorkBySubstitutedCard; }
			set { canWorkBySubstitutedCard = value; }
		}

		public bool RequiresConfirmationForWorkOutOfSchedule {
			get { return requiresConfirmationForWorkOutOfSchedule; }
			set { requiresConfirmationForWorkOutOfSchedule = value; }
		}
	}

	[DataClass("ServiceFee")]
	[RootEntity]
	public class ServiceFee : LocalizableNamePersistedEntity {
		private Account account;
		private ServiceFeeStrategy strategy;

		/// <summary>
		/// This defaults to false, so a new fee is not a system fee until it is set.
		/// </summary>
		[HasDefaultValue] private bool system;

		/// <summary>
		///     <para>The property never returns null </para>
		/// </summary>
		[NotNullField][HasDefaultValue] private readonly Dictionary<DiscountType, Product> serviceByDiscountType = new Dictionary<DiscountType, Product>();

		protected ServiceFee() {}

		/// <summary>
		/// The account and strategy are stored as given. The shorter overload below leaves both
		/// null.
		/// </summary>
		public ServiceFee(Guid id, LocalizableValue name, Account account, ServiceFeeStrategy strategy) : base(id, name) {
			this.account = account;
			this.strategy = strategy;
		}

		public ServiceFee(Guid id, LocalizableValue name) : base(id, name) {}

		public Account Account {
			get { return account; }
			set { account = value; }
		}

		public ServiceFeeStrategy Strategy {
			get { return strategy; }
			set { strategy = value; }
		}

		/// <summary>
		/// There is no setter, so the mapping is changed in place and its reference stays the same.
		/// </summary>
		public Dictionary<DiscountType, Product> ServiceByDiscountType {
			get { return serviceByDiscountType; }
		}

		public bool System {
			get { return system; }
			set { system = value; }
		}
	}

	[DataClassAttribute("ServiceFeeDiscountType")]
	public class ServiceFeeDiscountType : DiscountType {
		/// <summary>
		/// This stays false for both the protected constructor and the short one. Only the full
		/// constructor sets it.
		/// </summary>
		private bool discount = false;

		protected ServiceFeeDiscountType() {}

		/// <summary>
		/// Every argument except discount goes to the base type, and this class stores only
		/// discount.
		/// </summary>
		public ServiceFeeDiscountType(Guid id, LocalizableValue name, LocalizableValue shortName, bool isConformationRequired,
									  DiscountRights rights, bool applyOnlyInPeriod,
									  DiscountPeriod discountPeriod, bool activated, bool discount) : base(id, name, shortName, isConformationRequired,
																										   rights, applyOnlyInPeriod, discountPeriod, activated) {
			this.discount = discount;
		}

		public ServiceFeeDiscountType(Guid id, LocalizableValue name, LocalizableValue shortName) : base(id, name, shortName) {}

		public bool Discount {
			get { return discount; }
			set { discount = value; }
		}
	}

	[DataClassAttribute("ServiceFeeStrategy")]
	[EnumClass]
	public class ServiceFeeStrategy : LocalizableName<ServiceFeeStrategy> {
		private readonly string __value;
		private readonly string __nameResId;

		public static readonly ServiceFeeStrategy ROUNDING_DOWN = new ServiceFeeStrategy("ROUNDING_DOWN");

		public static readonly ServiceFeeStrategy SERVICE_CHARGE = new ServiceFeeStrategy("SERVICE_CHARGE");

		public static readonly ServiceFeeStrategy ROUNDING_PRICE_PER_UNIT = new ServiceFeeStrategy("ROUNDING_PRICE_PER_UNIT");

		private ServiceFeeStrategy(string __value) : base() {
			this.__value = __value;
			// The resource key is built from the prefix and the value, for example
			// "SERVICEFEESTRATEGY_NAME_ROUNDING_DOWN".
			this.__nameResId = "SERVICEFEESTRATEGY_NAME_" + __value;
		}

		/// <summary>
		/// Only the three constant names are accepted, and any other string throws
		/// ArgumentException.
		/// </summary>
		public static ServiceFeeStrategy Parse(String value) {
			switch(value) {
				case "ROUNDING_DOWN" :
					return ROUNDING_DOWN;
				case "SERVICE_CHARGE" :
					return SERVICE_CHARGE;
				case "ROUNDING_PRICE_PER_UNIT" :
					return ROUNDING_PRICE_PER_UNIT;
				default :
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static ServiceFeeStrategy[] VALUES {
			get { return new[] {ROUNDING_DOWN, SERVICE_CHARGE, ROUNDING_PRICE_PER_UNIT}; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}
	}
}
