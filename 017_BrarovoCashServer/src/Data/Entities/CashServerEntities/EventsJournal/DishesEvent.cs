/*
 * Journal event types about dish rows of an order, each built once from a UserEvent by copying
 * named attributes into readonly fields. DishesEvent adds the dishes text and an order id to the
 * common fields that CommonEvent fills, and the three sealed subclasses then read their own
 * attributes. Base constructors run first, so every inherited field is already set when a subclass
 * reads its attributes. Each subclass exposes a public EventType constant and builds DisplayName
 * from it as a localization key. A private parameterless constructor in each subclass leaves the
 * fields at their defaults so the ORM can materialize the entity.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    /// <summary>
    /// Shared base for dish-row events; it is abstract, so only the sealed subclasses below are
    /// created from a UserEvent.
    /// </summary>
    public abstract class DishesEvent : CommonEvent
    {
        /// <summary>
        /// The dishes are kept as a single string read with GetAttributeString; no per-dish
        /// structure is parsed here.
        /// </summary>
        private readonly string dishes;
        public string Dishes { get { return dishes; } }

        private readonly Guid? orderId;
        /// <summary>
        /// Идентификатор заказа удаленных из принтованного заказа блюд (со склада).
        /// </summary>
        public Guid? OrderId { get { return orderId; } }

        /// <summary>
        /// Runs after CommonEvent has assigned a new Guid and read date, user, terminal, session
        /// and sessionId from the same userEvent, then reads the two dish attributes.
        /// </summary>
        protected DishesEvent(UserEvent userEvent) : base(userEvent)
        {
            dishes = userEvent.GetAttributeString("dishes");
            orderId = userEvent.GetAttributeGuid("orderId");
        }

        // NOTE used for materializing the entity by ORM
        protected DishesEvent()
        {
        }
    }

    /// <summary>
    /// Grouped under dishes and orders through IDishesGroup and IOrdersGroup, on top of the common
    /// group that CommonEvent implements.
    /// </summary>
    public sealed class DeletedPrintedItems : DishesEvent, IDishesGroup, IOrdersGroup
    {
        /// <summary>
        /// Serves as the suffix of the localization key in DisplayName; because it is a const, its
        /// value is copied into referencing assemblies at compile time, so changing it requires
        /// rebuilding them.
        /// </summary>
        public const string EventType = "deletedPrintedItems";

        /// <summary>
        /// Unlike DeletedNewItems, this type also keeps employee and operationWithWriteoff; the
        /// other fields repeat those of its sibling types because DishesEvent does not declare
        /// them.
        /// </summary>
        private readonly Guid? employee;
        private readonly bool? operationWithWriteoff;
        private readonly decimal? rowCount;
        private readonly string reason;
        private readonly string comment;
        private readonly int? orderNum;
        private readonly decimal? sum;
        private readonly Guid? waiter;
        private readonly int? percent;
        private readonly Guid? newWaiter;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            // Builds the key from the constant, for example "EventType_deletedPrintedItems", and
            // passes it to GetLocalName on every read; the localized text is not stored.
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public Guid? Employee { get { return employee; } }
        public bool? OperationWithWriteoff { get { return operationWithWriteoff; } }
        public decimal? RowCount { get { return rowCount; } }
        public string Reason { get { return reason; } }
        public string Comment { get { return comment; } }
        public int? OrderNum { get { return orderNum; } }
        public decimal? Sum { get { return sum; } }
        public Guid? Waiter { get { return waiter; } }
        public int? Percent { get { return percent; } }
        public Guid? NewWaiter { get { return newWaiter; } }

        /// <summary>
        /// Each attribute key equals its field name, so renaming a field or its key string without
        /// the other breaks the match to the stored attribute.
        /// </summary>
        public DeletedPrintedItems(UserEvent userEvent) : base(userEvent)
        {
            employee = userEvent.GetAttributeGuid("employee");
            operationWithWriteoff = userEvent.GetAttributeBoolean("operationWithWriteoff");
            rowCount = userEvent.GetAttributeDecimal("rowCount");
            reason = userEvent.GetAttributeString("reason");
            comment = userEvent.GetAttributeString("comment");
            orderNum = userEvent.GetAttributeInt("orderNum");
            sum = userEvent.GetAttributeDecimal("sum");
            waiter = userEvent.GetAttributeGuid("waiter");
            percent = userEvent.GetAttributeInt("percent");
            newWaiter = userEvent.GetAttributeGuid("newWaiter");
        }

        // NOTE used for materializing the entity by ORM
        private DeletedPrintedItems()
        {
        }
    }

    /// <summary>
    /// Carries the same order-level attributes as DeletedPrintedItems, except employee and
    /// operationWithWriteoff.
    /// </summary>
    public sealed class DeletedNewItems : DishesEvent, IDishesGroup, IOrdersGroup
    {
        public const string EventType = "deletedNewItems";

        private readonly decimal? rowCount;
        private readonly string reason;
        private readonly string comment;
        private readonly int? orderNum;
        private readonly decimal? sum;
        private readonly Guid? waiter;
        private readonly int? percent;
        private readonly Guid? newWaiter;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            // Uses the same key pattern as the other events, giving "EventType_deletedNewItems".
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public decimal? RowCount { get { return rowCount; } }
        public string Reason { get { return reason; } }
        public string Comment { get { return comment; } }
        public int? OrderNum { get { return orderNum; } }
        public decimal? Sum { get { return sum; } }
        public Guid? Waiter { get { return waiter; } }
        public int? Percent { get { return percent; } }
        public Guid? NewWaiter { get { return newWaiter; } }

        /// <summary>
        /// Reads eight attributes after the base constructors; employee and write-off attributes
        /// are not read here, so this type keeps no such values.
        /// </summary>
        public DeletedNewItems(UserEvent userEvent) : base(userEvent)
        {
            rowCount = userEvent.GetAttributeDecimal("rowCount");
            reason = userEvent.GetAttributeString("reason");
            comment = userEvent.GetAttributeString("comment");
            orderNum = userEvent.GetAttributeInt("orderNum");
            sum = userEvent.GetAttributeDecimal("sum");
            waiter = userEvent.GetAttributeGuid("waiter");
            percent = userEvent.GetAttributeInt("percent");
            newWaiter = userEvent.GetAttributeGuid("newWaiter");
        }

        // NOTE used for materializing the entity by ORM
        private DeletedNewItems()
        {
        }
    }

    /// <summary>
    /// Adds the price list document name and the price before it was applied to the shared dish-row
    /// attributes.
    /// </summary>
    public sealed class InactivePriceListDocumentApplied : DishesEvent, IDishesGroup, IOrdersGroup
    {
        public const string EventType = "inactivePriceListDocumentApplied";

        private readonly string inactivePriceListDocumentName;
        private readonly decimal? priceBefore;
        private readonly decimal? rowCount;
        private readonly string reason;
        private readonly string comment;
        private readonly int? orderNum;
        private readonly decimal? sum;
        private readonly Guid? waiter;
        private readonly int? percent;
        private readonly Guid? newWaiter;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public string InactivePriceListDocumentName { get { return inactivePriceListDocumentName; } }
        public decimal? PriceBefore { get { return priceBefore; } }
        public decimal? RowCount { get { return rowCount; } }
        public string Reason { get { return reason; } }
        public string Comment { get { return comment; } }
        public int? OrderNum { get { return orderNum; } }
        public decimal? Sum { get { return sum; } }
        public Guid? Waiter { get { return waiter; } }
        public int? Percent { get { return percent; } }
        public Guid? NewWaiter { get { return newWaiter; } }

        /// <summary>
        /// Reads inactivePriceListDocumentName and priceBefore first, then the eight attributes
        /// shared with DeletedNewItems, in the same order.
        /// </summary>
        public InactivePriceListDocumentApplied(UserEvent userEvent) : base(userEvent)
        {
            inactivePriceListDocumentName = userEvent.GetAttributeString("inactivePriceListDocumentName");
            priceBefore = userEvent.GetAttributeDecimal("priceBefore");
            rowCount = userEvent.GetAttributeDecimal("rowCount");
            reason = userEvent.GetAttributeString("reason");
            comment = userEvent.GetAttributeString("comment");
            orderNum = userEvent.GetAttributeInt("orderNum");
            sum = userEvent.GetAttributeDecimal("sum");
            waiter = userEvent.GetAttributeGuid("waiter");
            percent = userEvent.GetAttributeInt("percent");
            newWaiter = userEvent.GetAttributeGuid("newWaiter");
        }

        // NOTE used for materializing the entity by ORM
        private InactivePriceListDocumentApplied()
        {
        }
    }
}
