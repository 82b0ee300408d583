/*
 * Data class for a cash payment type that adds one optional currency rate to the PaymentType
 * fields. The rate is set by the full constructor or by the property. It stays null when the short
 * constructor or the RPC constructor is used, and nothing here validates it or applies it.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// A class defines cash payment type.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("CashPaymentType")]
    public class CashPaymentType : Brarovo.Data.PaymentType {
        
        /// <summary>
        /// Null means no rate was given. There is no range check, so zero or negative values are
        /// stored exactly as passed.
        /// </summary>
        private System.Nullable<decimal> currencyRate;
        
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public CashPaymentType() {
        }
        
        public CashPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, System.Nullable<decimal> currencyRate) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType) {
            // The value is stored unchecked; null is allowed.
            this.currencyRate = currencyRate;
        }
        
        /// <summary>
        /// This short form leaves currencyRate null.
        /// </summary>
        public CashPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup) : 
                base(id, name, paymentGroup) {
        }
        
        /// <summary>
        /// Currency rate.
        /// </summary>
        public System.Nullable<decimal> CurrencyRate {
            get {
                return this.currencyRate;
            }
            set {
                this.currencyRate = value;
            }
        }
    }
}
