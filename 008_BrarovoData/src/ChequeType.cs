/*
 * Defines a fixed set of cheque kinds as shared objects instead of a C# enum. Each object carries
 * a raw code string and a localization resource id built from that code. Only this class can
 * create instances, so the thirty static fields are the whole set. Parse maps a stored code back
 * to the matching field, _Value hands the code out, and VALUES lists every member in declaration
 * order. A new kind must be added in three places: a static field, a Parse case and the VALUES
 * array.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data {
  [DataClass("ChequeType")]
  [EnumClass]
  public class ChequeType : LocalizableName<ChequeType> {
    /// <summary>
    /// Each field's string must match its Parse case exactly, because Parse(x._Value) must return
    /// x. That round trip holds for every constant listed here.
    /// </summary>
    public static readonly ChequeType BILL = new ChequeType("BILL");
    public static readonly ChequeType SERVICE = new ChequeType("SERVICE");
    public static readonly ChequeType CASH = new ChequeType("CASH");
    public static readonly ChequeType CASH_MEMO = new ChequeType("CASH_MEMO");
    public static readonly ChequeType PRICE_TICKET = new ChequeType("PRICE_TICKET");
    public static readonly ChequeType IIKOCARD = new ChequeType("IIKOCARD");
    public static readonly ChequeType TABLES_RESERVE = new ChequeType("TABLES_RESERVE");
    public static readonly ChequeType DELIVERY_BILL = new ChequeType("DELIVERY_BILL");
    public static readonly ChequeType DELIVERY_STICKER = new ChequeType("DELIVERY_STICKER");
    public static readonly ChequeType RAZOR_BILL_CHEQUE = new ChequeType("RAZOR_BILL_CHEQUE");
    public static readonly ChequeType RAZOR_CASH_MEMO_CHEQUE = new ChequeType("RAZOR_CASH_MEMO_CHEQUE");
    public static readonly ChequeType RAZOR_CASH_REGISTER_CHEQUE_ADDITION = new ChequeType("RAZOR_CASH_REGISTER_CHEQUE_ADDITION");
    public static readonly ChequeType RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION = new ChequeType("RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION");
    public static readonly ChequeType RAZOR_COOKING_COMPLETE_CHEQUE = new ChequeType("RAZOR_COOKING_COMPLETE_CHEQUE");
    public static readonly ChequeType RAZOR_DELIVERY_BILL_CHEQUE = new ChequeType("RAZOR_DELIVERY_BILL_CHEQUE");
    public static readonly ChequeType RAZOR_DELIVERY_STICKER = new ChequeType("RAZOR_DELIVERY_STICKER");
    public static readonly ChequeType RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER = new ChequeType("RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER");
    public static readonly ChequeType RAZOR_COOKING_COMPLETE_STICKER = new ChequeType("RAZOR_COOKING_COMPLETE_STICKER");
    public static readonly ChequeType RAZOR_BRARATRO_CARD = new ChequeType("RAZOR_BRARATRO_CARD");
    public static readonly ChequeType RAZOR_BRARATRO_CARD_SHORT = new ChequeType("RAZOR_BRARATRO_CARD_SHORT");
    public static readonly ChequeType RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE = new ChequeType("RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE");
    public static readonly ChequeType RAZOR_PAY_IN_OUT = new ChequeType("RAZOR_PAY_IN_OUT");
    public static readonly ChequeType RAZOR_PREPAY_CHEQUE = new ChequeType("RAZOR_PREPAY_CHEQUE");
    public static readonly ChequeType RAZOR_PRICE_TICKET = new ChequeType("RAZOR_PRICE_TICKET");
    public static readonly ChequeType RAZOR_RECEIPT_CHEQUE = new ChequeType("RAZOR_RECEIPT_CHEQUE");
    public static readonly ChequeType RAZOR_SERVICE_CHEQUE = new ChequeType("RAZOR_SERVICE_CHEQUE");
    public static readonly ChequeType RAZOR_TABLES_RESERVE = new ChequeType("RAZOR_TABLES_RESERVE");
    public static readonly ChequeType RAZOR_BANQUET_PRELIMINARY_CHEQUE = new ChequeType("RAZOR_BANQUET_PRELIMINARY_CHEQUE");
    public static readonly ChequeType RAZOR_COURIER_ROUTE_LIST = new ChequeType("RAZOR_COURIER_ROUTE_LIST");
    public static readonly ChequeType RAZOR_VAT_INVOICE = new ChequeType("RAZOR_VAT_INVOICE");

    /// <summary>
    /// Raw code passed to the constructor and kept unchanged; it is the text Parse accepts.
    /// </summary>
    private readonly string __value;
    /// <summary>
    /// Resource key, built once at construction instead of on every read.
    /// </summary>
    private readonly string __nameResId;

    /// <summary>
    /// Private, so no code outside the class can create a value outside the fixed set. The resource
    /// id is the code with a fixed prefix: CASH gives CHEQUETYPE_NAME_CASH.
    /// </summary>
    private ChequeType(string __value) {
      this.__value = __value;
      this.__nameResId = "CHEQUETYPE_NAME_" + __value;
    }

    /// <summary>
    /// Matches the whole string exactly and with case sensitivity, and returns the existing shared
    /// instance rather than a new one. Any other input falls through every case to the exception
    /// below: lowercase "cash", surrounding spaces, an empty string or null.
    /// </summary>
    public static ChequeType Parse(string value) {
      switch (value) {
        case "BILL":
          return BILL;
        case "SERVICE":
          return SERVICE;
        case "CASH":
          return CASH;
        case "CASH_MEMO":
          return CASH_MEMO;
        case "PRICE_TICKET":
          return PRICE_TICKET;
        case "IIKOCARD":
          return IIKOCARD;
        case "TABLES_RESERVE":
          return TABLES_RESERVE;
        case "DELIVERY_BILL":
          return DELIVERY_BILL;
        case "DELIVERY_STICKER":
          return DELIVERY_STICKER;
        case "RAZOR_BILL_CHEQUE":
          return RAZOR_BILL_CHEQUE;
        case "RAZOR_CASH_MEMO_CHEQUE":
          return RAZOR_CASH_MEMO_CHEQUE;
        case "RAZOR_CASH_REGISTER_CHEQUE_ADDITION":
          return RAZOR_CASH_REGISTER_CHEQUE_ADDITION;
        case "RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION":
          return RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION;
        case "RAZOR_COOKING_COMPLETE_CHEQUE":
          return RAZOR_COOKING_COMPLETE_CHEQUE;
        case "RAZOR_DELIVERY_BILL_CHEQUE":
          return RAZOR_DELIVERY_BILL_CHEQUE;
        case "RAZOR_DELIVERY_STICKER":
          return RAZOR_DELIVERY_STICKER;
        case "RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER":
          return RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER;
        case "RAZOR_COOKING_COMPLETE_STICKER":
          return RAZOR_COOKING_COMPLETE_STICKER;
        case "RAZOR_BRARATRO_CARD":
          return RAZOR_BRARATRO_CARD;
        case "RAZOR_BRARATRO_CARD_SHORT":
          return RAZOR_BRARATRO_CARD_SHORT;
        case "RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE":
          return RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE;
        case "RAZOR_PAY_IN_OUT":
          return RAZOR_PAY_IN_OUT;
        case "RAZOR_PREPAY_CHEQUE":
          return RAZOR_PREPAY_CHEQUE;
        case "RAZOR_PRICE_TICKET":
          return RAZOR_PRICE_TICKET;
        case "RAZOR_RECEIPT_CHEQUE":
          return RAZOR_RECEIPT_CHEQUE;
        case "RAZOR_SERVICE_CHEQUE":
          return RAZOR_SERVICE_CHEQUE;
        case "RAZOR_TABLES_RESERVE":
          return RAZOR_TABLES_RESERVE;
        case "RAZOR_BANQUET_PRELIMINARY_CHEQUE":
          return RAZOR_BANQUET_PRELIMINARY_CHEQUE;
        case "RAZOR_COURIER_ROUTE_LIST":
          return RAZOR_COURIER_ROUTE_LIST;
        case "RAZOR_VAT_INVOICE":
          return RAZOR_VAT_INVOICE;
      }

      // For null input the message ends right after the colon, because concatenating null adds
      // nothing.
      throw new ArgumentException("Undefined enum constant:" + value);
    }

    /// <summary>
    /// Raw code as stored; passing it to Parse gives back this same instance.
    /// </summary>
    public string _Value {
      get {
        return __value;
      }
    }

    /// <summary>
    /// Overrides the base class's resource id, so the localizable name is looked up under the
    /// prefixed key built in the constructor.
    /// </summary>
    public override string NameResId {
      get {
        return __nameResId;
      }
    }

    /// <summary>
    /// Builds a new 30-element array on every read, so a caller that sorts or overwrites entries
    /// changes only its own copy. Cache the result rather than reading this property inside a loop.
    /// The order follows the field declarations above.
    /// </summary>
    public static ChequeType[] VALUES {
      get {
        return new[] {
          BILL,
          SERVICE,
          CASH,
          CASH_MEMO,
          PRICE_TICKET,
          IIKOCARD,
          TABLES_RESERVE,
          DELIVERY_BILL,
          DELIVERY_STICKER,
          RAZOR_BILL_CHEQUE,
          RAZOR_CASH_MEMO_CHEQUE,
          RAZOR_CASH_REGISTER_CHEQUE_ADDITION,
          RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION,
          RAZOR_COOKING_COMPLETE_CHEQUE,
          RAZOR_DELIVERY_BILL_CHEQUE,
          RAZOR_DELIVERY_STICKER,
          RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER,
          RAZOR_COOKING_COMPLETE_STICKER,
          RAZOR_BRARATRO_CARD,
          RAZOR_BRARATRO_CARD_SHORT,
          RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE,
          RAZOR_PAY_IN_OUT,
          RAZOR_PREPAY_CHEQUE,
          RAZOR_PRICE_TICKET,
          RAZOR_RECEIPT_CHEQUE,
          RAZOR_SERVICE_CHEQUE,
          RAZOR_TABLES_RESERVE,
          RAZOR_BANQUET_PRELIMINARY_CHEQUE,
          RAZOR_COURIER_ROUTE_LIST,
          RAZOR_VAT_INVOICE};
      }
    }
  }
}
