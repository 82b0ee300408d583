/*
 * One row of payment history, holding an optional document id, date, transaction type and document
 * number. The public constructor sets all four together, and each can be changed later through its
 * setter. It has no base class and does not override equality, so two rows with equal values are
 * still distinct objects.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PaymentHistoryItem"), PublicAPI]
    public class PaymentHistoryItem
    {
        private Guid? documentId;
        
        private DateTime? date;
        
        private TransactionType transactionType;
        
        /// <summary>
        /// Nullable int, independent of documentId; either one can be null without the other.
        /// </summary>
        private int? documentNumber;

        protected PaymentHistoryItem()
        {
        }

        public PaymentHistoryItem(Guid? documentId, DateTime? date, TransactionType transactionType,
            int? documentNumber)
        {
            this.documentId = documentId;
            this.date = date;
            this.transactionType = transactionType;
            this.documentNumber = documentNumber;
        }

        public Guid? DocumentId
        {
            get => this.documentId;
            set => this.documentId = value;
        }

        public DateTime? Date
        {
            get => this.date;
            set => this.date = value;
        }

        public TransactionType TransactionType
        {
            get => this.transactionType;
            set => this.transactionType = value;
        }

        public int? DocumentNumber
        {
            get => this.documentNumber;
            set => this.documentNumber = value;
        }
    }
}
