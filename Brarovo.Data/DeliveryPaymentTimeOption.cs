/*
 * Defines the two moments a delivery can be paid as singleton objects. Each pairs its string code
 * with a localization key. Parse maps a code back to the shared instance, so a value read from
 * text is the same object as the static field.
 */
using System;
using Brarovo.Presentation.UI.Common.Xaml;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "DeliveryPaymentTimeOption" )]
    [EnumClass]
    public class DeliveryPaymentTimeOption: LocalizableName< DeliveryPaymentTimeOption > {
        public static readonly DeliveryPaymentTimeOption AT_DELIVERY_SEND = new DeliveryPaymentTimeOption( "AT_DELIVERY_SEND" );
        public static readonly DeliveryPaymentTimeOption AT_DELIVERY_CLOSE = new DeliveryPaymentTimeOption( "AT_DELIVERY_CLOSE" );

        private DeliveryPaymentTimeOption( string value ) {
            __value = value;
            // For example, AT_DELIVERY_CLOSE gives the key
            // "DELIVERYPAYMENTTIMEOPTION_NAME_AT_DELIVERY_CLOSE".
            __nameResId = "DELIVERYPAYMENTTIMEOPTION_NAME_" + value;
        }
        
        public static DeliveryPaymentTimeOption Parse( string value ) {
            switch( value ) {
                case "AT_DELIVERY_SEND":
                    return AT_DELIVERY_SEND;
                case "AT_DELIVERY_CLOSE":
                    return AT_DELIVERY_CLOSE;
                default:
                    // Any other code, including null or a different letter case, is rejected
                    // rather than mapped to a default.
                    throw new ArgumentException( "Undefined enum constant:" + value );
            }
        }
        
        public static DeliveryPaymentTimeOption[] VALUES {
            // A fresh array is built on every read, so a caller can modify it without affecting
            // later reads.
            get { return new DeliveryPaymentTimeOption[] { AT_DELIVERY_SEND, AT_DELIVERY_CLOSE }; }
        }

        public string _Value {
            get { return __value; }
        }
        
        public override string NameResId {
            get { return __nameResId; }
        }
        private readonly string __value;

        private readonly string __nameResId;
    }
}
