/*
 * Defines a closed set of 17 document type constants as singleton instances of a class, each
 * pairing its name with a fixed description text. The private constructor means the only instances
 * are the static readonly fields, so Parse, VALUES and direct field access all hand out the same
 * objects. Reference comparison against a constant therefore works. Parse maps the exact constant
 * name back to its instance, ToString and _Value give that name, and ExternalDocumentTypes wraps
 * these instances.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using Brarovo.Common.Attributes;
using Brarovo.Common.Dal;
using Brarovo.Common.Data;
using Brarovo.Common.Data.Operations;
using Brarovo.Common.Dynamic;
using Brarovo.Common.Environment;
using Brarovo.Common.Exceptions;
using Brarovo.Common.Expressions2;
using Brarovo.Common.Localization;
using Brarovo.Common.PrintableDocuments;
using Brarovo.Common.Rpc;
using Brarovo.Common.Util;
using Brarovo.Framework.Xml;
using Brarovo.Framework.Notifications;
using System.Linq.Expressions;
using Brarovo.Framework.Expressions2;
using Brarovo.Framework.Util;
using Brarovo.Framework.Data;
using System.Reactive.Linq;

namespace Brarovo.Data
{
   /// <summary>
   /// Deriving from ExternalDocumentTypeInfo is what lets ExternalDocumentTypes hold these
   /// instances as its wrapped type.
   /// </summary>
   [DataClass("EgaisDocumentTypes")]
   [EnumClass]
   public class EgaisDocumentTypes : ExternalDocumentTypeInfo
   {
       readonly string description;
   
       readonly string __value;
           
       /// <summary>
       /// Takes the name first and the description second; both are stored as given, with no check.
       /// </summary>
       private EgaisDocumentTypes(string __value, string description) {
      this.__value = __value;
      this.description = description;
   }
   /// <summary>
   /// Matching is exact and case-sensitive on the constant name: "EGAIS_BALANCE" returns
   /// EGAIS_BALANCE, while "egais_balance" or a description string falls to the default branch. A
   /// null value also reaches the default branch, since a string switch matches no case on null.
   /// </summary>
   public static EgaisDocumentTypes Parse(string value)
   {
       switch(value){
           case "EGAIS_INCOMING_INVOICE": return EgaisDocumentTypes.EGAIS_INCOMING_INVOICE;
            case "EGAIS_OUTGOING_INVOICE": return EgaisDocumentTypes.EGAIS_OUTGOING_INVOICE;
            case "EGAIS_BALANCE": return EgaisDocumentTypes.EGAIS_BALANCE;
            case "EGAIS_SHOP_INCOMING": return EgaisDocumentTypes.EGAIS_SHOP_INCOMING;
            case "EGAIS_SHOP_TRANSFER": return EgaisDocumentTypes.EGAIS_SHOP_TRANSFER;
            case "EGAIS_SHOP_WRITEOFF": return EgaisDocumentTypes.EGAIS_SHOP_WRITEOFF;
            case "EGAIS_SALES_DOCUMENT": return EgaisDocumentTypes.EGAIS_SALES_DOCUMENT;
            case "EGAIS_REQUEST_REPEAL": return EgaisDocumentTypes.EGAIS_REQUEST_REPEAL;
            case "EGAIS_QUERY_ORGANIZATION": return EgaisDocumentTypes.EGAIS_QUERY_ORGANIZATION;
            case "EGAIS_QUERY_PRODUCT": return EgaisDocumentTypes.EGAIS_QUERY_PRODUCT;
            case "EGAIS_QUERY_FORM_A": return EgaisDocumentTypes.EGAIS_QUERY_FORM_A;
            case "EGAIS_QUERY_NOT_ANSWERED_INVOICES": return EgaisDocumentTypes.EGAIS_QUERY_NOT_ANSWERED_INVOICES;
            case "EGAIS_QUERY_RESEND_INVOICE": return EgaisDocumentTypes.EGAIS_QUERY_RESEND_INVOICE;
            case "EGAIS_MARK_BALANCE_QUERY": return EgaisDocumentTypes.EGAIS_MARK_BALANCE_QUERY;
            case "EGAIS_MARK_CONFIRM": return EgaisDocumentTypes.EGAIS_MARK_CONFIRM;
            case "EGAIS_MARK_FIX": return EgaisDocumentTypes.EGAIS_MARK_FIX;
            case "EGAIS_MARK_UNFIX": return EgaisDocumentTypes.EGAIS_MARK_UNFIX;
       default:
       // The message ends with the rejected input, so Parse("X") reports "Undefined enum
       // constant:X"; callers that must tolerate unknown names have to catch ArgumentException.
       throw new System.ArgumentException("Undefined enum constant:" + value);
       }
   }

      /// <summary>
      /// Builds a new 17-entry array on each call, in declaration order, so a caller that reorders
      /// or overwrites it leaves other callers unaffected. Being a getter, it reads the constants
      /// only when called. A static field placed above them would be initialized first, in textual
      /// order, and would hold nulls.
      /// </summary>
      public static EgaisDocumentTypes[] VALUES {
            get {
                return new EgaisDocumentTypes[] { EGAIS_INCOMING_INVOICE, EGAIS_OUTGOING_INVOICE, EGAIS_BALANCE, EGAIS_SHOP_INCOMING, EGAIS_SHOP_TRANSFER, EGAIS_SHOP_WRITEOFF, EGAIS_SALES_DOCUMENT, EGAIS_REQUEST_REPEAL, EGAIS_QUERY_ORGANIZATION, EGAIS_QUERY_PRODUCT, EGAIS_QUERY_FORM_A, EGAIS_QUERY_NOT_ANSWERED_INVOICES, EGAIS_QUERY_RESEND_INVOICE, EGAIS_MARK_BALANCE_QUERY, EGAIS_MARK_CONFIRM, EGAIS_MARK_FIX, EGAIS_MARK_UNFIX };
            }
        }
        

        /// <summary>
        /// Returns exactly the string Parse accepts, so Parse(x._Value) gives back x for every
        /// constant here.
        /// </summary>
        public string _Value { get { return __value; } }

        /// <summary>
        /// Gives the constant name, not the description, so showing an instance directly displays
        /// the code name.
        /// </summary>
        public override string ToString()
        {
            return __value;
        }
        /// <summary>
        /// The description is fixed per constant rather than looked up through a resource key,
        /// unlike the localizable enum classes in this document.
        /// </summary>
        public string Description { get { return description; } }
        /// <summary>
        /// Each constant passes its own field name as the value, which keeps Parse, _Value and the
        /// field name in agreement; a new constant also needs a matching Parse case and a VALUES
        /// entry.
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
        public static readonly EgaisDocumentTypes EGAIS_QUERY_NOT_ANSWERED_INVOICES = new EgaisDocumentTypes("EGAIS_QUERY_NOT_ANSWERED_INVOICES", "Запрос необработанных накладных ЕГАИС");
        public static readonly EgaisDocumentTypes EGAIS_QUERY_RESEND_INVOICE = new EgaisDocumentTypes("EGAIS_QUERY_RESEND_INVOICE", "Повторный запрос накладной ЕГАИС");
        public static readonly EgaisDocumentTypes EGAIS_MARK_BALANCE_QUERY = new EgaisDocumentTypes("EGAIS_MARK_BALANCE_QUERY", "Запрос остатков на регистре 3");
        public static readonly EgaisDocumentTypes EGAIS_MARK_CONFIRM = new EgaisDocumentTypes("EGAIS_MARK_CONFIRM", "Подтверждение марок на фронте");
        public static readonly EgaisDocumentTypes EGAIS_MARK_FIX = new EgaisDocumentTypes("EGAIS_MARK_FIX", "Акт фиксации имеющихся на складе штрихкодов в разрезе форм 2");
        public static readonly EgaisDocumentTypes EGAIS_MARK_UNFIX = new EgaisDocumentTypes("EGAIS_MARK_UNFIX", "Акт отмены фиксации имеющихся на складе штрихкодов в разрезе форм 2");
   }
}
