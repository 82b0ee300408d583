/*
 * Root entity describing a payment method. It holds a localizable name from its base, a short
 * name, and six flags: system, cash, non-cash, prepay, postpay and consideration. The full
 * constructor sets all of them; the short constructor and the protected parameterless one leave
 * shortName null and every flag false. No property checks its value, and nothing here makes the
 * flags exclude each other, so cash and nonCash, or prepay and postpay, may both be true.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Payment method: refers to the payment transaction before or after delivery
    /// </summary>
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("PaymentMethod")]
    public class PaymentMethod : Brarovo.Data.LocalizableNamePersistedEntity {
        
        /// <summary>
        /// Stored as given, with no check for null or empty values.
        /// </summary>
        private string shortName;
        
        /// <summary>
        /// A plain flag; the setters in this class accept changes whatever its value.
        /// </summary>
        private bool system;
        
        private bool cash;
        
        private bool nonCash;
        
        private bool prepay;
        
        private bool postpay;
        
        private bool consideration;
        
        /// <summary>
        /// Protected, so outside code must use one of the public constructors.
        /// </summary>
        protected PaymentMethod() {
        }
        
        /// <summary>
        /// id and name go to the base; each remaining argument is stored as given.
        /// </summary>
        public PaymentMethod(System.Guid id, Brarovo.Data.LocalizableValue name, string shortName, bool system, bool cash, bool nonCash, bool prepay, bool postpay, bool consideration) : 
                base(id, name) {
            this.shortName = shortName;
            this.system = system;
            this.cash = cash;
            this.nonCash = nonCash;
            this.prepay = prepay;
            this.postpay = postpay;
            this.consideration = consideration;
        }
        
        /// <summary>
        /// Leaves shortName null and all six flags false.
        /// </summary>
        public PaymentMethod(System.Guid id, Brarovo.Data.LocalizableValue name) : 
                base(id, name) {
        }
        
        /// <summary>
        /// Short name (zero value for deleted items)
        /// </summary>
        public string ShortName {
            get {
                return this.shortName;
            }
            set {
                this.shortName = value;
            }
        }
        
        /// <summary>
        /// Non-modifiable
        /// </summary>
        public bool System {
            get {
                return this.system;
            }
            set {
                this.system = value;
            }
        }
        
        /// <summary>
        /// Cash-choice 
        /// </summary>
        public bool Cash {
            get {
                return this.cash;
            }
            set {
                this.cash = value;
            }
        }
        
        /// <summary>
        /// Non-cash option
        /// </summary>
        public bool NonCash {
            get {
                return this.nonCash;
            }
            set {
                this.nonCash = value;
            }
        }
        
        /// <summary>
        /// Prepaid option
        /// </summary>
        public bool Prepay {
            get {
                return this.prepay;
            }
            set {
                this.prepay = value;
            }
        }
        
        /// <summary>
        /// Postpay option
        /// </summary>
        public bool Postpay {
            get {
                return this.postpay;
            }
            set {
                this.postpay = value;
            }
        }
        
        /// <summary>
        /// Payment method reports about non-cash option
        /// </summary>
        public bool Consideration {
            // Read and written without checks, like the other five flags.
            get {
                return this.consideration;
            }
            set {
                this.consideration = value;
            }
        }
    }
}
