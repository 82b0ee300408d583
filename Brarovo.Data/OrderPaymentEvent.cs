/*
 * Carries the data of one payment-related event for an order: cash, card, credit and prepayment
 * sums, write-off details, order totals, times, staff, hall, discounts and attached lists. It
 * derives from BrarovoEvent and passes the id, the date and, in the long form, the department to
 * the base constructor. The long constructor fills the core payment and order fields, and the
 * short one fills only the version, order id and session. Every other scalar or reference field of
 * this class is set afterwards through its property. Lists and dictionaries have getters only and
 * are filled in place, and Session is the only property whose setter checks its value.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Информация о проведенных с заказом операциях.
	/// Осторожно! Множество свойств объекта устанавливаются по SQL-условию IN от GUID заказа.
	/// Внутренние ID заказов сружат ключом для устанавливаемых списком свойств, т.е. в списке не происходит дублирования для одного заказа.
	/// </summary>
	[DataClass("OrderPaymentEvent")]
	public class OrderPaymentEvent : BrarovoEvent
	{
		private SalesVersionCompatibility versionCompatibility;
		private User cashier; // NOSONAR S-3011
		private CashRegister cashRegister;
		/// <summary>
		/// Readonly and created with the object, so the getter hands out this same list every time;
		/// add cheque numbers to it rather than trying to replace it.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<string> fiscalChequeNumbers = new List<string>();
		/// <summary>
		/// Payment sums are nullable, so null stays distinct from an explicit 0; the short
		/// constructor leaves all of them null.
		/// </summary>
		private decimal? sumCash;
		private decimal? sumCard;
		private NonCashPaymentType nonCashPaymentType;
		private PaymentType writeoffPaymentType;
		private decimal? sumCredit;
		private decimal? sumPrepay;
		/// <summary>
		/// Field initializers run before either constructor body, and no constructor assigns
		/// changeSum, writeoffRatio, orderDeleted or divisions, so each new instance starts with 0,
		/// 1, false and 1 for them until a property setter changes them.
		/// </summary>
		[HasDefaultValue]
		private decimal? changeSum = 0;
		private string writeoffReason;
		private User writeoffUser; // NOSONAR S-3011
		/// <summary>
		/// Доля (%) суммы, списанной по нестандартной схеме оплаты, от общей суммы заказа.
		/// </summary>
		[HasDefaultValue]
		private int? writeoffRatio = 1;
		/// <summary>
		/// Three-state flag: null, false and true are distinct values; the short constructor leaves
		/// it null.
		/// </summary>
		private bool? detailedCheque;
		/// <summary>
		/// Удален ли заказ.
		/// Всегда указывает флаг удаления Заказа (без анализа удалены ли блюда).
		/// </summary>
		[HasDefaultValue]
		private bool? orderDeleted = false;
		private PriceCategoryInfo priceCategoryInfo;

		//Имя типа заказа
		private OrderType orderType;
		private string originName;
		private string comment;
		private string externalNumber;
		/// <summary>
		/// Stored on its own: nothing in this class derives it from OrderType or its service type,
		/// so the caller has to keep the two consistent.
		/// </summary>
		[HasDefaultValue]
		private bool isDelivery;
		[HasDefaultValue]
		private int divisions = 1;

		/// <summary>
		/// Follows the same pattern as fiscalChequeNumbers: a readonly list created with the object
		/// and exposed without a setter.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<OrderCustomer> customers = new List<OrderCustomer>();

		private User counteragent;
		private Guid orderId;
		private int orderNum;
		private OrderGroupInfo groupOrder;
		private OrderSourceInfo sourceOrder;
		private string tableNum;
		/// <summary>
		/// orderSum, receiptsSum and orderSumAfterDiscount are separate stored values; nothing here
		/// computes one from another or from the payment sums.
		/// </summary>
		private decimal? orderSum;
		private decimal? receiptsSum;

		/// <summary>
		/// Сумма заказа с учетом действующих на открытии заказа скидок и наценок.
		/// </summary>
		private decimal? orderSumAfterDiscount;

		private bool isBanquet;
		private DateTime? openTime;
		private DateTime? closeTime;
		private DateTime? prechequeTime;
		private int numGuests;
		private string problemOpName;
		private int problemPriority;
		/// <summary>
		/// Like detailedCheque, this is a three-state flag; the long constructor copies the
		/// argument as given and the short one leaves it null.
		/// </summary>
		private bool? storned;
		private ProblemOpType problemType;
		/// <summary>
		/// The NotNull rule is checked in the Session setter, which throws on null; the
		/// constructors assign their argument directly.
		/// </summary>
		[NotNullField]
		private CafeSessionProperties session;
		private AuthData auth;
		/// <summary>
		/// user, cashier and writeoffUser are independent references; setting one never changes
		/// another.
		/// </summary>
		private User user;         // NOSONAR S-3011
		private User waiter;       // NOSONAR S-3011
		/// <summary>
		/// Kept apart from waiter: assigning Waiter does not update WaiterId or the reverse, and no
		/// constructor sets waiterId.
		/// </summary>
		private Guid? waiterId;    // NOSONAR S-3011
		private WaiterTeam waiterTeam;
		private RestaurantSection restaurantSection;
		private OrderSumCorrection discount;
		/// <summary>
		/// Maps each string key to a list of strings; like the other collections it is created once
		/// and filled through its getter.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<string, List<string>> couponInfos = new Dictionary<string, List<string>>();
		private OrderSumCorrection increase;
		private ClientPriceCategory priceCategory;
		private Guid? vatInvoiceId;
		/// <summary>
		/// Дополнительная информация.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<string, string> publicExternalData = new Dictionary<string, string>();

		/// <inheritdoc />
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public OrderPaymentEvent()
		{
		}

		/// <summary>
		/// Copies each argument straight into the matching field without checks. Fields it has no
		/// parameter for, such as waiterId, orderType, comment, customers or vatInvoiceId, keep
		/// their initial values and must be set through their properties.
		/// </summary>
		public OrderPaymentEvent(Guid id, DepartmentEntity department, DateTime date, SalesVersionCompatibility versionCompatibility, User cashier, CashRegister cashRegister, decimal? sumCash, decimal? sumCard, NonCashPaymentType nonCashPaymentType, PaymentType writeoffPaymentType, decimal? sumCredit, decimal? sumPrepay, bool? detailedCheque, Guid orderId, int orderNum, string tableNum, decimal? orderSum, decimal? receiptsSum, decimal? orderSumAfterDiscount, bool isBanquet, DateTime? openTime, DateTime? closeTime, DateTime? prechequeTime, int numGuests, string problemOpName, int problemPriority, bool? storned, ProblemOpType problemType, CafeSessionProperties session, AuthData auth, User user, User waiter, RestaurantSection restaurantSection, OrderSumCorrection discount, OrderSumCorrection increase)
			: base(id, department, date)
		{
			this.versionCompatibility = versionCompatibility;
			this.cashier = cashier;
			this.cashRegister = cashRegister;
			this.sumCash = sumCash;
			this.sumCard = sumCard;
			this.nonCashPaymentType = nonCashPaymentType;
			this.writeoffPaymentType = writeoffPaymentType;
			this.sumCredit = sumCredit;
			this.sumPrepay = sumPrepay;
			this.detailedCheque = detailedCheque;
			this.orderId = orderId;
			this.orderNum = orderNum;
			this.tableNum = tableNum;
			this.orderSum = orderSum;
			this.receiptsSum = receiptsSum;
			this.orderSumAfterDiscount = orderSumAfterDiscount;
			this.isBanquet = isBanquet;
			this.openTime = openTime;
			this.closeTime = closeTime;
			this.prechequeTime = prechequeTime;
			this.numGuests = numGuests;
			this.problemOpName = problemOpName;
			this.problemPriority = problemPriority;
			this.storned = storned;
			this.problemType = problemType;
			this.session = session;
			this.auth = auth;
			this.user = user;
			this.waiter = waiter;
			this.restaurantSection = restaurantSection;
			this.discount = discount;
			this.increase = increase;
		}

		/// <summary>
		/// Minimal form for an event known only by id, date, version, order and session; it calls
		/// the base constructor without a department, and every other field keeps its default or
		/// initializer value until set.
		/// </summary>
		public OrderPaymentEvent(Guid id, DateTime date, SalesVersionCompatibility versionCompatibility, Guid orderId, CafeSessionProperties session)
			: base(id, date)
		{
			this.versionCompatibility = versionCompatibility;
			this.orderId = orderId;
			this.session = session;
		}

		public SalesVersionCompatibility VersionCompatibility
		{
			get { return versionCompatibility; }
			set { versionCompatibility = value; }
		}

		public User Cashier
		{
			get { return cashier; }
			set { cashier = value; }
		}

		public CashRegister CashRegister
		{
			get { return cashRegister; }
			set { cashRegister = value; }
		}

		/// <summary>
		/// Returns the live list, not a copy, so whatever the caller adds or removes becomes part
		/// of this event.
		/// </summary>
		public List<string> FiscalChequeNumbers
		{
			get { return fiscalChequeNumbers; }
		}

		public decimal? SumCash
		{
			get { return sumCash; }
			set { sumCash = value; }
		}

		public decimal? SumCard
		{
			get { return sumCard; }
			set { sumCard = value; }
		}

		public NonCashPaymentType NonCashPaymentType
		{
			get { return nonCashPaymentType; }
			set { nonCashPaymentType = value; }
		}

		public PaymentType WriteoffPaymentType
		{
			get { return writeoffPaymentType; }
			set { writeoffPaymentType = value; }
		}

		public decimal? SumCredit
		{
			get { return sumCredit; }
			set { sumCredit = value; }
		}

		public decimal? SumPrepay
		{
			get { return sumPrepay; }
			set { sumPrepay = value; }
		}

		public decimal? ChangeSum
		{
			get { return changeSum; }
			set { changeSum = value; }
		}

		public string WriteoffReason
		{
			get { return writeoffReason; }
			set { writeoffReason = value; }
		}

		public User WriteoffUser
		{
			get { return writeoffUser; }
			set { writeoffUser = value; }
		}

		public int? WriteoffRatio
		{
			get { return writeoffRatio; }
			set { writeoffRatio = value; }
		}

		public bool? DetailedCheque
		{
			get { return detailedCheque; }
			set { detailedCheque = value; }
		}

		public bool? OrderDeleted
		{
			get { return orderDeleted; }
			set { orderDeleted = value; }
		}

		public PriceCategoryInfo PriceCategoryInfo
		{
			get { return priceCategoryInfo; }
			set { priceCategoryInfo = value; }
		}

		public OrderType OrderType
		{
			get { return orderType; }
			set { orderType = value; }
		}

		/// <summary>
		/// Имя визита (проект)
		/// </summary>
		public string OriginName
		{
			get { return originName; }
			set { originName = value; }
		}

		/// <summary>
		/// Комментарий ордера, отображаемый на чеке и в Окне Заказы.
		/// </summary>
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// Внешний номер.
		/// </summary>
		public string ExternalNumber
		{
			get { return externalNumber; }
			set { externalNumber = value; }
		}

		public bool IsDelivery
		{
			get { return isDelivery; }
			set { isDelivery = value; }
		}

		public int Divisions
		{
			get { return divisions; }
			set { divisions = value; }
		}

		public List<OrderCustomer> Customers
		{
			get { return customers; }
		}

		/// <summary>
		/// Контрагент.
		/// </summary>
		public User Counteragent
		{
			get { return counteragent; }
			set { counteragent = value; }
		}

		public Guid OrderId
		{
			get { return orderId; }
			set { orderId = value; }
		}

		public int OrderNum
		{
			get { return orderNum; }
			set { orderNum = value; }
		}

		public OrderGroupInfo GroupOrder
		{
			get { return groupOrder; }
			set { groupOrder = value; }
		}

		public OrderSourceInfo SourceOrder
		{
			get { return sourceOrder; }
			set { sourceOrder = value; }
		}

		public string TableNum
		{
			get { return tableNum; }
			set { tableNum = value; }
		}

		public decimal? OrderSum
		{
			get { return orderSum; }
			set { orderSum = value; }
		}

		public decimal? ReceiptsSum
		{
			get { return receiptsSum; }
			set { receiptsSum = value; }
		}

		/// <summary>
		/// Сумма заказа с учетом действующих на открытии заказа скидок и наценок.
		/// </summary>
		public decimal? OrderSumAfterDiscount
		{
			get { return orderSumAfterDiscount; }
			set { orderSumAfterDiscount = value; }
		}

		public bool IsBanquet
		{
			get { return isBanquet; }
			set { isBanquet = value; }
		}

		public DateTime? OpenTime
		{
			get { return openTime; }
			set { openTime = value; }
		}

		public DateTime? CloseTime
		{
			get { return closeTime; }
			set { closeTime = value; }
		}

		public DateTime? PrechequeTime
		{
			get { return prechequeTime; }
			set { prechequeTime = value; }
		}

		public int NumGuests
		{
			get { return numGuests; }
			set { numGuests = value; }
		}

		public string ProblemOpName
		{
			get { return problemOpName; }
			set { problemOpName = value; }
		}

		public int ProblemPriority
		{
			get { return problemPriority; }
			set { problemPriority = value; }
		}

		public bool? Storned
		{
			get { return storned; }
			set { storned = value; }
		}

		public ProblemOpType ProblemType
		{
			get { return problemType; }
			set { problemType = value; }
		}

		public CafeSessionProperties Session
		{
			get { return session; }
			// Throws ArgumentNullException before the assignment, so a rejected null leaves the
			// previous session in place.
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				session = value;
			}
		}

		public AuthData Auth
		{
			get { return auth; }
			set { auth = value; }
		}

		/// <summary>
		/// Кассир, который закрыл заказ (Класс User) ?
		/// </summary>
		public User User
		{
			get { return user; }
			set { user = value; }
		}

		/// <summary>
		/// Официант, который создавал заказ (Класс User).
		/// </summary>
		public User Waiter
		{
			get { return waiter; }
			set { waiter = value; }
		}

		/// <summary>
		/// Guid id официанта (Класс User).
		/// </summary>
		public Guid? WaiterId
		{
			get { return waiterId; }
			set { waiterId = value; }
		}

		/// <summary>
		/// Команда официанта (Класс WaiteTeam)
		/// </summary>
		public WaiterTeam WaiterTeam
		{
			get { return waiterTeam; }
			set { waiterTeam = value; }
		}

		/// <summary>
		/// Зал ресторана, где создавался заказ.
		/// </summary>
		public RestaurantSection RestaurantSection
		{
			get { return restaurantSection; }
			set { restaurantSection = value; }
		}

		public OrderSumCorrection Discount
		{
			get { return discount; }
			set { discount = value; }
		}

		/// <summary>
		/// Getter only: coupon entries are added, removed or replaced on the returned dictionary
		/// itself.
		/// </summary>
		public Dictionary<string, List<string>> CouponInfos
		{
			get { return couponInfos; }
		}

		public OrderSumCorrection Increase
		{
			get { return increase; }
			set { increase = value; }
		}

		public ClientPriceCategory PriceCategory
		{
			get { return priceCategory; }
			set { priceCategory = value; }
		}

		public Guid? VatInvoiceId
		{
			get { return vatInvoiceId; }
			set { vatInvoiceId = value; }
		}

		/// <summary>
		/// Дополнительная информация.
		/// </summary>
		public Dictionary<string, string> PublicExternalData
		{
			// Follows the same live-instance rule as the other collections: there is no setter, so
			// extra data is written into this dictionary directly.
			get { return publicExternalData; }
		}
	}

}
