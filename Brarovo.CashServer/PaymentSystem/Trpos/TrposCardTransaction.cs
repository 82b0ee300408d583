/*
 * Persists a card transaction row in the FrontDataTransaction table with extra nullable columns
 * for the ECR number, ECR receipt number, invoice number, RRN, issuer name and card number. Both
 * constructors set EventCode to Code, and the argument constructor passes the date, payment
 * system, type, session and sum to the base. WriteFields copies the base fields and then these
 * values into a Brarovo.Data.TrposCardTransaction. ConvertTo runs WriteFields on a fresh instance
 * and returns it.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem.Trpos {
    [Table("FrontDataTransaction")]
    public sealed class TrposCardTransaction : Data.CardTransaction {
        internal new const string Code = "TrposCT";

        private int? ecrNumber;
        private int? ecrReceiptNumber;
        private int? invoiceNumber;
        private string rrn;
        private string issuerName;
        private string cardNumber;

        /// <summary>
        /// The int? columns map SQL NULL to null, so an absent ECR number stays distinct from zero.
        /// </summary>
        [Column(Name = "trEcrNumber", CanBeNull = true)]
        public int? EcrNumber
        {
            get { return ecrNumber; }
            set { ecrNumber = value; }
        }

        [Column(Name = "trEcrReceiptNumber", CanBeNull = true)]
        public int? EcrReceiptNumber
        {
            get { return ecrReceiptNumber; }
            set { ecrReceiptNumber = value; }
        }

        [Column(Name = "trInvoiceNumber", CanBeNull = true)]
        public int? InvoiceNumber
        {
            get { return invoiceNumber; }
            set { invoiceNumber = value; }
        }

        [Column(Name = "trRRN", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string trRRN
        {
            get { return rrn; }
            set { rrn = value; }
        }

        [Column(Name = "trIssuerName", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string IssuerName
        {
            get { return issuerName; }
            set { issuerName = value; }
        }

        [Column(Name = "trCardNumber", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string TrCardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        public TrposCardTransaction() {
            EventCode = Code;
        }

        public TrposCardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId, decimal? sum)
            : base(date, paymentSystem, type, sessionId, sum) { EventCode = Code; }

        /// <summary>
        /// Calls base.WriteFields first to fill the common event fields, then adds the
        /// class-specific ones. The cast throws InvalidCastException if destination is any other
        /// BrarovoEvent type.
        /// </summary>
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination) {
            base.WriteFields(destination);
            Brarovo.Data.TrposCardTransaction rmsTrposTransaction = (Brarovo.Data.TrposCardTransaction)destination;

            rmsTrposTransaction.EcrNumber = ecrNumber;
            rmsTrposTransaction.EcrReceiptNumber = ecrReceiptNumber;
            rmsTrposTransaction.InvoiceNumber = invoiceNumber;
            rmsTrposTransaction.Rrn = rrn;
            rmsTrposTransaction.IssuerName = issuerName;
        }

        /// <summary>
        /// Returns a new data-layer object on each call, so later changes to this transaction's
        /// fields do not reach it.
        /// </summary>
        public Brarovo.Data.TrposCardTransaction ConvertTo() {
            var t = new Brarovo.Data.TrposCardTransaction();
            WriteFields(t);
            return t;
        }
    }
}
