/*
 * Defines a second enum-like set whose 13 constants each wrap the EgaisDocumentTypes instance of
 * the same name and expose it as ExternalDocumentTypeInfo. Instances exist only as the static
 * readonly fields, so Parse, VALUES and the fields hand out the same objects. The set is narrower
 * than EgaisDocumentTypes: EGAIS_QUERY_NOT_ANSWERED_INVOICES, EGAIS_QUERY_RESEND_INVOICE,
 * EGAIS_MARK_BALANCE_QUERY and EGAIS_MARK_CONFIRM have no constant here. A name is therefore
 * resolved per class, and a value that EgaisDocumentTypes.Parse accepts can throw here.
 */
using System;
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
   /// Being an ExternalDocumentTypeInfo itself, an instance can be passed wherever the wrapped type
   /// can.
   /// </summary>
   [DataClass("ExternalDocumentTypes")]
   [EnumClass]
   public class ExternalDocumentTypes : ExternalDocumentTypeInfo
   {
       /// <summary>
       /// This class keeps only the name and this reference; any other detail of the type is
       /// reached through the wrapped instance.
       /// </summary>
       readonly ExternalDocumentTypeInfo wrappedExternalDocumentType;
   
       readonly string __value;
           
       private ExternalDocumentTypes(string __value, ExternalDocumentTypeInfo wrappedExternalDocumentType) {
      this.__value = __value;
      this.wrappedExternalDocumentType = wrappedExternalDocumentType;
   }
   /// <summary>
   /// Same exact, case-sensitive name matching as EgaisDocumentTypes.Parse. For example,
   /// Parse("EGAIS_MARK_CONFIRM") reaches the default branch and throws ArgumentException, though
   /// EgaisDocumentTypes.Parse accepts that name. Null also throws.
   /// </summary>
   public static ExternalDocumentTypes Parse(string value)
   {
       switch(value){
           case "EGAIS_INCOMING_INVOICE": return ExternalDocumentTypes.EGAIS_INCOMING_INVOICE;
            case "EGAIS_OUTGOING_INVOICE": return ExternalDocumentTypes.EGAIS_OUTGOING_INVOICE;
            case "EGAIS_BALANCE": return ExternalDocumentTypes.EGAIS_BALANCE;
            case "EGAIS_SHOP_INCOMING": return ExternalDocumentTypes.EGAIS_SHOP_INCOMING;
            case "EGAIS_SHOP_TRANSFER": return ExternalDocumentTypes.EGAIS_SHOP_TRANSFER;
            case "EGAIS_SHOP_WRITEOFF": return ExternalDocumentTypes.EGAIS_SHOP_WRITEOFF;
            case "EGAIS_SALES_DOCUMENT": return ExternalDocumentTypes.EGAIS_SALES_DOCUMENT;
            case "EGAIS_REQUEST_REPEAL": return ExternalDocumentTypes.EGAIS_REQUEST_REPEAL;
            case "EGAIS_QUERY_ORGANIZATION": return ExternalDocumentTypes.EGAIS_QUERY_ORGANIZATION;
            case "EGAIS_QUERY_PRODUCT": return ExternalDocumentTypes.EGAIS_QUERY_PRODUCT;
            case "EGAIS_QUERY_FORM_A": return ExternalDocumentTypes.EGAIS_QUERY_FORM_A;
            case "EGAIS_MARK_FIX": return ExternalDocumentTypes.EGAIS_MARK_FIX;
            case "EGAIS_MARK_UNFIX": return ExternalDocumentTypes.EGAIS_MARK_UNFIX;
       default:
       throw new System.ArgumentException("Undefined enum constant:" + value);
       }
   }

      /// <summary>
      /// A new 13-entry array on each call, in declaration order, so mutating it leaves the
      /// constants and other callers untouched. As a getter it runs after static initialization and
      /// never sees unset fields.
      /// </summary>
      public static ExternalDocumentTypes[] VALUES {
            get {
                return new ExternalDocumentTypes[] { EGAIS_INCOMING_INVOICE, EGAIS_OUTGOING_INVOICE, EGAIS_BALANCE, EGAIS_SHOP_INCOMING, EGAIS_SHOP_TRANSFER, EGAIS_SHOP_WRITEOFF, EGAIS_SALES_DOCUMENT, EGAIS_REQUEST_REPEAL, EGAIS_QUERY_ORGANIZATION, EGAIS_QUERY_PRODUCT, EGAIS_QUERY_FORM_A, EGAIS_MARK_FIX, EGAIS_MARK_UNFIX };
            }
        }
        

        public string _Value { get { return __value; } }

        public override string ToString()
        {
            return __value;
        }
        /// <summary>
        /// Returns the instance given at construction, for example EGAIS_BALANCE here wraps
        /// EgaisDocumentTypes.EGAIS_BALANCE; it is typed as the base class
        /// ExternalDocumentTypeInfo.
        /// </summary>
        public ExternalDocumentTypeInfo WrappedExternalDocumentType { get { return wrappedExternalDocumentType; } }
        /// <summary>
        /// Reading EgaisDocumentTypes fields here runs that class's static initialization first, so
        /// the wrapped reference is never null. Each field pairs a name with the EgaisDocumentTypes
        /// constant of the same name. Adding one needs that pairing, a Parse case and a VALUES
        /// entry.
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
        public static readonly ExternalDocumentTypes EGAIS_MARK_FIX = new ExternalDocumentTypes("EGAIS_MARK_FIX", EgaisDocumentTypes.EGAIS_MARK_FIX);
        public static readonly ExternalDocumentTypes EGAIS_MARK_UNFIX = new ExternalDocumentTypes("EGAIS_MARK_UNFIX", EgaisDocumentTypes.EGAIS_MARK_UNFIX);
   }
}
