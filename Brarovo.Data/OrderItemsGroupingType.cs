/*
 * A closed set of two order-item grouping choices, GUESTS and COURSES, built like the other enum
 * classes: a private constructor, static instances, a string Parse and a NameResId derived for the
 * LocalizableName base.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [EnumClass]
    [DataClass("OrderItemsGroupingType")]
    public class OrderItemsGroupingType : LocalizableName<OrderItemsGroupingType> {
        private readonly string __value;
        private readonly string __nameResId;
        private OrderItemsGroupingType( string __value ) {
            this.__value = __value;
            // For example, COURSES yields "ORDERITEMSGROUPINGTYPE_NAME_COURSES".
            this.__nameResId = "ORDERITEMSGROUPINGTYPE_NAME_" + __value;
        }
        /// <summary>
        /// The match is exact and case-sensitive, so any other string, null included, throws
        /// ArgumentException.
        /// </summary>
        public static OrderItemsGroupingType Parse( string value ) {
            switch ( value ) {
            case "GUESTS":
                return GUESTS;
            case "COURSES":
                return COURSES;
            default:
                throw new System.ArgumentException( "Undefined enum constant:" + value );
            }
        }
        /// <summary>
        /// A new two-element array is built on each read, with GUESTS first.
        /// </summary>
        public static OrderItemsGroupingType[] VALUES {
            get {
                return new OrderItemsGroupingType[] { GUESTS, COURSES };
            }
        }
        public static readonly OrderItemsGroupingType GUESTS = new OrderItemsGroupingType( "GUESTS" );
        public static readonly OrderItemsGroupingType COURSES = new OrderItemsGroupingType( "COURSES" );
        /// <summary>
        /// This is the string Parse accepts back for this instance.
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
