/*
 * Data class holding order-taking settings: three switches, a default payment type, the pay-in and
 * pay-out types, and whether the order sum is shown. It has no identifier and no base class, and
 * its parameterless constructor is public and carries no RPC warning. Every property reads and
 * writes its field directly, so null references and any combination of flags are accepted.
 */
namespace Brarovo.Data {
    
    
    /// <summary>
    /// Class defines order settings for order manager.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("OrdermanSettings")]
    public class OrdermanSettings {
        
        /// <summary>
        /// ordermanEnabled, paymentEnabled and fiscalMode all start false.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool ordermanEnabled;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool paymentEnabled;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool fiscalMode;
        
        /// <summary>
        /// Null after the parameterless constructor; only the three-argument constructor or the
        /// property sets it.
        /// </summary>
        private Brarovo.Data.PaymentType defaultPaymentType;
        
        /// <summary>
        /// payInType and payOutType share the PayInOutType type, so the code does not stop the same
        /// instance being used for both.
        /// </summary>
        private Brarovo.Data.PayInOutType payInType;
        
        private Brarovo.Data.PayInOutType payOutType;
        
        /// <summary>
        /// This is the one flag in the class that starts true.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool showOrderSum = true;
        
        /// <summary>
        /// Leaves the three references null and keeps the flags at their initial values.
        /// </summary>
        public OrdermanSettings() {
        }
        
        /// <summary>
        /// Stores the three references as given, without null checks; the flags keep their initial
        /// values.
        /// </summary>
        public OrdermanSettings(Brarovo.Data.PaymentType defaultPaymentType, Brarovo.Data.PayInOutType payInType, Brarovo.Data.PayInOutType payOutType) {
            this.defaultPaymentType = defaultPaymentType;
            this.payInType = payInType;
            this.payOutType = payOutType;
        }
        
        /// <summary>
        /// Determines if order system is enabled.
        /// </summary>
        public bool OrdermanEnabled {
            get {
                return this.ordermanEnabled;
            }
            set {
                this.ordermanEnabled = value;
            }
        }
        
        /// <summary>
        /// Determines if payment is enabled.
        /// </summary>
        public bool PaymentEnabled {
            get {
                return this.paymentEnabled;
            }
            set {
                this.paymentEnabled = value;
            }
        }
        
        /// <summary>
        /// Determines if fiscal mode is on.
        /// </summary>
        public bool FiscalMode {
            get {
                return this.fiscalMode;
            }
            set {
                this.fiscalMode = value;
            }
        }
        
        /// <summary>
        /// Default payment type.
        /// </summary>
        public Brarovo.Data.PaymentType DefaultPaymentType {
            get {
                return this.defaultPaymentType;
            }
            set {
                this.defaultPaymentType = value;
            }
        }
        
        /// <summary>
        /// Pay-in type.
        /// </summary>
        public Brarovo.Data.PayInOutType PayInType {
            get {
                return this.payInType;
            }
            set {
                this.payInType = value;
            }
        }
        
        /// <summary>
        /// Pay-out type.
        /// </summary>
        public Brarovo.Data.PayInOutType PayOutType {
            get {
                return this.payOutType;
            }
            set {
                this.payOutType = value;
            }
        }

        /// <summary>
        /// Reads and writes showOrderSum, which starts true.
        /// </summary>
        public bool ShowOrderSum
        {
            get { return showOrderSum; }
            set { showOrderSum = value; }
        }
    }
}
