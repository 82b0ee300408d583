using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// A class defines credit payment type.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("CreditPaymentType")]
    public class CreditPaymentType : Brarovo.Data.PaymentType {
        
        /// <summary>
        /// The credit flags start false; only ForClients defaults to true.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool forEmploeeys;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool forSuppliers;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool authByCounteragent;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool authByEmployee;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool useInDeliveryForCounteragents;
        
        /// <summary>
        /// Not marked NotNull, so a credit type may have no document processor, and nothing rejects
        /// null here.
        /// </summary>
        private Brarovo.Data.DocumentProcessor documentProcessor;
        
        /// <summary>
        /// Free text stored without validation; null or empty is allowed.
        /// </summary>
        private string deliveryNumberTemplate;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool deliveryNumberIsSuffix;
        
        /// <summary>
        /// Defaults to true, so a new credit type is open to guests unless this is switched off.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool forClients = true;
        
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public CreditPaymentType() {
        }
        
        public CreditPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, Brarovo.Data.DocumentProcessor documentProcessor, string deliveryNumberTemplate) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType) {
            this.documentProcessor = documentProcessor;
            this.deliveryNumberTemplate = deliveryNumberTemplate;
        }
        
        /// <summary>
        /// The short form leaves the document processor and template null and the flags at their
        /// defaults.
        /// </summary>
        public CreditPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup) : 
                base(id, name, paymentGroup) {
        }
        
        /// <summary>
        /// True if this payment type is intended for operations with employees.
        /// </summary>
        public bool ForEmploeeys {
            get {
                return this.forEmploeeys;
            }
            set {
                this.forEmploeeys = value;
            }
        }
        
        /// <summary>
        /// True if this payment type is intended for operations with guests (internal clients).
        /// </summary>
        public bool ForClients {
            get {
                return this.forClients;
            }
            set {
                this.forClients = value;
            }
        }
        
        /// <summary>
        /// True if this payment type is intended for operations with supplier (external clients).
        /// </summary>
        public bool ForSuppliers {
            get {
                return this.forSuppliers;
            }
            set {
                this.forSuppliers = value;
            }
        }
        
        /// <summary>
        /// True if this payment type is for bail credit.
        /// </summary>
        public bool AuthByCounteragent {
            get {
                return this.authByCounteragent;
            }
            set {
                this.authByCounteragent = value;
            }
        }
        
        /// <summary>
        /// True if this payment type is for bail credit.
        /// </summary>
        public bool AuthByEmployee {
            get {
                return this.authByEmployee;
            }
            set {
                this.authByEmployee = value;
            }
        }
        
        /// <summary>
        /// True, if employee credit can be used in delivery order.
        /// </summary>
        public bool UseInDeliveryForCounteragents {
            get {
                return this.useInDeliveryForCounteragents;
            }
            set {
                this.useInDeliveryForCounteragents = value;
            }
        }
        
        /// <summary>
        /// Document processor which is used by the credit.
        /// </summary>
        public Brarovo.Data.DocumentProcessor DocumentProcessor {
            get {
                return this.documentProcessor;
            }
            set {
                this.documentProcessor = value;
            }
        }
        
        /// <summary>
        /// Template of delivery number. It can contain the following template wildcards: COUNTER - delivery number counter value; MONTHNAME - month name; MONTHNUM - num of month; MONTHNAMEPLUSTWO - short month name with english one plus 2
        /// </summary>
        public string DeliveryNumberTemplate {
            get {
                return this.deliveryNumberTemplate;
            }
            set {
                this.deliveryNumberTemplate = value;
            }
        }
        
        /// <summary>
        /// True if document number is suffix, otherwise - false.
        /// </summary>
        public bool DeliveryNumberIsSuffix {
            get {
                return this.deliveryNumberIsSuffix;
            }
            set {
                this.deliveryNumberIsSuffix = value;
            }
        }
    }
}
