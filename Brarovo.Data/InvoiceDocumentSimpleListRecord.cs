/*
 * Carries a minimal invoice row of id, date, number and counterparty, standing alone without a
 * base class. It serves lists where a full document stub is not needed. Every field is nullable or
 * a reference and none is checked, so any of them, including the id, may be null.
 */
using Brarovo.Framework.Data;
using System;
using Brarovo.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Урезанная строка документа-счета для списков в С#, когда нет смысла создавать полноценные документ-стабы
    /// </summary>
    [DataClassAttribute("InvoiceDocumentSimpleListRecord")]
    public class InvoiceDocumentSimpleListRecord
    {
        private Guid? documentId;
        private DateTime? date;
        private string number;

        private User counterParty;

        /// <summary>
        /// Leaves all four fields null.
        /// </summary>
        protected InvoiceDocumentSimpleListRecord() {}

        /// <summary>
        /// Stores each argument exactly as passed, in the order id, date, number, counterparty.
        /// </summary>
        public InvoiceDocumentSimpleListRecord(Guid? documentId, DateTime? date, string number, User counterParty)
        {
            this.documentId = documentId;
            this.date = date;
            this.number = number;

            this.counterParty = counterParty;
        }

        /// <summary>
        /// ID документа
        /// </summary>
        public Guid? DocumentId
        {
            get
            {
                return documentId;
            }
            set
            {
                documentId = value;
            }
        }

        /// <summary>
        /// Дата создания(поступления) документа
        /// </summary>
        public DateTime? Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        /// <summary>
        /// Номер документа
        /// </summary>
        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        /// <summary>
        /// Контрагент
        /// </summary>
        public User CounterParty
        {
            get
            {
                return counterParty;
            }
            set
            {
                counterParty = value;
            }
        }
    }
}
