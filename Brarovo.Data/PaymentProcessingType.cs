using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Possible payment processing types.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PaymentProcessingType")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class PaymentProcessingType : Brarovo.Common.Localization.LocalizableName<PaymentProcessingType> {
        
        /// <summary>
        /// External processing: no transactions in the system, everything is rolled on a driver from the outside.
        /// </summary>
        public static readonly PaymentProcessingType EXTERNAL = new PaymentProcessingType("EXTERNAL");
        
        /// <summary>
        /// Internal processing: all the business logic system carries out. Can not be processed outside of the system.
        /// </summary>
        public static readonly PaymentProcessingType INTERNAL = new PaymentProcessingType("INTERNAL");
        
        /// <summary>
        /// Allowed to process in different modes.
        /// </summary>
        public static readonly PaymentProcessingType BOTH = new PaymentProcessingType("BOTH");
        
        private readonly string __value;
        
        private readonly string __nameResId;
        
        /// <summary>
        /// Private, so the three statics are the only instances.
        /// </summary>
        private PaymentProcessingType(string __value) {
            this.__value = __value;
            // For example, BOTH gives "PAYMENTPROCESSINGTYPE_NAME_BOTH".
            this.__nameResId = ("PAYMENTPROCESSINGTYPE_NAME_" + __value);
        }
        
        /// <summary>
        /// Get item by its name
        /// </summary>
        public static PaymentProcessingType Parse(string value) {
            // Case-sensitive. Null or unknown names throw ArgumentException.
            switch (value) {
                case "EXTERNAL":
                    return EXTERNAL;
                case "INTERNAL":
                    return INTERNAL;
                case "BOTH":
                    return BOTH;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// All possible values
        /// </summary>
        public static PaymentProcessingType[] VALUES {
            get {
                // A new array is returned on every call.
                return new PaymentProcessingType[] {
                        EXTERNAL,
                        INTERNAL,
                        BOTH};
            }
        }
        
        /// <summary>
        /// Value used in OLAP
        /// </summary>
        public string _Value {
            get {
                return this.__value;
            }
        }
        
        public override string NameResId {
            get {
                return this.__nameResId;
            }
        }
    }
}
