using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Card processing transaction
    /// </summary>
    [DataClass("TrposCardTransaction")]
    public class TrposCardTransaction : CardTransaction
    {
        /// <summary>
        /// All numeric fields are nullable, so a missing value from the terminal stays null instead
        /// of becoming zero.
        /// </summary>
        private int? ecrNumber;
        /// <summary>
        /// ECR number
        /// </summary>
        public int? EcrNumber
        {
            get { return ecrNumber; }
            set { ecrNumber = value; }
        }

        private int? ecrReceiptNumber;
        /// <summary>
        /// ECR receipt index
        /// </summary>
        public int? EcrReceiptNumber
        {
            get { return ecrReceiptNumber; }
            set { ecrReceiptNumber = value; }
        }

        private int? invoiceNumber;
        /// <summary>
        /// Invoice number
        /// </summary>
        public int? InvoiceNumber
        {
            get { return invoiceNumber; }
            set { invoiceNumber = value; }
        }

        /// <summary>
        /// Per the property summary, this is filled only for success, FailedAndDebited or
        /// UnconfirmedFailed, so callers must expect null otherwise.
        /// </summary>
        private string rrn;
        /// <summary>
        /// Processing RRN.
        /// This value will be set if transaction was processed successfully or is in FailedAndDebited or UnconfirmedFailed states.
        /// </summary>
        public string Rrn
        {
            get { return rrn; }
            set { rrn = value; }
        }

        /// <summary>
        /// Despite the field name, this holds the payment system name reported by the terminal.
        /// </summary>
        private string issuerName;
        /// <summary>
        /// Payment system name
        /// </summary>
        public string IssuerName
        {
            get { return issuerName; }
            set { issuerName = value; }
        }


        /// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public TrposCardTransaction()
            : base()
        { }

        /// <summary>
        /// Trpos Card Transaction
        /// </summary>
        /// <param name="id"/>
        /// <param name="department"/>
        /// <param name="date"/>
        /// <param name="paymentSystem"/>
        /// <param name="type"/>
        /// <param name="sum"/>
        /// <param name="executed"/>
        /// <param name="accepted"/>
        /// <param name="verified"/>
        /// <param name="originalTransactionId"/>
        public TrposCardTransaction(Guid id, DepartmentEntity department,
            DateTime date, PaymentSystem paymentSystem, CardTransactionType type,
            decimal? sum, bool? executed, bool? accepted, bool? verified,
            Guid? originalTransactionId)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        { }

        /// <summary>
        /// Trpos Card Transaction
        /// </summary>
        /// <param name="id"/>
        /// <param name="date"/>
        public TrposCardTransaction(Guid id, DateTime date)
            : base (id, date)
        {

        }

    }
}
