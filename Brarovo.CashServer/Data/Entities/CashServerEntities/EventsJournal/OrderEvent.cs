/*
 * Journal events about a whole order share the abstract OrderEvent, which reads seventeen order
 * attributes from a UserEvent after CommonEvent has set the common fields and a new Guid. Each of
 * the seven sealed subclasses adds a percent value, and two of them also add a comment; a subclass
 * constructor runs only after the base has filled every order field. Each subclass exposes an
 * EventType constant that DisplayName turns into a localization key, and keeps a private
 * parameterless constructor in a Linq2db region for ORM materialization. All fields are readonly,
 * so no member here changes them after construction.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    /// <summary>
    /// Abstract, so only the sealed subclasses are created; it reads the order attributes once for
    /// all of them.
    /// </summary>
    public abstract class OrderEvent : CommonEvent
    {
        private readonly Guid? auth;
        /// <summary>
        /// Если произошло снятие, то guid того, кто снял
        /// </summary>
        public Guid? Auth { get { return auth; } }

        private readonly Guid? waiter;
        public Guid? Waiter { get { return waiter; } }

        private readonly int? orderNum;
        public int? OrderNum { get { return orderNum; } }

        private readonly decimal? sum;
        /// <summary>
        /// Сумма заказа
        /// </summary>
        public decimal? Sum { get { return sum; } }

        /// <summary>
        /// sum and receiptsSum are read from separate attributes; the receipts amount can be part
        /// of the order sum, for example 400 taken from an order of 1000, and neither value is
        /// derived from the other here.
        /// </summary>
        private readonly decimal? receiptsSum;
        /// <summary>
        /// Сумма снятия (может быть частичным)
        /// </summary>
        public decimal? ReceiptsSum { get { return receiptsSum; } }

        /// <summary>
        /// The table number is stored as a string, not an int, so whatever text the attribute holds
        /// is kept.
        /// </summary>
        private readonly string tableNum;
        public string TableNum { get { return tableNum; } }

        /// <summary>
        /// Read from its own attribute rather than computed from sum, so this type performs no
        /// discount arithmetic.
        /// </summary>
        private readonly decimal? orderSumAfterDiscount;
        public decimal? OrderSumAfterDiscount { get { return orderSumAfterDiscount; } }

        private readonly bool? isBanquet;
        /// <summary>
        /// Был ли заказ банкетным
        /// </summary>
        public bool? IsBanquet { get { return isBanquet; } }

        private readonly DateTime? openTime;
        /// <summary>
        /// Дата и время открытия счета
        /// </summary>
        public DateTime? OpenTime { get { return openTime; } }

        private readonly DateTime? prechequeTime;
        /// <summary>
        /// Дата и время печати пречека
        /// </summary>
        public DateTime? PrechequeTime { get { return prechequeTime; } }

        private readonly int? numGuests;
        /// <summary>
        /// Количество гостей в заказе
        /// </summary>
        public int? NumGuests { get { return numGuests; } }

        /// <summary>
        /// problemPriority and problemOpName are read independently; no code here requires one when
        /// the other is present.
        /// </summary>
        private readonly int? problemPriority;
        public int? ProblemPriority { get { return problemPriority; } }

        private readonly string problemOpName;
        public string ProblemOpName { get { return problemOpName; } }

        /// <summary>
        /// newWaiter is read alongside waiter, so one event can hold both values at once.
        /// </summary>
        private readonly Guid? newWaiter;
        public Guid? NewWaiter { get { return newWaiter; } }

        private readonly Guid? restaurantGroup;
        public Guid? RestaurantGroup { get { return restaurantGroup; } }

        /// <summary>
        /// The added payments are a single string; any list inside it is not parsed here.
        /// </summary>
        private readonly string addedPayments;
        public string AddedPayments { get { return addedPayments; } }

        private readonly Guid? orderId;
        public Guid? OrderId { get { return orderId; } }

        /// <summary>
        /// Reads the seventeen attributes in declaration order, with getters that match each field
        /// type and keys equal to the field names.
        /// </summary>
        protected OrderEvent(UserEvent userEvent) : base(userEvent)
        {
            auth = userEvent.GetAttributeGuid("auth");
            waiter = userEvent.GetAttributeGuid("waiter");
            orderNum = userEvent.GetAttributeInt("orderNum");
            sum = userEvent.GetAttributeDecimal("sum");
            receiptsSum = userEvent.GetAttributeDecimal("receiptsSum");
            tableNum = userEvent.GetAttributeString("tableNum");
            orderSumAfterDiscount = userEvent.GetAttributeDecimal("orderSumAfterDiscount");
            isBanquet = userEvent.GetAttributeBoolean("isBanquet");
            openTime = userEvent.GetAttributeDateTime("openTime");
            prechequeTime = userEvent.GetAttributeDateTime("prechequeTime");
            numGuests = userEvent.GetAttributeInt("numGuests");
            problemPriority = userEvent.GetAttributeInt("problemPriority");
            problemOpName = userEvent.GetAttributeString("problemOpName");
            newWaiter = userEvent.GetAttributeGuid("newWaiter");
            restaurantGroup = userEvent.GetAttributeGuid("restaurantGroup");
            addedPayments = userEvent.GetAttributeString("addedPayments");
            orderId = userEvent.GetAttributeGuid("orderId");
        }

        // NOTE used for materializing the entity by ORM
        protected OrderEvent()
        {
        }
    }

    /// <summary>
    /// Adds only a percent attribute to the order fields; OrderReturned, ExceedLimit, LessThanLimit
    /// and DeletedExternalPayment have exactly the same shape and differ only by EventType.
    /// </summary>
    public sealed class OrderCancelPrecheque : OrderEvent, IOrdersGroup
    {
        /// <summary>
        /// Because it is a const, the value is copied into callers at compile time; changing it
        /// also changes the localization key "EventType_orderCancelPrecheque".
        /// </summary>
        public const string EventType = "orderCancelPrecheque";

        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public int? Percent { get { return percent; } }

        /// <summary>
        /// The base constructor has already read all order attributes, so only percent is read
        /// here.
        /// </summary>
        public OrderCancelPrecheque(UserEvent userEvent) : base(userEvent)
        {
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private OrderCancelPrecheque()
        {
        }

        #endregion
    }

    public sealed class OrderReturned : OrderEvent, IOrdersGroup
    {
        public const string EventType = "orderReturned";

        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public int? Percent { get { return percent; } }

        public OrderReturned(UserEvent userEvent) : base(userEvent)
        {
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private OrderReturned()
        {
        }

        #endregion
    }

    /// <summary>
    /// ExceedLimit and LessThanLimit carry identical data; only EventType, and therefore the
    /// display key, tells them apart.
    /// </summary>
    public sealed class ExceedLimit : OrderEvent, IOrdersGroup
    {
        public const string EventType = "exceedLimit";

        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public int? Percent { get { return percent; } }

        public ExceedLimit(UserEvent userEvent) : base(userEvent)
        {
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private ExceedLimit()
        {
        }

        #endregion
    }

    public sealed class LessThanLimit : OrderEvent, IOrdersGroup
    {
        /// <summary>
        /// The display key becomes "EventType_lessThanLimit".
        /// </summary>
        public const string EventType = "lessThanLimit";

        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public int? Percent { get { return percent; } }

        public LessThanLimit(UserEvent userEvent) : base(userEvent)
        {
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private LessThanLimit()
        {
        }

        #endregion
    }

    /// <summary>
    /// Keeps the inherited addedPayments string but declares no payment attribute of its own.
    /// </summary>
    public sealed class DeletedExternalPayment : OrderEvent, IOrdersGroup
    {
        public const string EventType = "deletedExternalPayment";

        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public int? Percent { get { return percent; } }

        public DeletedExternalPayment(UserEvent userEvent) : base(userEvent)
        {
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private DeletedExternalPayment()
        {
        }

        #endregion
    }

    /// <summary>
    /// Adds a free-text comment besides percent; the guest count itself comes from the inherited
    /// NumGuests.
    /// </summary>
    public sealed class ChangedOrderGuestCount : OrderEvent, IOrdersGroup
    {
        public const string EventType = "changedOrderGuestCount";

        private readonly string comment;
        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public string Comment { get { return comment; } }
        public int? Percent { get { return percent; } }

        public ChangedOrderGuestCount(UserEvent userEvent) : base(userEvent)
        {
            comment = userEvent.GetAttributeString("comment");
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private ChangedOrderGuestCount()
        {
        }

        #endregion
    }

    /// <summary>
    /// Has the same extra fields as ChangedOrderGuestCount, comment and percent, read after the
    /// base order attributes.
    /// </summary>
    public sealed class ReturnProductsChequePrint : OrderEvent, IOrdersGroup
    {
        public const string EventType = "returnProductsChequePrint";

        private readonly string comment;
        private readonly int? percent;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public string Comment { get { return comment; } }
        public int? Percent { get { return percent; } }

        /// <summary>
        /// Each of the two reads sets its own field, so their order does not affect the result.
        /// </summary>
        public ReturnProductsChequePrint(UserEvent userEvent) : base(userEvent)
        {
            comment = userEvent.GetAttributeString("comment");
            percent = userEvent.GetAttributeInt("percent");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private ReturnProductsChequePrint()
        {
        }

        #endregion
    }
}
