namespace Brarovo.Data {
	using System.Collections.Generic;

	/// <summary>
	/// Данные заказа.
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("PastOrder")]
	public class PastOrder {
		
		/// <summary>
		/// Скидка на весь заказ (на все блюда заказа)
		/// </summary>
		private Brarovo.Data.OrderSumCorrection discount;
		
		/// <summary>
		/// Уникальный идентификатор заказа. Глобально уникальный.
		/// </summary>
		private System.Guid orderId;
		
		/// <summary>
		/// Групповой заказ
		/// </summary>
		private Brarovo.Data.PastOrderGroupInfo groupOrder;
		
		/// <summary>
		/// Исходный заказ
		/// </summary>
		private Brarovo.Data.PastOrderSourceInfo sourceOrder;
		
		/// <summary>
		/// Обычный, человекочитаемый номер заказа.
		/// </summary>
		private int number;
		
		/// <summary>
		/// Внешний номер исходного документа. Может отсутствовать.
		/// </summary>
		private string externalNumber;
		
		/// <summary>
		/// Дата открытия заказа.
		/// </summary>
		private System.DateTime openTime;
		
		/// <summary>
		/// Дата закрытия заказа.
		/// </summary>
		private System.DateTime closeTime;
		
		/// <summary>
		/// Дата печати предчека.
		/// </summary>
		private System.DateTime prechequeTime;
		
		/// <summary>
		/// Кассир, оформивший заказ
		/// </summary>
		private Brarovo.Data.User cashier;
		
		/// <summary>
		/// Информация об официанте, заказавшем блюда
		/// </summary>
		private Brarovo.Data.User waiter;
		
		/// <summary>
		/// Кассовый аппарат, на котором был оформлен заказ
		/// </summary>
		private Brarovo.Data.CashRegister cashRegister;
		
		/// <summary>
		/// Номер кассовой смены
		/// </summary>
		private int cafeSessionNumber;
		
		/// <summary>
		/// Идентификатор кассовой смены
		/// </summary>
		private System.Guid cafeSessionId;
		
		/// <summary>
		/// Идентификатор события оплаты
		/// </summary>
		private System.Guid paymentEventId;
		
		/// <summary>
		/// Тип списания
		/// </summary>
		private Brarovo.Data.PaymentType writeoffPaymentType;
		
		/// <summary>
		/// Если null, то заказ был с обычными ценами, иначе нужно учитывать категорию цен
		/// </summary>
		private System.Nullable<System.Guid> priceCategoryId;
		
		/// <summary>
		/// Идентификатор счёта-фактуры. Может отсутствовать.
		/// </summary>
		private System.Nullable<System.Guid> vatInvoiceId;
		
		/// <summary>
		/// Список постоянных клиентов, закрепленных за данным заказом.
		/// Если список пустой, значит за данным заказом не закреплено ни одного постоянного клиента.
		/// </summary>
		private System.Collections.Generic.HashSet<System.Guid> customerIds;
		
		/// <summary>
		/// Время открытия кассовой смены
		/// </summary>
		private System.DateTime cafeSessionOpenTime;
		
		/// <summary>
		/// Фискальные номера чеков. Каждый чек, относящийся к оплатам данного заказа (одному или нескольким), должен содержать соответствующий ему фискальный номер.
		/// </summary>
		private System.Collections.Generic.List<string> fiscalChequeNumbers;
		
		/// <summary>
		/// Номер стола, с которого был сделан заказ
		/// </summary>
		private int tableNumber;
		
		/// <summary>
		/// Количество гостей, для которых был сделан заказ
		/// </summary>
		private int numGuests;
		
		/// <summary>
		/// Раздел зала, в котором расположен стол, с которого был сделан заказ
		/// </summary>
		private Brarovo.Data.RestaurantSection restaurantSection;
		
		/// <summary>
		/// Тип заказа
		/// </summary>
		private Brarovo.Data.OrderType orderType;
		
		/// <summary>
		/// True, если у заказа есть счёт-фактура
		/// </summary>
		private bool hasVatInvoice;
		
		/// <summary>
		/// Был ли заказ сторнирован.
		/// </summary>
		private System.Nullable<bool> storned;
		
		/// <summary>
		/// Был ли заказ удалён. true, если заказ был удален
		/// </summary>
		private bool deleted;
		
		/// <summary>
		/// The banquet flag. It has no comment of its own, so it is stored only as passed to the
		/// long constructor or setter.
		/// </summary>
		private bool banquet;
		
		/// <summary>
		/// Признак "Доставка"
		/// </summary>
		private bool delivery;
		
		/// <summary>
		/// Блюда заказа
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> items = new System.Collections.Generic.List<Brarovo.Data.PastOrderItem>();
		
		/// <summary>
		/// Оплаты, которыми был оплачен заказ
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrderPayment> payments = new System.Collections.Generic.List<Brarovo.Data.PastOrderPayment>();
		
		/// <summary>
		/// Удалённые блюда, которые были удалены без списания
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> itemsDeletedWithoutWriteoff = new System.Collections.Generic.List<Brarovo.Data.PastOrderItem>();
		
		/// <summary>
		/// Удалённые блюда, которые были удалены со списанием
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> itemsDeletedWithWriteoff = new System.Collections.Generic.List<Brarovo.Data.PastOrderItem>();
		
		/// <summary>
		/// Список транзакций по карте гостя
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrderHrsTransaction> cardTransactions = new System.Collections.Generic.List<Brarovo.Data.PastOrderHrsTransaction>();
		
		/// <summary>
		/// Связь с заказами, для которых данный заказ являлся групповым
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.ICollection<Brarovo.Data.PastOrder> groupPastOrders = new System.Collections.Generic.List<Brarovo.Data.PastOrder>();
		
		/// <summary>
		/// Причина списания. Может отсутствовать.
		/// </summary>
		private string writeoffReason;
		
		/// <summary>
		/// Данные, предоставленные плагином клиента. Ключи и значения определяются плагином клиента, не должны быть null.
		/// Данные сериализованы в текстовом формате, поэтому бинарные данные сохранять не следует. Кроме того, объем передаваемой в этом поле информации не должен быть слишком велик.
		/// </summary>
		[Brarovo.Framework.Data.NotNullFieldAttribute()]
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private readonly System.Collections.Generic.Dictionary<string, string> publicExternalData = new System.Collections.Generic.Dictionary<string, string>();
		
		/// <summary>
		/// Название собственного источника исходного заказа. Может отсутствовать.
		/// </summary>
		private string originName;
		
		/// <summary>
		/// Комментарий к заказу: строка, заполняемая, как правило, официантом и предназначенная для передачи какой-либо дополнительной информации о заказе для отображения в заказе на листах печати и в чеках. Может отсутствовать.
		/// </summary>
		private string comment;
		
		/// <summary>
		/// Общая сумма наличных по заказу
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumCash;
		
		/// <summary>
		/// Общая сумма карточек по заказу
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumCard;
		
		/// <summary>
		/// Общая сумма кредитов по заказу
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumCredit;
		
		/// <summary>
		/// Общая сумма предоплат по заказу
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private decimal sumPrepay;
		
		/// <summary>
		/// Protected, so code outside subclasses must use a constructor with arguments. The
		/// collections still start as empty lists through their initializers.
		/// </summary>
		protected PastOrder() {
		}
		
		/// <summary>
		/// Sets every scalar field from its arguments. The collections keep their empty initial
		/// lists. CustomerIds and FiscalChequeNumbers are not among the arguments, so they stay
		/// null.
		/// </summary>
		public PastOrder(Brarovo.Data.OrderSumCorrection discount, System.Guid orderId, Brarovo.Data.PastOrderGroupInfo groupOrder, Brarovo.Data.PastOrderSourceInfo sourceOrder, int number, string externalNumber, System.DateTime openTime, System.DateTime closeTime, System.DateTime prechequeTime, Brarovo.Data.User cashier, Brarovo.Data.User waiter, Brarovo.Data.CashRegister cashRegister, int cafeSessionNumber, System.Guid cafeSessionId, System.Guid paymentEventId, Brarovo.Data.PaymentType writeoffPaymentType, System.Nullable<System.Guid> priceCategoryId, System.Nullable<System.Guid> vatInvoiceId, System.DateTime cafeSessionOpenTime, int tableNumber, int numGuests, Brarovo.Data.RestaurantSection restaurantSection, Brarovo.Data.OrderType orderType, bool hasVatInvoice, System.Nullable<bool> storned, bool deleted, bool banquet, bool delivery, string writeoffReason, string originName, string comment, decimal sumCash, decimal sumCard, decimal sumCredit, decimal sumPrepay) {
			this.discount = discount;
			this.orderId = orderId;
			this.groupOrder = groupOrder;
			this.sourceOrder = sourceOrder;
			this.number = number;
			this.externalNumber = externalNumber;
			this.openTime = openTime;
			this.closeTime = closeTime;
			this.prechequeTime = prechequeTime;
			this.cashier = cashier;
			this.waiter = waiter;
			this.cashRegister = cashRegister;
			this.cafeSessionNumber = cafeSessionNumber;
			this.cafeSessionId = cafeSessionId;
			this.paymentEventId = paymentEventId;
			this.writeoffPaymentType = writeoffPaymentType;
			this.priceCategoryId = priceCategoryId;
			this.vatInvoiceId = vatInvoiceId;
			this.cafeSessionOpenTime = cafeSessionOpenTime;
			this.tableNumber = tableNumber;
			this.numGuests = numGuests;
			this.restaurantSection = restaurantSection;
			this.orderType = orderType;
			this.hasVatInvoice = hasVatInvoice;
			this.storned = storned;
			this.deleted = deleted;
			this.banquet = banquet;
			this.delivery = delivery;
			this.writeoffReason = writeoffReason;
			this.originName = originName;
			this.comment = comment;
			this.sumCash = sumCash;
			this.sumCard = sumCard;
			this.sumCredit = sumCredit;
			this.sumPrepay = sumPrepay;
		}
		
		/// <summary>
		/// The short form. Reference fields such as cashier, waiter, discount and register stay
		/// null. Storned stays null, the flags stay false, and the integers stay zero.
		/// </summary>
		public PastOrder(System.Guid orderId, int number, System.DateTime openTime, System.DateTime closeTime, System.DateTime prechequeTime, int cafeSessionNumber, System.Guid cafeSessionId, System.Guid paymentEventId, System.DateTime cafeSessionOpenTime, decimal sumCash, decimal sumCard, decimal sumCredit, decimal sumPrepay) {
			this.orderId = orderId;
			this.number = number;
			this.openTime = openTime;
			this.closeTime = closeTime;
			this.prechequeTime = prechequeTime;
			this.cafeSessionNumber = cafeSessionNumber;
			this.cafeSessionId = cafeSessionId;
			this.paymentEventId = paymentEventId;
			this.cafeSessionOpenTime = cafeSessionOpenTime;
			this.sumCash = sumCash;
			this.sumCard = sumCard;
			this.sumCredit = sumCredit;
			this.sumPrepay = sumPrepay;
		}

		/// <summary>
		/// Блюда заказа
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> Items {
			// Read-only. The list is created once in the field initializer and is filled in place.
			get {
				return this.items;
			}
		}

		/// <summary>
		/// Оплаты, которыми был оплачен заказ
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrderPayment> Payments {
			// The same list instance for the whole life of the object, never null.
			get {
				return this.payments;
			}
		}
		
		/// <summary>
		/// Скидка на весь заказ (на все блюда заказа)
		/// </summary>
		public Brarovo.Data.OrderSumCorrection Discount {
			// Can be null. The short constructor never sets it.
			get {
				return this.discount;
			}
			set {
				this.discount = value;
			}
		}
		
		/// <summary>
		/// Уникальный идентификатор заказа. Глобально уникальный.
		/// </summary>
		public System.Guid OrderId {
			get {
				return this.orderId;
			}
			set {
				this.orderId = value;
			}
		}
		
		/// <summary>
		/// Групповой заказ
		/// </summary>
		public Brarovo.Data.PastOrderGroupInfo GroupOrder {
			get {
				return this.groupOrder;
			}
			set {
				this.groupOrder = value;
			}
		}
		
		/// <summary>
		/// Исходный заказ
		/// </summary>
		public Brarovo.Data.PastOrderSourceInfo SourceOrder {
			get {
				return this.sourceOrder;
			}
			set {
				this.sourceOrder = value;
			}
		}
		
		/// <summary>
		/// Обычный, человекочитаемый номер заказа.
		/// </summary>
		public int Number {
			// The human-readable number can repeat, so identity is held by OrderId.
			get {
				return this.number;
			}
			set {
				this.number = value;
			}
		}
		
		/// <summary>
		/// Внешний номер исходного документа. Может отсутствовать.
		/// </summary>
		public string ExternalNumber {
			get {
				return this.externalNumber;
			}
			set {
				this.externalNumber = value;
			}
		}
		
		/// <summary>
		/// Дата открытия заказа.
		/// </summary>
		public System.DateTime OpenTime {
			get {
				return this.openTime;
			}
			set {
				this.openTime = value;
			}
		}
		
		/// <summary>
		/// Дата закрытия заказа.
		/// </summary>
		public System.DateTime CloseTime {
			// The constructors do not compare CloseTime with OpenTime, so their order depends only
			// on the caller.
			get {
				return this.closeTime;
			}
			set {
				this.closeTime = value;
			}
		}
		
		/// <summary>
		/// Дата печати предчека.
		/// </summary>
		public System.DateTime PrechequeTime {
			get {
				return this.prechequeTime;
			}
			set {
				this.prechequeTime = value;
			}
		}
		
		/// <summary>
		/// Кассир, оформивший заказ
		/// </summary>
		public Brarovo.Data.User Cashier {
			get {
				return this.cashier;
			}
			set {
				this.cashier = value;
			}
		}
		
		/// <summary>
		/// Информация об официанте, заказавшем блюда
		/// </summary>
		public Brarovo.Data.User Waiter {
			get {
				return this.waiter;
			}
			set {
				this.waiter = value;
			}
		}
		
		/// <summary>
		/// Кассовый аппарат, на котором был оформлен заказ
		/// </summary>
		public Brarovo.Data.CashRegister CashRegister {
			get {
				return this.cashRegister;
			}
			set {
				this.cashRegister = value;
			}
		}
		
		/// <summary>
		/// Номер кассовой смены
		/// </summary>
		public int CafeSessionNumber {
			get {
				return this.cafeSessionNumber;
			}
			set {
				this.cafeSessionNumber = value;
			}
		}
		
		/// <summary>
		/// Идентификатор кассовой смены
		/// </summary>
		public System.Guid CafeSessionId {
			get {
				return this.cafeSessionId;
			}
			set {
				this.cafeSessionId = value;
			}
		}
		
		/// <summary>
		/// Идентификатор события оплаты
		/// </summary>
		public System.Guid PaymentEventId {
			get {
				return this.paymentEventId;
			}
			set {
				this.paymentEventId = value;
			}
		}
		
		/// <summary>
		/// Тип списания
		/// </summary>
		public Brarovo.Data.PaymentType WriteoffPaymentType {
			get {
				return this.writeoffPaymentType;
			}
			set {
				this.writeoffPaymentType = value;
			}
		}
		
		/// <summary>
		/// Если null, то заказ был с обычными ценами, иначе нужно учитывать категорию цен
		/// </summary>
		public System.Nullable<System.Guid> PriceCategoryId {
			// Null and a value lead to different pricing, as the summary above states. A
			// Guid.Empty value still counts as a value.
			get {
				return this.priceCategoryId;
			}
			set {
				this.priceCategoryId = value;
			}
		}
		
		/// <summary>
		/// Идентификатор счёта-фактуры. Может отсутствовать.
		/// </summary>
		public System.Nullable<System.Guid> VatInvoiceId {
			get {
				return this.vatInvoiceId;
			}
			set {
				this.vatInvoiceId = value;
			}
		}
		
		/// <summary>
		/// Список постоянных клиентов, закрепленных за данным заказом.
		/// Если список пустой, значит за данным заказом не закреплено ни одного постоянного клиента.
		/// </summary>
		public System.Collections.Generic.HashSet<System.Guid> CustomerIds {
			// Null until assigned. Neither constructor creates this set, so callers check for null
			// before they check for an empty set.
			get {
				return this.customerIds;
			}
			// The setter keeps the caller's set instance, so later changes to that set show up
			// here.
			set {
				this.customerIds = value;
			}
		}
		
		/// <summary>
		/// Время открытия кассовой смены
		/// </summary>
		public System.DateTime CafeSessionOpenTime {
			get {
				return this.cafeSessionOpenTime;
			}
			set {
				this.cafeSessionOpenTime = value;
			}
		}
		
		/// <summary>
		/// Фискальные номера чеков. Каждый чек, относящийся к оплатам данного заказа (одному или нескольким), должен содержать соответствующий ему фискальный номер.
		/// </summary>
		public System.Collections.Generic.List<string> FiscalChequeNumbers {
			// Also null until assigned. No constructor creates this list.
			get {
				return this.fiscalChequeNumbers;
			}
			set {
				this.fiscalChequeNumbers = value;
			}
		}
		
		/// <summary>
		/// Номер стола, с которого был сделан заказ
		/// </summary>
		public int TableNumber {
			get {
				return this.tableNumber;
			}
			set {
				this.tableNumber = value;
			}
		}
		
		/// <summary>
		/// Количество гостей, для которых был сделан заказ
		/// </summary>
		public int NumGuests {
			get {
				return this.numGuests;
			}
			set {
				this.numGuests = value;
			}
		}
		
		/// <summary>
		/// Раздел зала, в котором расположен стол, с которого был сделан заказ
		/// </summary>
		public Brarovo.Data.RestaurantSection RestaurantSection {
			get {
				return this.restaurantSection;
			}
			set {
				this.restaurantSection = value;
			}
		}
		
		/// <summary>
		/// Тип заказа
		/// </summary>
		public Brarovo.Data.OrderType OrderType {
			get {
				return this.orderType;
			}
			set {
				this.orderType = value;
			}
		}
		
		/// <summary>
		/// True, если у заказа есть счёт-фактура
		/// </summary>
		public bool HasVatInvoice {
			// Kept apart from VatInvoiceId. Nothing here keeps the two consistent with each other.
			get {
				return this.hasVatInvoice;
			}
			set {
				this.hasVatInvoice = value;
			}
		}
		
		/// <summary>
		/// Был ли заказ сторнирован.
		/// </summary>
		public System.Nullable<bool> Storned {
			// Nullable, so "not known" stays apart from "not storned". The short constructor
			// leaves it null.
			get {
				return this.storned;
			}
			set {
				this.storned = value;
			}
		}
		
		/// <summary>
		/// Был ли заказ удалён. true, если заказ был удален
		/// </summary>
		public bool Deleted {
			get {
				return this.deleted;
			}
			set {
				this.deleted = value;
			}
		}
		
		public bool Banquet {
			get {
				return this.banquet;
			}
			set {
				this.banquet = value;
			}
		}
		
		/// <summary>
		/// Признак "Доставка"
		/// </summary>
		public bool Delivery {
			get {
				return this.delivery;
			}
			set {
				this.delivery = value;
			}
		}

		/// <summary>
		/// Удалённые блюда, которые были удалены без списания
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> ItemsDeletedWithoutWriteoff {
			// These deleted items are kept apart from Items and from items deleted with write-off.
			// The same item instance can sit in more than one list, because nothing here prevents
			// it.
			get {
				return this.itemsDeletedWithoutWriteoff;
			}
		}

		/// <summary>
		/// Удалённые блюда, которые были удалены со списанием
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrderItem> ItemsDeletedWithWriteoff {
			get {
				return this.itemsDeletedWithWriteoff;
			}
		}

		/// <summary>
		/// Список транзакций по карте гостя
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrderHrsTransaction> CardTransactions {
			get {
				return this.cardTransactions;
			}
		}

		/// <summary>
		/// Связь с заказами, для которых данный заказ являлся групповым
		/// </summary>
		public System.Collections.Generic.ICollection<Brarovo.Data.PastOrder> GroupPastOrders {
			// Holds other PastOrder objects, so the graph can nest. Code that walks it should
			// expect depth.
			get {
				return this.groupPastOrders;
			}
		}
		
		/// <summary>
		/// Причина списания. Может отсутствовать.
		/// </summary>
		public string WriteoffReason {
			get {
				return this.writeoffReason;
			}
			set {
				this.writeoffReason = value;
			}
		}

		/// <summary>
		/// Данные, предоставленные плагином клиента. Ключи и значения определяются плагином клиента, не должны быть null.
		/// Данные сериализованы в текстовом формате, поэтому бинарные данные сохранять не следует. Кроме того, объем передаваемой в этом поле информации не должен быть слишком велик.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> PublicExternalData {
			// There is no setter. Callers add entries to this dictionary, whose keys and values
			// should not be null, as the summary says.
			get {
				return this.publicExternalData;
			}
		}
		
		/// <summary>
		/// Название собственного источника исходного заказа. Может отсутствовать.
		/// </summary>
		public string OriginName {
			get {
				return this.originName;
			}
			set {
				this.originName = value;
			}
		}
		
		/// <summary>
		/// Комментарий к заказу: строка, заполняемая, как правило, официантом и предназначенная для передачи какой-либо дополнительной информации о заказе для отображения в заказе на листах печати и в чеках. Может отсутствовать.
		/// </summary>
		public string Comment {
			get {
				return this.comment;
			}
			set {
				this.comment = value;
			}
		}
		
		/// <summary>
		/// Общая сумма наличных по заказу
		/// </summary>
		public decimal SumCash {
			// The four payment sums are stored on their own. Nothing here checks them against the
			// Payments collection.
			get {
				return this.sumCash;
			}
			set {
				this.sumCash = value;
			}
		}
		
		/// <summary>
		/// Общая сумма карточек по заказу
		/// </summary>
		public decimal SumCard {
			get {
				return this.sumCard;
			}
			set {
				this.sumCard = value;
			}
		}
		
		/// <summary>
		/// Общая сумма кредитов по заказу
		/// </summary>
		public decimal SumCredit {
			get {
				return this.sumCredit;
			}
			set {
				this.sumCredit = value;
			}
		}
		
		/// <summary>
		/// Общая сумма предоплат по заказу
		/// </summary>
		public decimal SumPrepay {
			get {
				return this.sumPrepay;
			}
			set {
				this.sumPrepay = value;
			}
		}
	}
}
