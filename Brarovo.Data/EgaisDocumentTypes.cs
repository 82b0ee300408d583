/*
 * A closed set of 17 document kinds, each pairing a string code with a human-readable Russian
 * description. The constructor is private, so the static fields are the only instances and kinds
 * can be compared by reference. Parse turns a code back into that same instance, and ToString and
 * _Value give the code, so Parse(x.ToString()) returns x. VALUES lists all kinds in declaration
 * order. Because the class derives from ExternalDocumentTypeInfo, its instances can be wrapped by
 * ExternalDocumentTypes.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisDocumentTypes")]
  [Brarovo.Framework.Data.EnumClassAttribute]
  public class EgaisDocumentTypes : ExternalDocumentTypeInfo {
    /// <summary>
    /// Each code must equal its field name and its case in Parse. Adding a kind means adding a
    /// field, a Parse case and a VALUES entry, or that kind will be missing from one of them.
    /// </summary>
    public static readonly EgaisDocumentTypes EGAIS_INCOMING_INVOICE = new EgaisDocumentTypes("EGAIS_INCOMING_INVOICE", "Приходная накладная от поставщика");
    public static readonly EgaisDocumentTypes EGAIS_OUTGOING_INVOICE = new EgaisDocumentTypes("EGAIS_OUTGOING_INVOICE", "Возврат поставщику");
    public static readonly EgaisDocumentTypes EGAIS_BALANCE = new EgaisDocumentTypes("EGAIS_BALANCE", "Получение остатков на любом из регистров");
    public static readonly EgaisDocumentTypes EGAIS_SHOP_INCOMING = new EgaisDocumentTypes("EGAIS_SHOP_INCOMING", "Акт постановки на баланс торгового зала напрямую");
    public static readonly EgaisDocumentTypes EGAIS_SHOP_TRANSFER = new EgaisDocumentTypes("EGAIS_SHOP_TRANSFER", "Передача в торговый зал или из торгового зала");
    public static readonly EgaisDocumentTypes EGAIS_SHOP_WRITEOFF = new EgaisDocumentTypes("EGAIS_SHOP_WRITEOFF", "Акт списания из торгового зала");
    public static readonly EgaisDocumentTypes EGAIS_SALES_DOCUMENT = new EgaisDocumentTypes("EGAIS_SALES_DOCUMENT", "Продажа чистых порций");
    public static readonly EgaisDocumentTypes EGAIS_REQUEST_REPEAL = new EgaisDocumentTypes("EGAIS_REQUEST_REPEAL", "Запрос на отмену документа");
    public static readonly EgaisDocumentTypes EGAIS_QUERY_ORGANIZATION = new EgaisDocumentTypes("EGAIS_QUERY_ORGANIZATION", "Запрос к справочнику организаций ЕГАИС");
    public static readonly EgaisDocumentTypes EGAIS_QUERY_PRODUCT = new EgaisDocumentTypes("EGAIS_QUERY_PRODUCT", "Запрос к справочнику продуктов ЕГАИС");
    public static readonly EgaisDocumentTypes EGAIS_QUERY_FORM_A = new EgaisDocumentTypes("EGAIS_QUERY_FORM_A", "Запрос справки 1 ЕГАИС");
    /// <summary>
    /// This kind and EGAIS_QUERY_RESEND_INVOICE, EGAIS_MARK_BALANCE_QUERY and EGAIS_MARK_CONFIRM
    /// have no counterpart in ExternalDocumentTypes, whose Parse throws for these four codes.
    /// </summary>
    public static readonly EgaisDocumentTypes EGAIS_QUERY_NOT_ANSWERED_INVOICES = new EgaisDocumentTypes("EGAIS_QUERY_NOT_ANSWERED_INVOICES", "Запрос необработанных накладных ЕГАИС");
    public static readonly EgaisDocumentTypes EGAIS_QUERY_RESEND_INVOICE = new EgaisDocumentTypes("EGAIS_QUERY_RESEND_INVOICE", "Повторный запрос накладной ЕГАИС");
    public static readonly EgaisDocumentTypes EGAIS_MARK_BALANCE_QUERY = new EgaisDocumentTypes("EGAIS_MARK_BALANCE_QUERY", "Запрос остатков на регистре 3");
    public static readonly EgaisDocumentTypes EGAIS_MARK_CONFIRM = new EgaisDocumentTypes("EGAIS_MARK_CONFIRM", "Подтверждение марок на фронте");
    public static readonly EgaisDocumentTypes EGAIS_MARK_FIX = new EgaisDocumentTypes("EGAIS_MARK_FIX", "Акт фиксации имеющихся на складе штрихкодов в разрезе форм 2");
    public static readonly EgaisDocumentTypes EGAIS_MARK_UNFIX = new EgaisDocumentTypes("EGAIS_MARK_UNFIX", "Акт отмены фиксации имеющихся на складе штрихкодов в разрезе форм 2");
    /// <summary>
    /// Read only through Description and never used for parsing or ToString.
    /// </summary>
    private readonly string description;
    private readonly string __value;
    /// <summary>
    /// Private, so no instance exists beyond the 17 static fields.
    /// </summary>
    private EgaisDocumentTypes(string __value, string description) {
      this.__value = __value;
      this.description = description;
    }
    /// <summary>
    /// Matches the exact, case-sensitive code: Parse("EGAIS_MARK_FIX") returns the EGAIS_MARK_FIX
    /// field itself, while Parse("egais_mark_fix") throws. A null string also falls to the default
    /// case and throws ArgumentException.
    /// </summary>
    public static EgaisDocumentTypes Parse(string value) {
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
        case "EGAIS_QUERY_NOT_ANSWERED_INVOICES": return EGAIS_QUERY_NOT_ANSWERED_INVOICES;
        case "EGAIS_QUERY_RESEND_INVOICE": return EGAIS_QUERY_RESEND_INVOICE;
        case "EGAIS_MARK_BALANCE_QUERY": return EGAIS_MARK_BALANCE_QUERY;
        case "EGAIS_MARK_CONFIRM": return EGAIS_MARK_CONFIRM;
        case "EGAIS_MARK_FIX": return EGAIS_MARK_FIX;
        case "EGAIS_MARK_UNFIX": return EGAIS_MARK_UNFIX;
        // The message is the fixed prefix followed by the rejected code, or the prefix alone when
        // the code is null.
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }
    /// <summary>
    /// Builds a new array on each call, so changing the returned array does not affect other
    /// callers. The order matches the field declarations.
    /// </summary>
    public static EgaisDocumentTypes[] VALUES {
      get {
        return new EgaisDocumentTypes[] {EGAIS_INCOMING_INVOICE, EGAIS_OUTGOING_INVOICE, EGAIS_BALANCE, EGAIS_SHOP_INCOMING, EGAIS_SHOP_TRANSFER, EGAIS_SHOP_WRITEOFF, EGAIS_SALES_DOCUMENT, EGAIS_REQUEST_REPEAL, EGAIS_QUERY_ORGANIZATION, EGAIS_QUERY_PRODUCT, EGAIS_QUERY_FORM_A, EGAIS_QUERY_NOT_ANSWERED_INVOICES, EGAIS_QUERY_RESEND_INVOICE, EGAIS_MARK_BALANCE_QUERY, EGAIS_MARK_CONFIRM, EGAIS_MARK_FIX, EGAIS_MARK_UNFIX};
      }
    }
    public string _Value { get { return __value; } }
    /// <summary>
    /// Returns the code, not the description, which keeps ToString usable as Parse input.
    /// </summary>
    public override string ToString() { return __value; }
    public string Description { get { return description; } }
  }
}
