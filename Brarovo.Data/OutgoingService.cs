/*
 * Outgoing service document, a BaseService that adds an optional debit account, nullable automatic
 * and editable flags, a session id, a register number and an order id. Its constructors only
 * forward to BaseService, so all of these start empty or at their defaults until set.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using System.Data.Linq.Mapping;
using System;

namespace Brarovo.Data 
{
    /// <summary>
    /// Расходная накладная-услуга.
    /// </summary>
    [DataClass("OutgoingService")]
    public class OutgoingService : BaseService, PartiallyProcessableDocument, ManualOrAutomaticDocument
    {
        /// <summary>
        /// Unlike the credit account of IncomingService, this one has no null check and is not
        /// taken by any constructor.
        /// </summary>
        private Account revenueDebitAccount;
        /// <summary>
        /// Starts false and may later be set to null, true or false.
        /// </summary>
        [HasDefaultValue]
        private bool? isAutomatic = false;
        /// <summary>
        /// Starts true and is likewise nullable.
        /// </summary>
        [HasDefaultValue]
        private bool? editable = true;
        /// <summary>
        /// Session, register number and order id all stay null until assigned.
        /// </summary>
        private Guid? sessionId;
        private string registerNumber;
        private Guid? orderId;

        protected OutgoingService()
        {
        }

        public OutgoingService(Guid id, DateTime dateIncoming,
            string documentNumber, DocumentStatus status,
            User supplier)
            : base(id, dateIncoming, documentNumber, status, supplier)
        {
        }

        public OutgoingService(Guid id, DateTime dateIncoming,
            string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        /** Счет расхода */
        public Account RevenueDebitAccount 
        {
            get { return revenueDebitAccount; }
            set { revenueDebitAccount = value; }
        }

        /** Сессия */
        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        public bool? IsAutomatic 
        {
            get { return isAutomatic; }
            set { isAutomatic = value; }
        }

        public bool? Editable
        {
            get { return editable; }
            set { editable = value; }
        }
        
        public string RegisterNumber
        {
            get { return registerNumber; }
            set { registerNumber = value; }
        }

        /// <summary>
        /// Заказ
        /// </summary>
        public Guid? OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }
    }
}
