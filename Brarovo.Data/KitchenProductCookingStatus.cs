/*
 * Models the kitchen cooking status as a closed set of eight shared instances instead of a C#
 * enum. Because the constructor is private, the static fields below are the only instances this
 * code creates, so comparing them by reference works. Parse maps a stored string back to one of
 * them, _Value gives that string out, and NameResId derives a resource id from it for the
 * LocalizableName base.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [EnumClass]
    [DataClass("KitchenProductCookingStatus")]
    public class KitchenProductCookingStatus : LocalizableName<KitchenProductCookingStatus> {
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// The value is kept unchanged and the resource id is built once, e.g. "COOKING_2" gives
        /// "KITCHENPRODUCTCOOKINGSTATUS_NAME_COOKING_2".
        /// </summary>
        private KitchenProductCookingStatus( string __value ) {
            this.__value = __value;
            this.__nameResId = "KITCHENPRODUCTCOOKINGSTATUS_NAME_" + __value;
        }
        /// <summary>
        /// The match is exact and case-sensitive, so any other string, including null or
        /// "cooking_1", falls to default and throws ArgumentException.
        /// </summary>
        public static KitchenProductCookingStatus Parse( string value ) {
            switch ( value ) {
            case "QUEUED":
                return QUEUED;
            case "READY_FOR_COOKING":
                return READY_FOR_COOKING;
            case "COOKING_1":
                return COOKING_1;
            case "COOKING_2":
                return COOKING_2;
            case "COOKING_3":
                return COOKING_3;
            case "COOKING_4":
                return COOKING_4;
            case "COMPLETED":
                return COMPLETED;
            case "SERVED":
                return SERVED;
            default:
                throw new System.ArgumentException( "Undefined enum constant:" + value );
            }
        }
        /// <summary>
        /// A fresh array is built on each read, in declaration order, so a caller that changes it
        /// affects no one else.
        /// </summary>
        public static KitchenProductCookingStatus[] VALUES {
            get {
                return new KitchenProductCookingStatus[] {
            QUEUED,
            READY_FOR_COOKING,
            COOKING_1,
            COOKING_2,
            COOKING_3,
            COOKING_4,
            COMPLETED,
            SERVED };
            }
        }
        public static readonly KitchenProductCookingStatus QUEUED = new KitchenProductCookingStatus( "QUEUED" );
        public static readonly KitchenProductCookingStatus READY_FOR_COOKING = new KitchenProductCookingStatus( "READY_FOR_COOKING" );
        public static readonly KitchenProductCookingStatus COOKING_1 = new KitchenProductCookingStatus( "COOKING_1" );
        public static readonly KitchenProductCookingStatus COOKING_2 = new KitchenProductCookingStatus( "COOKING_2" );
        public static readonly KitchenProductCookingStatus COOKING_3 = new KitchenProductCookingStatus( "COOKING_3" );
        public static readonly KitchenProductCookingStatus COOKING_4 = new KitchenProductCookingStatus( "COOKING_4" );
        public static readonly KitchenProductCookingStatus COMPLETED = new KitchenProductCookingStatus( "COMPLETED" );
        public static readonly KitchenProductCookingStatus SERVED = new KitchenProductCookingStatus( "SERVED" );
        /// <summary>
        /// This is the inverse of Parse: Parse(x._Value) returns x for every instance.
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
