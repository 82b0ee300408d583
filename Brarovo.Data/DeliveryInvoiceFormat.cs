/*
 * Models invoice formats as a closed set of singleton objects rather than a C# enum. Each instance
 * carries its string code, which Parse and _Value use, and a localization resource key built from
 * that code. The private constructor means A4 and ROLL are the only instances.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Presentation.UI.Common.Xaml;

namespace Brarovo.Data {
    [DataClass( "DeliveryInvoiceFormat" )]
    [EnumClass]
    public class DeliveryInvoiceFormat: LocalizableName< DeliveryInvoiceFormat > {
        public static readonly DeliveryInvoiceFormat A4 = new DeliveryInvoiceFormat( "A4" );
        public static readonly DeliveryInvoiceFormat ROLL = new DeliveryInvoiceFormat( "ROLL" );

        private DeliveryInvoiceFormat( string value ) {
            __value = value;
            // The key is the prefix plus the code, so ROLL yields
            // "DELIVERYINVOICEFORMAT_NAME_ROLL".
            __nameResId = "DELIVERYINVOICEFORMAT_NAME_" + value;
        }
        
        public static DeliveryInvoiceFormat Parse( string value ) {
            switch( value ) {
                case "A4":
                    return A4;
                case "ROLL":
                    return ROLL;
                default:
                    // Matching is exact and case-sensitive, so "a4" or null lands here.
                    throw new ArgumentException( "Undefined enum constant:" + value );
            }
        }
        
        public static DeliveryInvoiceFormat[] VALUES {
            get { return new DeliveryInvoiceFormat[] { A4, ROLL }; }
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
