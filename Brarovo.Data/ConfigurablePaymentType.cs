using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// A class defines custom payment type. This type can be defined based on other internal payment type using document processor for printing.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("ConfigurablePaymentType")]
    public class ConfigurablePaymentType : Brarovo.Data.PaymentType {
        
        /// <summary>
        /// Both references are NotNull, but only the setters enforce it; the constructors and the
        /// RPC constructor can leave them null.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.PaymentType basePaymentType;
        
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.DocumentProcessor documentProcessor;
        
        /// <summary>
        /// Defaults to one copy. The setter accepts zero or negative counts without a check.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int docCopiesCount = 1;
        
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public ConfigurablePaymentType() {
        }
        
        public ConfigurablePaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, Brarovo.Data.PaymentType basePaymentType, Brarovo.Data.DocumentProcessor documentProcessor) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType) {
            this.basePaymentType = basePaymentType;
            this.documentProcessor = documentProcessor;
        }
        
        /// <summary>
        /// Even the short form needs a base payment type and document processor, because both
        /// fields are NotNull.
        /// </summary>
        public ConfigurablePaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentType basePaymentType, Brarovo.Data.DocumentProcessor documentProcessor) : 
                base(id, name, paymentGroup) {
            this.basePaymentType = basePaymentType;
            this.documentProcessor = documentProcessor;
        }
        
        /// <summary>
        /// Type of payment for which the custom processing processes sales using  processor documents.
        /// </summary>
        public Brarovo.Data.PaymentType BasePaymentType {
            get {
                return this.basePaymentType;
            }
            // Setting the base type to this instance is not prevented, so a chain of base types
            // can loop.
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.basePaymentType = value;
            }
        }
        
        /// <summary>
        /// Document processor which is used by the custom payment type.
        /// </summary>
        public Brarovo.Data.DocumentProcessor DocumentProcessor {
            get {
                return this.documentProcessor;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.documentProcessor = value;
            }
        }
        
        /// <summary>
        /// Count of copies of the document processor on printing.
        /// </summary>
        public int DocCopiesCount {
            get {
                return this.docCopiesCount;
            }
            set {
                this.docCopiesCount = value;
            }
        }
    }
}
