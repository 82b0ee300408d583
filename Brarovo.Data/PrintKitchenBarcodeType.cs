/*
 * A closed set of three kitchen barcode print options, NEVER, PER_DISH and PER_CHEQUE. The private
 * constructor means the static fields are the only instances this code makes. Parse turns a stored
 * string into one of them, _Value turns it back, and NameResId builds a localization key for the
 * LocalizableName base.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [EnumClass]
    [DataClass("PrintKitchenBarcodeType")]
    public class PrintKitchenBarcodeType : LocalizableName<PrintKitchenBarcodeType> {
        private readonly string __value;
        private readonly string __nameResId;

        private PrintKitchenBarcodeType( string __value ) {
            this.__value = __value;
            // For example, PER_DISH gives "PRINTKITCHENBARCODETYPE_NAME_PER_DISH".
            this.__nameResId = "PRINTKITCHENBARCODETYPE_NAME_" + __value;
        }
        /// <summary>
        /// The match is ordinal and case-sensitive, so unknown strings and null throw
        /// ArgumentException naming the value.
        /// </summary>
        public static PrintKitchenBarcodeType Parse( string value ) {
            switch ( value ) {
                case "NEVER":
                    return NEVER;
                case "PER_DISH":
                    return PER_DISH;
                case "PER_CHEQUE":
                    return PER_CHEQUE;
                default:
                    throw new System.ArgumentException( "Undefined enum constant:" + value );
            }
        }
        /// <summary>
        /// A new array is allocated on each call, in declaration order.
        /// </summary>
        public static PrintKitchenBarcodeType[] VALUES {
            get {
                return new PrintKitchenBarcodeType[] { NEVER, PER_DISH, PER_CHEQUE };
            }
        }
        public static readonly PrintKitchenBarcodeType NEVER = new PrintKitchenBarcodeType( "NEVER" );
        public static readonly PrintKitchenBarcodeType PER_DISH = new PrintKitchenBarcodeType( "PER_DISH" );
        public static readonly PrintKitchenBarcodeType PER_CHEQUE = new PrintKitchenBarcodeType( "PER_CHEQUE" );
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
