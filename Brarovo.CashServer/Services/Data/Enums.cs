using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using Brarovo.Data.Deliveries;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
	#region IncomingCallState

	/// <summary>
	/// Состояние входящего звонка
	/// </summary>
	[DataContract]
	public enum IncomingCallState
	{
		/// <summary>
		/// Входящий вызов находится в ожидании, то есть еще не был принят оператором. В этот период администратор может пометить
		/// клиента как VIP, если он распознается, или тем или иным способом начать отработку клиента перед тем, как оператор примет вызов.
		/// </summary>
		[EnumMember]
		Offering,
		/// <summary>
		/// Входящий вызов уже принят, однако, оператор еще не завершил вызов.
		/// </summary>
		[EnumMember]
		Connected,
		/// <summary>
		/// Входящий вызов был принят оператором и завершен. В этом случае administrator уже не может обработать звонок.
		/// </summary>
		[EnumMember]
		Idle
	}

	#endregion

	#region PaymentSplitMode

	/// <summary>
	/// How an order payment is split.
	/// </summary>
	public enum PaymentSplitMode
	{
		WholeOrder,
		SplitByPrice,
		SplitByDish,
		ByGuests,
		Invoice,
		Voucher,
		// The combo split that the order service's order split checks; appended, its number after
		// the existing ones.
		Combo,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		CuisineType,
		// The mode that API V8's split mode converter names and no member above stands for.
		PositionCountBased,
		// The modes that API V9's split mode converter names and no member above stands for.
		AllInOne,
		HalvesSplit,
		ItemByItem
	}

	#endregion

	#region MeasuringUnitKind

	/// <summary>
	/// Единицы измерения для продуктов с весовым учетом
	/// </summary>
	public enum MeasuringUnitKind
	{
		/// <summary>
		/// Килограммы
		/// </summary>
		Kilogram,

		/// <summary>
		/// Литры
		/// </summary>
		Litre,

		/// <summary>
		/// Порция
		/// </summary>
		Portion,

		/// <summary>
		/// Штука
		/// </summary>
		Piece,

		/// <summary>
		/// Пользовательские единицы измерения
		/// </summary>
		Custom,

		/// <summary>
		/// Метры
		/// </summary>
		Meter
	}

	#endregion

	#region MessageType

	/// <summary>
	/// Severity of a message shown to the user.
	/// </summary>
	public enum MessageType
	{
		Notification,
		Warning,
		Error
	}

	#endregion

	#region DeliveryOrderType

	/// <summary>
	/// Тип сервиса доставки заказа
	/// </summary>
	[Flags]
	public enum OrderServiceTypes
	{
		/// <summary>Общий заказ.</summary>
		Common = 1,

		/// <summary>Доставка курьером.</summary>
		DeliveryByCourier = 2,

		/// <summary>Доставка самовывоз.</summary>
		DeliveryPickup = 4,

		/// <summary>No type: as a filter, every order passes.</summary>
		Undefined = 0,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		DeliveryOrder = 32,
		PreOrder = 64,

		// The services that API V8's order type converter names; bits a choice.
		DistributedService = 8,
		ShowInTables = 16,
		// The service that API V10Preview1's order type converter names; bit a choice.
		RoomService = 128,
		// The services that API V10Preview2's order type converter names; bits a choice.
		ForHere = 256,
		Takeout = 512,
		WithCar = 1024,
		// The services that API V6's order type converter names; bits a choice.
		TableOrder = 2048,
		BarOrder = 4096
	}

	#endregion

	#region OrderStatus

	/// <summary>
	/// Состояние заказа
	/// </summary>
	public enum OrderStatus
	{
		/// <summary>
		/// Создан новый заказ. Он еще не был сохранен или не было сохранение после его создания
		/// </summary>
		NEW,
		/// <summary>
		/// К заказу была распечатана предварительный чек
		/// </summary>
		BILL,
		/// <summary>
		/// Заказ был открыт для закрытия. В этот момент заказ еще может быть вернут в состояние BILL, однако даже при этом никакие блюда не будут досылаться заказу, в том числе и в кухню.
		/// </summary>
		CLOSING,
		/// <summary>
		/// Заказ был оплачен и закрыт.
		/// </summary>
		CLOSED,
		/// <summary>
		/// Заказ был оплачен и только после закрытия сторнируется. В этом же состоянии даже при неполном закрытии заказа он на все время сторнирования останется в статусе Storning(чтобы исключить его закрытие после добавления блюда). После успешного сторнирования статус заказа станет Deleted. В случае проблем со сторнированием, статус может быть выставлен в BILL является недостоверным.
		/// </summary>
		STORNING,
		/// <summary>
		/// Заказ был стерн и его состояние закрепилось. Выставляется тольо после успешного окончания сторнирования
		/// </summary>
		DELETED,
		/// <summary>
		/// Новый заказ, созданный гостем
		/// </summary>
		NewByGuest,
		/// <summary>
		/// A payment of the order failed in a state that needs a person to resolve it.
		/// </summary>
		Problem,
		// An order waiting for the cash register's authorization response, as the order service's
		// close checks it; appended, its number after the existing ones.
		WaitForCashRegisterAuthResponse,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		None,
		Processed,
		Prebill,
		// The state that API V7's order status converter names and no member above stands for.
		Cancelled,
		// Named by the report templates' converter (005 Reports EnumConverters).
		Temporary,
		Deferred,
		// The state that API V10Preview1's donation check names and no member above stands for.
		NeedsProcessing,
		// The states that API V5's order status converter names and no member above stands for.
		ORDINARY,
		WRITTENOFF,
		PROCESSING,
		DESELECTED,
		CLOSED_NO_ITEMS,
		// The state that API V6's donation deletion names and no member above stands for.
		UNPAID_CLOSED
	}

	#endregion

	#region OrderProductState

	/// <summary>
	/// Состояния заказанного блюда или напитка
	/// </summary>
	public enum OrderProductState
	{
		/// <summary>
		/// Сразу после добавления, блюдо еще не было распечатано в Not cooking печати
		/// </summary>
		Added = 0,
		/// <summary>
		/// Заказ был отправлен на кухню. Это состояние будет по умолчанию для всех блюд заказа после печати в Not cooking печать 
		/// </summary>
		PrintedNotCooking = 1,
		/// <summary>
		/// Приготовление блюда было начато.
		/// </summary>
		CookingStarted = 2,
		/// <summary>
		/// Блюдо приготовлено.
		/// </summary>
		CookingCompleted = 3,
		/// <summary>
		/// Блюдо упаковано (для заказов с доставкой)
		/// </summary>
		Packed = 4,
		/// <summary>
		/// Блюдо подано.
		/// </summary>
		Served = 5,
		/// <summary>
		/// Блюдо печатано в чек.
		/// </summary>
		InBill = 6,
		NotServed = 7,
		/// <summary>
		/// The item was deleted after it was printed (the front keeps it, struck out).
		/// </summary>
		Deleted = 8,
		/// <summary>
		/// An item of a closed order.
		/// </summary>
		Archived = 9,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		JUST_ADDED,
		// The states that API V9's delivery item converter names and no member above stands for.
		WAITING = 11,
		COOKING = 12,
		COOKED = 13,
		READY = 14,
		DELIVERED = 15
	}

	#endregion

	#region ServiceOrderState

	/// <summary>
	/// Processing state of a service order item.
	/// </summary>
	public enum ServiceOrderItemState
	{
		New,
		Processing,
		NeedApprove,
		Processed,
		Cancelling,
		// The states the cheque templates' converter (005 Cheques/Razor/EnumConverters) names.
		NoService,
		PreConfirmed,
		Confirmed,
		Served,
		Introduced
	}

	#endregion

	#region XsltChequeType

	/// <summary>
	/// Cheque kinds that have XSLT templates; their names match the IXsltTemplates properties.
	/// </summary>
	public enum XsltChequeType
	{
		BillCheque,
		ServiceCheque,
		CashCheque,
		CashMemoCheque,
		PriceTicket,
		TablesReserveInfo,
		BraratroCard,
		DeliveryBill,
		DeliverySticker
	}

	#endregion

	#region RazorChequeType

	/// <summary>
	/// Cheque kinds that are rendered through Razor templates.
	/// </summary>
	public enum RazorChequeType
	{
		BillCheque,
		CashMemoCheque,
		CookingCompleteCheque,
		DeliveryBillCheque,
		DeliverySticker,
		DeliveryStickerForRegularOrder,
		CookingCompleteSticker,
		BraratroCard,
		BraratroCardShort,
		PastOrderCashMemoCheque,
		PayInOut,
		PrepayCheque,
		PriceTicket,
		ReceiptCheque,
		ServiceCheque,
		TablesReserve,
		BanquetPreliminaryCheque,
		CourierRouteList,
		CashRegisterChequeAddition,
		CashRegisterCorrectionChequeAddition,
		VatInvoice
	}

	#endregion

	#region PaymentCreationPath

	/// <summary>
	/// Where a payment was created.
	/// </summary>
	public enum PaymentCreationPath
	{
		PaymentPage,
		Prepay,
		Preliminary
	}

	#endregion

	#region PrepayStatus

	/// <summary>
	/// Where and when a prepayment was made, relative to the cafe session.
	/// </summary>
	public enum PrepayStatus
	{
		PrepaidInActiveCafeSessionOnLocalTerminal,
		PrepaidInActiveCafeSessionOnAnotherTerminal,
		PrepaidInClosedCafeSession
	}

	#endregion

	#region Резервы

	/// <summary>
	/// Состояния резерва
	/// </summary>
	[Flags]
	public enum ReserveStatus
	{
		/// <summary>
		/// Новый резерв.
		/// </summary>
		New = 0x0001,
		/// <summary>
		/// Гости отужинали - стол забранирован
		/// </summary>
		Eating = 0x0002,
		/// <summary>
		/// Резерв закрыт - стол в резерве не забронирован.
		/// </summary>
		Closed = 0x0004,
		/// <summary>
		/// Любой из открытых статусов - занятый, новый, но не закрытый
		/// </summary>
		OpenedStatuses = New | Eating,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		Pay = 0x0008,
		// Named by the report templates' converter (005 Reports EnumConverters).
		Confirmed = 0x0010,
		// The statuses that API V10Preview2's reserve converter names (External, Cancelled) and API V9's
		// (Seated, Cancelled); bits a choice.
		External = 0x0020,
		Seated = 0x0080,
		Cancelled = 0x0040
	}

	/// <summary>
	/// Причины отмены(закрытия) резерва
	/// </summary>
	public enum ReserveCancelCause
	{
		/// <summary>
		/// Резерв закрыт, так как гости ушли
		/// </summary>
		Left,
		/// <summary>
		/// Резерв закрыт, так как гости не пришли
		/// </summary>
		NotArrived,
		/// <summary>
		/// Резерв закрыт, по причине отказа гостя
		/// </summary>
		Refused,
		/// <summary>
		/// Прочая причина
		/// </summary>
		Other,
		/// <summary>
		/// No cancel cause: the reserve was fulfilled (closed by its order), not cancelled.
		/// </summary>
		None,
		// The causes that API V7's and V8's reserve converters name and no member above stands for.
		CanceledByCms,
		Rejected,
		Canceled,
		CAPACITY_EXCEEDED,
		// Causes the report templates' converter (005 Reports EnumConverters) names.
		NoSeatingAvailable,
		ReservationDeleted,
		NoReservationData,
		ReservationExpired,
		// The causes that API V9's reserve converter names and no member above stands for.
		Client,
		NotConfirmed,
		// The causes that API V5's reserve converter names and no member above stands for.
		NotSeated,
		Server
	}

	#endregion

	#region ProductSearchScopes

	/// <summary>
	/// Flags that can be combined. All covers every search scope and None disables search.
	/// </summary>
	[Flags]
	public enum ProductSearchScopes
	{
		None  = 0,
		Barcode = 1,
		Number = 2,
		FastCode = 4,
		All = Barcode | Number | FastCode,
	}
	#endregion

	#region WaiterLockHidMode

	/// <summary>
	/// Режим использования HID устройств при блокировке интерфейса официанта.
	/// </summary>
	public enum WaiterLockHidMode
	{
		/// <summary>
		/// HID устройства не анализируются.
		/// </summary>
		Disabled = 0,

		/// <summary>
		/// HID устройства анализируются на предмет смены инициализации.
		/// </summary>
		Auto = 1,

		/// <summary>
		/// HID устройства анализируются на предмет наличия терминалов и генератора сигнала.
		/// </summary>
		Manual = 2
	}

	#endregion

	#region SearchCourierViewMode

	/// <summary>
	/// Режим работы окна выбора курьера при создании заказа. Определяет отображение управляющих элементов.
	/// </summary>
	public enum SearchCourierViewMode
	{
		/// <summary>
		/// Есть кнопки "Отменить курьера" и "Выбрать курьера"
		/// </summary>
		ShowResetCourierButton = 0,

		/// <summary>
		/// Есть кнопки "Не назначать" и "Выбрать курьера"
		/// </summary>
		ShowOnlyDoNotAssignButton = 1,

		/// <summary>
		/// Есть кнопка "Отмена"
		/// </summary>
		ShowOnlyCancelButton = 2,
	}

	#endregion

	#region ServiceFeeStrategyMode

	/// <summary>
	/// Numeric values are fixed explicitly, so changing them breaks stored data.
	/// </summary>
	public enum ServiceFeeStrategyMode
	{
		RoundingDownOrderSum = 0,
		ServiceCharge = 1,
		RoundingPricePerUnit = 2,
		// A fee offered by hand, which 005's DiscountService names; the back office's ServiceFeeStrategy sends none.
		Manual = 3
	}

	#endregion

	#region UserAuthorizationFailReason

	public enum UserAuthorizationFailReason
	{
		/// <summary>
		/// Успех авторизации - причина отказа не используется
		/// </summary>
		None,

		/// <summary>
		/// Номер карты не зарегистрирован
		/// </summary>
		CardNotFound,

		/// <summary>
		/// Карта зарегистрирована на несколько пользователей
		/// </summary>
		AmbiguousCardNumber,

		/// <summary>
		/// Ключ карты не найден
		/// </summary>
		KeyNotFound,

		/// <summary>
		/// Карта заблокирована
		/// </summary>
		KeyLockFailed
	}

	#endregion

	/// <summary>
	/// Outcome of a service print; Empty means there was nothing to print.
	/// </summary>
	[Serializable]
	public enum ServicePrintResultType
	{
		Success,
		Empty,
		Error
	}

	#region WriteoffType

	/// <summary>
	/// Flags that can be combined, for example Cafe | Waiter equals 3.
	/// </summary>
	[Flags]
	public enum WriteoffType
	{
		None = 0,
		Cafe = 1,
		Waiter = 2,
		User = 4,
		// The flags that API V7's removal checks and write-off converter name and no member above
		// stands for.
		Demand = 8,
		ForCurrentOperDay = 16,
		ForOpenShift = 32,
		WASTE = 64,
		EXPIRE = 128,
		MARKED = 256,
		// The flags that API V8's write-off converter names; bits a choice.
		AS_SUBSTITUTION = 512,
		OVERCOOK = 1024,
		OUT_OF_ADDITIONAL_INGREDIENTS = 2048,
		// The flags that API V9's write-off converter names; the bits are the next free ones.
		WRITEOFF_BEFORE_ORDER = 4096,
		MOVE_AFTER_ORDER = 8192,
		ERROR = 16384,
		// The flags that API V8's removal checks name; the bits are the next free ones.
		ChargeToAccountWithoutProductSum = 32768,
		ChargeToAccountWithoutCategoryIncome = 65536,
		// The flags that API V5's write-off converter names; the bits are the next free ones.
		Normal = 131072,
		Sandglass = 262144,
		Supply = 524288
	}

	#endregion

	#region PersonalDataStatus

	/// <summary>
	/// Состояние обработки персональных данных
	/// </summary>
	public enum PersonalDataStatus
	{
		/// <summary>
		/// Предоставлены
		/// </summary>
		Provided,

		/// <summary>
		/// Деперсонализированные
		/// </summary>
		Anonymized,

		/// <summary>
		/// Отсутствуют
		/// </summary>
		None
	}

	#endregion PersonalDataStatus

	#region OrderTypeFillRequirements

	/// <summary>
	/// FillOnOrderCreate is 0, FillOnServicePrint is 1 and FillOnPrecheque is 2, so NotRequired is
	/// 2 + 1 = 3.
	/// </summary>
	public enum OrderTypeFillRequirements
	{
		/// <summary>
		/// NotRequired is computed from the other two members, so changing their values also
		/// changes this one.
		/// </summary>
		NotRequired = FillOnPrecheque + FillOnServicePrint,
		FillOnOrderCreate = 0,
		FillOnServicePrint,
		FillOnPrecheque,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		NoRequirementAndAssignedAutomatically = 10,
		FillTableNumber,
		Deliveries,
		Hall,
		Outside,
		TakeOut,
		Bill,
		Products,
		// The requirements that API V7's settings converter names and no member above stands for.
		X_OR_Z = 4,
		X_AND_Z,
		Z_ONLY,
		// The requirements that API V8's settings converter names.
		Room,
		Table,
		Both,
		// The requirement that API V5's and V10Preview1's order type checks name; numbered after Products.
		Always = 18,
		// The requirements that API V9's settings converter names and no member above stands for.
		TAB_NAME_FILLING_ONLY = 19,
		CONTACT_INFO_FILLING_ONLY = 20,
		TAB_NAME_AND_CONTACT_INFO_FILLING = 21,
		// The requirements that API V6's settings converter names and no member above stands for.
		ALL_ORDER_TYPES_MUST_BE_FILLED = 22,
		BANQUET_ONLY_MUST_BE_FILLED = 23,
		DELIVERY_ONLY_MUST_BE_FILLED = 24
	}
	#endregion OrderTypeFillRequirements
}
