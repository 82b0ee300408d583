/*
 * Data class for a non-cash payment type that also carries an account for cash receipts, marked
 * NotNull for the data framework. Both public constructors take that account and store it without
 * a null check. The property setter, by contrast, rejects null with ArgumentNullException, so the
 * NotNull rule is enforced only on later assignment. The short constructor passes no payment
 * system to the base, so PaymentSystem stays null there.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// A class defines payment type which is used with external api.
    /// Account for receipt can be configured for this base payment type.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ExternalApiPaymentType")]
    public class ExternalApiPaymentType : Brarovo.Data.NonCashPaymentType {
        
        /// <summary>
        /// Marked NotNull. The setter keeps that rule; the constructors rely on callers passing a
        /// value.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.Account cashReceiptAccount;
        
        /// <summary>
        /// Leaves cashReceiptAccount null, so the NotNull rule holds only once the property is
        /// assigned.
        /// </summary>
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public ExternalApiPaymentType() {
        }
        
        /// <summary>
        /// The payment system goes to the NonCashPaymentType constructor; only the account is
        /// stored here.
        /// </summary>
        public ExternalApiPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, Brarovo.Data.PaymentSystem paymentSystem, Brarovo.Data.Account cashReceiptAccount) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType, paymentSystem) {
            this.cashReceiptAccount = cashReceiptAccount;
        }
        
        /// <summary>
        /// The account is stored here, but paymentSystem is left null by this base constructor.
        /// </summary>
        public ExternalApiPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.Account cashReceiptAccount) : 
                base(id, name, paymentGroup) {
            this.cashReceiptAccount = cashReceiptAccount;
        }
        
        /// <summary>
        /// Account for cash receipt.
        /// </summary>
        public Brarovo.Data.Account CashReceiptAccount {
            get {
                return this.cashReceiptAccount;
            }
            set {
                // Throws before assigning, so the previous account is kept when null is passed.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.cashReceiptAccount = value;
            }
        }
    }
}
