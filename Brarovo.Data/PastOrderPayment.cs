/*
 * Data class recording one payment of a past order. It holds the payment type, transaction type,
 * sum, an optional fiscal flag, the source and target accounts with optional counteragents, and
 * optional cashier and auth data. Four references are marked NotNull, and their setters throw
 * ArgumentNullException on null, but neither public constructor checks its arguments. The long
 * constructor sets every field; the short one sets only the five required values and leaves
 * isFiscal, both counteragents, cashier and auth null.
 */
using System;

namespace Brarovo.Data {
    /// <summary>
    /// Registers this class with the data framework under the name PastOrderPayment.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PastOrderPayment")]
    public class PastOrderPayment {
        /// <summary>
        /// paymentType, transactionType, from and to form the NotNull set guarded by their setters.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.PaymentType paymentType;
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.TransactionType transactionType;
        /// <summary>
        /// Starts at zero. There is no sign check, so negative sums are stored as passed.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private decimal sum;
        /// <summary>
        /// Has three states: null when not given (as with the short constructor), otherwise true or
        /// false as passed.
        /// </summary>
        private System.Nullable<bool> isFiscal;
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.Account from;
        /// <summary>
        /// An optional user on the source side; null is allowed.
        /// </summary>
        private Brarovo.Data.User counteragentFrom;
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.Account to;
        /// <summary>
        /// An optional user on the target side; null is allowed.
        /// </summary>
        private Brarovo.Data.User counteragentTo;
        private Brarovo.Data.User cashier;
        private Brarovo.Data.AuthData auth;
        
        /// <summary>
        /// Protected, so outside code must use a public constructor, while derived classes can
        /// still start from empty fields.
        /// </summary>
        protected PastOrderPayment() {
        }
        
        /// <summary>
        /// Assigns every argument as given, nulls included, even for the NotNull fields.
        /// </summary>
        public PastOrderPayment(Brarovo.Data.PaymentType paymentType, Brarovo.Data.TransactionType transactionType, decimal sum, System.Nullable<bool> isFiscal, Brarovo.Data.Account from, Brarovo.Data.User counteragentFrom, Brarovo.Data.Account to, Brarovo.Data.User counteragentTo, Brarovo.Data.User cashier, Brarovo.Data.AuthData auth) {
            this.paymentType = paymentType;
            this.transactionType = transactionType;
            this.sum = sum;
            this.isFiscal = isFiscal;
            this.from = from;
            this.counteragentFrom = counteragentFrom;
            this.to = to;
            this.counteragentTo = counteragentTo;
            this.cashier = cashier;
            this.auth = auth;
        }
        
        /// <summary>
        /// Takes only the required fields; isFiscal, both counteragents, cashier and auth stay
        /// null.
        /// </summary>
        public PastOrderPayment(Brarovo.Data.PaymentType paymentType, Brarovo.Data.TransactionType transactionType, decimal sum, Brarovo.Data.Account from, Brarovo.Data.Account to) {
            this.paymentType = paymentType;
            this.transactionType = transactionType;
            this.sum = sum;
            this.from = from;
            this.to = to;
        }
        
        public Brarovo.Data.PaymentType PaymentType {
            get {
                return this.paymentType;
            }
            set {
                // Null is rejected here only; a constructor can still store null in this field.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.paymentType = value;
            }
        }
        
        public Brarovo.Data.TransactionType TransactionType {
            get {
                return this.transactionType;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.transactionType = value;
            }
        }
        
        /// <summary>
        /// No validation, so any decimal, including zero, is accepted.
        /// </summary>
        public decimal Sum {
            get {
                return this.sum;
            }
            set {
                this.sum = value;
            }
        }
        
        /// <summary>
        /// Reads and writes the three-state flag, where null means not given.
        /// </summary>
        public System.Nullable<bool> IsFiscal {
            get {
                return this.isFiscal;
            }
            set {
                this.isFiscal = value;
            }
        }
        
        public Brarovo.Data.Account From {
            get {
                return this.from;
            }
            set {
                // Throws before assigning, so the previous account is kept when null is passed.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.from = value;
            }
        }
        
        public Brarovo.Data.User CounteragentFrom {
            get {
                return this.counteragentFrom;
            }
            set {
                this.counteragentFrom = value;
            }
        }
        
        public Brarovo.Data.Account To {
            get {
                return this.to;
            }
            set {
                // Same guard as From; the constructors do not apply it.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.to = value;
            }
        }
        
        public Brarovo.Data.User CounteragentTo {
            get {
                return this.counteragentTo;
            }
            set {
                this.counteragentTo = value;
            }
        }
        
        /// <summary>
        /// Optional; it is null when the short constructor is used.
        /// </summary>
        public Brarovo.Data.User Cashier {
            get {
                return this.cashier;
            }
            set {
                this.cashier = value;
            }
        }
        
        /// <summary>
        /// Optional auth data, null when the short constructor is used.
        /// </summary>
        public Brarovo.Data.AuthData Auth {
            get {
                return this.auth;
            }
            set {
                this.auth = value;
            }
        }
    }
}
