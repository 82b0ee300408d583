/*
 * A closed set of 13 external document kinds, each a separate object that wraps the
 * EgaisDocumentTypes constant with the same code. The constructor is private, so the static fields
 * are the only instances. Parse, VALUES and ToString follow the same code-based rules as
 * EgaisDocumentTypes. The wrapper and the wrapped constant are different objects, so
 * ExternalDocumentTypes.EGAIS_MARK_FIX is not the same reference as
 * EgaisDocumentTypes.EGAIS_MARK_FIX. Compare them through WrappedExternalDocumentType or by code.
 * This set has no descriptions of its own.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("ExternalDocumentTypes")]
  [Brarovo.Framework.Data.EnumClassAttribute]
  public class ExternalDocumentTypes : ExternalDocumentTypeInfo {
    /// <summary>
    /// Reading an EgaisDocumentTypes field here forces that class to initialize first. It has no
    /// reference back, so each wrapped value is non-null when stored.
    /// </summary>
    public static readonly ExternalDocumentTypes EGAIS_INCOMING_INVOICE = new ExternalDocumentTypes("EGAIS_INCOMING_INVOICE", EgaisDocumentTypes.EGAIS_INCOMING_INVOICE);
    public static readonly ExternalDocumentTypes EGAIS_OUTGOING_INVOICE = new ExternalDocumentTypes("EGAIS_OUTGOING_INVOICE", EgaisDocumentTypes.EGAIS_OUTGOING_INVOICE);
    public static readonly ExternalDocumentTypes EGAIS_BALANCE = new ExternalDocumentTypes("EGAIS_BALANCE", EgaisDocumentTypes.EGAIS_BALANCE);
    public static readonly ExternalDocumentTypes EGAIS_SHOP_INCOMING = new ExternalDocumentTypes("EGAIS_SHOP_INCOMING", EgaisDocumentTypes.EGAIS_SHOP_INCOMING);
    public static readonly ExternalDocumentTypes EGAIS_SHOP_TRANSFER = new ExternalDocumentTypes("EGAIS_SHOP_TRANSFER", EgaisDocumentTypes.EGAIS_SHOP_TRANSFER);
    public static readonly ExternalDocumentTypes EGAIS_SHOP_WRITEOFF = new ExternalDocumentTypes("EGAIS_SHOP_WRITEOFF", EgaisDocumentTypes.EGAIS_SHOP_WRITEOFF);
    public static readonly ExternalDocumentTypes EGAIS_SALES_DOCUMENT = new ExternalDocumentTypes("EGAIS_SALES_DOCUMENT", EgaisDocumentTypes.EGAIS_SALES_DOCUMENT);
    public static readonly ExternalDocumentTypes EGAIS_REQUEST_REPEAL = new ExternalDocumentTypes("EGAIS_REQUEST_REPEAL", EgaisDocumentTypes.EGAIS_REQUEST_REPEAL);
    public static readonly ExternalDocumentTypes EGAIS_QUERY_ORGANIZATION = new ExternalDocumentTypes("EGAIS_QUERY_ORGANIZATION", EgaisDocumentTypes.EGAIS_QUERY_ORGANIZATION);
    public static readonly ExternalDocumentTypes EGAIS_QUERY_PRODUCT = new ExternalDocumentTypes("EGAIS_QUERY_PRODUCT", EgaisDocumentTypes.EGAIS_QUERY_PRODUCT);
    public static readonly ExternalDocumentTypes EGAIS_QUERY_FORM_A = new ExternalDocumentTypes("EGAIS_QUERY_FORM_A", EgaisDocumentTypes.EGAIS_QUERY_FORM_A);
    /// <summary>
    /// The list jumps from EGAIS_QUERY_FORM_A to the mark-fix kinds.
    /// EGAIS_QUERY_NOT_ANSWERED_INVOICES, EGAIS_QUERY_RESEND_INVOICE, EGAIS_MARK_BALANCE_QUERY and
    /// EGAIS_MARK_CONFIRM have no wrapper.
    /// </summary>
    public static readonly ExternalDocumentTypes EGAIS_MARK_FIX = new ExternalDocumentTypes("EGAIS_MARK_FIX", EgaisDocumentTypes.EGAIS_MARK_FIX);
    public static readonly ExternalDocumentTypes EGAIS_MARK_UNFIX = new ExternalDocumentTypes("EGAIS_MARK_UNFIX", EgaisDocumentTypes.EGAIS_MARK_UNFIX);
    /// <summary>
    /// Typed as the base ExternalDocumentTypeInfo, so callers must cast to reach members of
    /// EgaisDocumentTypes such as Description.
    /// </summary>
    private readonly ExternalDocumentTypeInfo wrappedExternalDocumentType;
    private readonly string __value;
    /// <summary>
    /// Private, so every instance is one of the 13 fields.
    /// </summary>
    private ExternalDocumentTypes(string __value, ExternalDocumentTypeInfo wrappedExternalDocumentType) {
      this.__value = __value;
      this.wrappedExternalDocumentType = wrappedExternalDocumentType;
    }
    /// <summary>
    /// Case-sensitive. A code that EgaisDocumentTypes.Parse accepts, such as "EGAIS_MARK_CONFIRM",
    /// throws here because it has no case in this switch.
    /// </summary>
    public static ExternalDocumentTypes Parse(string value) {
      switch (value) {
        case "EGAIS_INCOMING_INVOICE": return EGAIS_INCOMING_INVOICE;
        case "EGAIS_OUTGOING_INVOICE": return EGAIS_OUTGOING_INVOICE;
        case "EGAIS_BALANCE": return EGAIS_BALANCE;
        case "EGAIS_SHOP_INCOMING": return EGAIS_SHOP_INCOMING;
        case "EGAIS_SHOP_TRANSFER": return EGAIS_SHOP_TRANSFER;
        case "EGAIS_SHOP_WRITEOFF": return EGAIS_SHOP_WRITEOFF;
        case "EGAIS_SALES_DOCUMENT": return EGAIS_SALES_DOCUMENT;
        case "EGAIS_REQUEST_REPEAL": return EGAIS_REQUEST_REPEAL;
        case "EGAIS_QUERY_ORGANIZATION": return EGAIS_QUERY_ORGANIZATION;
        case "EGAIS_QUERY_PRODUCT": return EGAIS_QUERY_PRODUCT;
        case "EGAIS_QUERY_FORM_A": return EGAIS_QUERY_FORM_A;
        case "EGAIS_MARK_FIX": return EGAIS_MARK_FIX;
        case "EGAIS_MARK_UNFIX": return EGAIS_MARK_UNFIX;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }
    /// <summary>
    /// A new array on each read, in declaration order; it must be kept in step with the fields and
    /// with Parse.
    /// </summary>
    public static ExternalDocumentTypes[] VALUES {
      get {
        return new ExternalDocumentTypes[] {EGAIS_INCOMING_INVOICE, EGAIS_OUTGOING_INVOICE, EGAIS_BALANCE, EGAIS_SHOP_INCOMING, EGAIS_SHOP_TRANSFER, EGAIS_SHOP_WRITEOFF, EGAIS_SALES_DOCUMENT, EGAIS_REQUEST_REPEAL, EGAIS_QUERY_ORGANIZATION, EGAIS_QUERY_PRODUCT, EGAIS_QUERY_FORM_A, EGAIS_MARK_FIX, EGAIS_MARK_UNFIX};
      }
    }
    public string _Value { get { return __value; } }
    /// <summary>
    /// Returns this wrapper's code, which equals the code of the wrapped constant.
    /// </summary>
    public override string ToString() { return __value; }
    public ExternalDocumentTypeInfo WrappedExternalDocumentType { get { return wrappedExternalDocumentType; } }
  }
}
