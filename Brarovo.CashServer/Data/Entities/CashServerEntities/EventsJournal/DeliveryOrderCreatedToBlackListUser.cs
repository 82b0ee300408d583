/*
 * Journal event for a delivery order created for a customer on a black list, flattened into
 * readonly scalar fields. CommonEvent first reads date, user, terminal, session and sessionId and
 * assigns a new Guid. The constructor then copies twenty-three delivery attributes, one per field,
 * each with the typed getter that matches the field type. Courier, operator, terminal, customer
 * and items are kept as strings, not Guids. DisplayName maps the EventType constant to a localized
 * name, and the parameterless constructor serves the ORM.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    /// <summary>
    /// Derives directly from CommonEvent, not from OrderEvent, so order fields such as orderNum or
    /// sum are not present.
    /// </summary>
    public sealed class DeliveryOrderCreatedToBlackListUser : CommonEvent, IBraratroDelivery
    {
        public const string EventType = "deliveryOrderCreatedToBlackListUser";

        private readonly string blackListReason;
        private readonly string deliveryNumber;
        private readonly DateTime? deliveryDate;
        private readonly bool? deliveryIsSelfService;
        private readonly string deliveryAddress;
        /// <summary>
        /// modifyDeliveryTerminal and deliveryTerminal are separate string attributes; both are
        /// read, and neither replaces the other.
        /// </summary>
        private readonly string modifyDeliveryTerminal;
        private readonly string deliveryCustomer;
        private readonly string deliveryStatus;
        private readonly DateTime? deliveryActualTime;
        private readonly DateTime? deliveryCloseTime;
        private readonly string deliveryCourier;
        private readonly string deliveryEcsCourier;
        private readonly string deliveryOperator;
        private readonly string deliveryTerminal;
        private readonly string deliveryComment;
        /// <summary>
        /// The items are a single string; no per-item structure is parsed here.
        /// </summary>
        private readonly string deliveryItems;
        private readonly decimal? deliverySum;
        /// <summary>
        /// deliveryHasProblem is a nullable bool read separately from the problem comment text, and
        /// this type does not tie one to the other.
        /// </summary>
        private readonly bool? deliveryHasProblem;
        private readonly string deliveryProblemComment;
        private readonly string deliveryCancelCause;
        private readonly string deliveryCancelComment;
        private readonly int? deliveryPersonsCount;
        private readonly string deliverySourceKey;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            // With EventType the key is "EventType_deliveryOrderCreatedToBlackListUser";
            // GetLocalName resolves it each time the property is read.
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public string BlackListReason { get { return blackListReason; } }
        public string DeliveryNumber { get { return deliveryNumber; } }
        public DateTime? DeliveryDate { get { return deliveryDate; } }
        public bool? DeliveryIsSelfService { get { return deliveryIsSelfService; } }
        public string DeliveryAddress { get { return deliveryAddress; } }
        public string ModifyDeliveryTerminal { get { return modifyDeliveryTerminal; } }
        public string DeliveryCustomer { get { return deliveryCustomer; } }
        public string DeliveryStatus { get { return deliveryStatus; } }
        public DateTime? DeliveryActualTime { get { return deliveryActualTime; } }
        public DateTime? DeliveryCloseTime { get { return deliveryCloseTime; } }
        public string DeliveryCourier { get { return deliveryCourier; } }
        public string DeliveryEcsCourier { get { return deliveryEcsCourier; } }
        public string DeliveryOperator { get { return deliveryOperator; } }
        public string DeliveryTerminal { get { return deliveryTerminal; } }
        public string DeliveryComment { get { return deliveryComment; } }
        public string DeliveryItems { get { return deliveryItems; } }
        public decimal? DeliverySum { get { return deliverySum; } }
        public bool? DeliveryHasProblem { get { return deliveryHasProblem; } }
        public string DeliveryProblemComment { get { return deliveryProblemComment; } }
        public string DeliveryCancelCause { get { return deliveryCancelCause; } }
        public string DeliveryCancelComment { get { return deliveryCancelComment; } }
        public int? DeliveryPersonsCount { get { return deliveryPersonsCount; } }
        public string DeliverySourceKey { get { return deliverySourceKey; } }

        /// <summary>
        /// Reads run in declaration order after the base constructor; the key for each field equals
        /// the field name, so renaming only one side breaks the match.
        /// </summary>
        public DeliveryOrderCreatedToBlackListUser(UserEvent userEvent) : base(userEvent)
        {
            blackListReason = userEvent.GetAttributeString("blackListReason");
            deliveryNumber = userEvent.GetAttributeString("deliveryNumber");
            // Dates use GetAttributeDateTime, flags use GetAttributeBoolean, the sum uses
            // GetAttributeDecimal and the persons count uses GetAttributeInt; switching the getter
            // for a key would change how its value is read.
            deliveryDate = userEvent.GetAttributeDateTime("deliveryDate");
            deliveryIsSelfService = userEvent.GetAttributeBoolean("deliveryIsSelfService");
            deliveryAddress = userEvent.GetAttributeString("deliveryAddress");
            modifyDeliveryTerminal = userEvent.GetAttributeString("modifyDeliveryTerminal");
            deliveryCustomer = userEvent.GetAttributeString("deliveryCustomer");
            deliveryStatus = userEvent.GetAttributeString("deliveryStatus");
            deliveryActualTime = userEvent.GetAttributeDateTime("deliveryActualTime");
            deliveryCloseTime = userEvent.GetAttributeDateTime("deliveryCloseTime");
            deliveryCourier = userEvent.GetAttributeString("deliveryCourier");
            deliveryEcsCourier = userEvent.GetAttributeString("deliveryEcsCourier");
            deliveryOperator = userEvent.GetAttributeString("deliveryOperator");
            deliveryTerminal = userEvent.GetAttributeString("deliveryTerminal");
            deliveryComment = userEvent.GetAttributeString("deliveryComment");
            deliveryItems = userEvent.GetAttributeString("deliveryItems");
            deliverySum = userEvent.GetAttributeDecimal("deliverySum");
            deliveryHasProblem = userEvent.GetAttributeBoolean("deliveryHasProblem");
            deliveryProblemComment = userEvent.GetAttributeString("deliveryProblemComment");
            deliveryCancelCause = userEvent.GetAttributeString("deliveryCancelCause");
            deliveryCancelComment = userEvent.GetAttributeString("deliveryCancelComment");
            deliveryPersonsCount = userEvent.GetAttributeInt("deliveryPersonsCount");
            deliverySourceKey = userEvent.GetAttributeString("deliverySourceKey");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private DeliveryOrderCreatedToBlackListUser()
        {
        }

        #endregion
    }
}
