/*
 * Defines a closed set of cheque kinds as an enum-like class: each constant is a shared instance
 * that pairs its string code with a localization resource key, and Parse maps a code back to that
 * same instance. Because the constructor is private and Parse returns the stored fields, values
 * from Parse, VALUES or the named fields can be compared by reference. Adding a kind means adding
 * a field, a Parse case and a VALUES entry together, since nothing links the three lists. The
 * class derives from LocalizableName and supplies its resource key through NameResId.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("ChequeType")]

    [EnumClass]
    public partial class
    ChequeType : LocalizableName<ChequeType>
    {

        /// <summary>
        /// String code of the constant, matching both the text Parse accepts and the field's name;
        /// it never changes after construction.
        /// </summary>
        private readonly string __value;
        /// <summary>
        /// Resource key for the localized name, computed once in the constructor rather than on
        /// each NameResId read.
        /// </summary>
        private readonly string __nameResId;

        /// <summary>
        /// Private, so instances are created only inside the class; the code passed here must also
        /// appear as a Parse case for a constant to round-trip through its text.
        /// </summary>
        private ChequeType(string __value) {
            this.__value = __value;
            // The key is the fixed prefix followed by the code, for example BILL gives
            // CHEQUETYPE_NAME_BILL and RAZOR_VAT_INVOICE gives CHEQUETYPE_NAME_RAZOR_VAT_INVOICE.
            this.__nameResId = "CHEQUETYPE_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static ChequeType Parse(string value) {
            // Matches the whole string exactly and case-sensitively, so "bill" or " BILL" fall to
            // the default branch; each case returns the existing static instance rather than a new
            // one, so Parse(x._Value) gives back x itself.
            switch(value) {
              case "BILL": return BILL;
              case "SERVICE": return SERVICE;
              // CASH and CASH_MEMO are separate codes; because the comparison is on the full
              // string, a code that merely starts with CASH never selects CASH.
              case "CASH": return CASH;
              case "CASH_MEMO": return CASH_MEMO;
              case "PRICE_TICKET": return PRICE_TICKET;
              case "IIKOCARD": return IIKOCARD;
              case "TABLES_RESERVE": return TABLES_RESERVE;
              case "DELIVERY_BILL": return DELIVERY_BILL;
              case "DELIVERY_STICKER": return DELIVERY_STICKER;
              case "RAZOR_BILL_CHEQUE": return RAZOR_BILL_CHEQUE;
              case "RAZOR_CASH_MEMO_CHEQUE": return RAZOR_CASH_MEMO_CHEQUE;
              case "RAZOR_CASH_REGISTER_CHEQUE_ADDITION": return RAZOR_CASH_REGISTER_CHEQUE_ADDITION;
              case "RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION": return RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION;
              case "RAZOR_COOKING_COMPLETE_CHEQUE": return RAZOR_COOKING_COMPLETE_CHEQUE;
              case "RAZOR_DELIVERY_BILL_CHEQUE": return RAZOR_DELIVERY_BILL_CHEQUE;
              // The same holds for RAZOR_DELIVERY_STICKER and its longer FOR_REGULAR_ORDER
              // variant, so each needs its own exact case.
              case "RAZOR_DELIVERY_STICKER": return RAZOR_DELIVERY_STICKER;
              case "RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER": return RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER;
              case "RAZOR_COOKING_COMPLETE_STICKER": return RAZOR_COOKING_COMPLETE_STICKER;
              case "RAZOR_BRARATRO_CARD": return RAZOR_BRARATRO_CARD;
              case "RAZOR_BRARATRO_CARD_SHORT": return RAZOR_BRARATRO_CARD_SHORT;
              case "RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE": return RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE;
              case "RAZOR_PAY_IN_OUT": return RAZOR_PAY_IN_OUT;
              case "RAZOR_PREPAY_CHEQUE": return RAZOR_PREPAY_CHEQUE;
              case "RAZOR_PRICE_TICKET": return RAZOR_PRICE_TICKET;
              case "RAZOR_RECEIPT_CHEQUE": return RAZOR_RECEIPT_CHEQUE;
              case "RAZOR_SERVICE_CHEQUE": return RAZOR_SERVICE_CHEQUE;
              case "RAZOR_TABLES_RESERVE": return RAZOR_TABLES_RESERVE;
              case "RAZOR_BANQUET_PRELIMINARY_CHEQUE": return RAZOR_BANQUET_PRELIMINARY_CHEQUE;
              case "RAZOR_COURIER_ROUTE_LIST": return RAZOR_COURIER_ROUTE_LIST;
              case "RAZOR_VAT_INVOICE": return RAZOR_VAT_INVOICE;
              // Any code not listed above ends here, including null; with null the concatenation
              // yields the message with nothing after the colon.
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a fresh array on every read, in the order the fields are declared, so a caller
        /// that sorts or overwrites the result affects neither other callers nor the constants.
        /// </summary>
        public static ChequeType[] VALUES { get {
            // The fields are static readonly and read at call time, after static initialization
            // has filled them, so no entry is null.
            return new ChequeType[] { BILL, SERVICE, CASH, CASH_MEMO, PRICE_TICKET, IIKOCARD, TABLES_RESERVE, DELIVERY_BILL, DELIVERY_STICKER, RAZOR_BILL_CHEQUE, RAZOR_CASH_MEMO_CHEQUE, RAZOR_CASH_REGISTER_CHEQUE_ADDITION, RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION, RAZOR_COOKING_COMPLETE_CHEQUE, RAZOR_DELIVERY_BILL_CHEQUE, RAZOR_DELIVERY_STICKER, RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER, RAZOR_COOKING_COMPLETE_STICKER, RAZOR_BRARATRO_CARD, RAZOR_BRARATRO_CARD_SHORT, RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE, RAZOR_PAY_IN_OUT, RAZOR_PREPAY_CHEQUE, RAZOR_PRICE_TICKET, RAZOR_RECEIPT_CHEQUE, RAZOR_SERVICE_CHEQUE, RAZOR_TABLES_RESERVE, RAZOR_BANQUET_PRELIMINARY_CHEQUE, RAZOR_COURIER_ROUTE_LIST, RAZOR_VAT_INVOICE };
        } }

        /// <summary>Constant.</summary>
        public static readonly ChequeType BILL = new ChequeType("BILL");

        /// <summary>Constant.</summary>
        public static readonly ChequeType SERVICE = new ChequeType("SERVICE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType CASH = new ChequeType("CASH");

        /// <summary>Constant.</summary>
        public static readonly ChequeType CASH_MEMO = new ChequeType("CASH_MEMO");

        /// <summary>Constant.</summary>
        public static readonly ChequeType PRICE_TICKET = new ChequeType("PRICE_TICKET");

        /// <summary>Constant.</summary>
        public static readonly ChequeType IIKOCARD = new ChequeType("IIKOCARD");

        /// <summary>Constant.</summary>
        public static readonly ChequeType TABLES_RESERVE = new ChequeType("TABLES_RESERVE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType DELIVERY_BILL = new ChequeType("DELIVERY_BILL");

        /// <summary>Constant.</summary>
        public static readonly ChequeType DELIVERY_STICKER = new ChequeType("DELIVERY_STICKER");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_BILL_CHEQUE = new ChequeType("RAZOR_BILL_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_CASH_MEMO_CHEQUE = new ChequeType("RAZOR_CASH_MEMO_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_CASH_REGISTER_CHEQUE_ADDITION = new ChequeType("RAZOR_CASH_REGISTER_CHEQUE_ADDITION");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION = new ChequeType("RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_COOKING_COMPLETE_CHEQUE = new ChequeType("RAZOR_COOKING_COMPLETE_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_DELIVERY_BILL_CHEQUE = new ChequeType("RAZOR_DELIVERY_BILL_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_DELIVERY_STICKER = new ChequeType("RAZOR_DELIVERY_STICKER");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER = new ChequeType("RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_COOKING_COMPLETE_STICKER = new ChequeType("RAZOR_COOKING_COMPLETE_STICKER");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_BRARATRO_CARD = new ChequeType("RAZOR_BRARATRO_CARD");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_BRARATRO_CARD_SHORT = new ChequeType("RAZOR_BRARATRO_CARD_SHORT");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE = new ChequeType("RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_PAY_IN_OUT = new ChequeType("RAZOR_PAY_IN_OUT");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_PREPAY_CHEQUE = new ChequeType("RAZOR_PREPAY_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_PRICE_TICKET = new ChequeType("RAZOR_PRICE_TICKET");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_RECEIPT_CHEQUE = new ChequeType("RAZOR_RECEIPT_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_SERVICE_CHEQUE = new ChequeType("RAZOR_SERVICE_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_TABLES_RESERVE = new ChequeType("RAZOR_TABLES_RESERVE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_BANQUET_PRELIMINARY_CHEQUE = new ChequeType("RAZOR_BANQUET_PRELIMINARY_CHEQUE");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_COURIER_ROUTE_LIST = new ChequeType("RAZOR_COURIER_ROUTE_LIST");

        /// <summary>Constant.</summary>
        public static readonly ChequeType RAZOR_VAT_INVOICE = new ChequeType("RAZOR_VAT_INVOICE");

        /// <summary>
        /// Returns the raw code, the text that Parse maps back to this same instance.
        /// </summary>
        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
