using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Type of a store document. Enum-like class: instances exist only as the static fields below
    /// and compare by reference.
    /// </summary>
    [DataClass("DocumentType"), EnumClass]
    public class DocumentType : LocalizableName<DocumentType>
    {
        private readonly string __value;
        private readonly string __nameResId;

        private DocumentType(string __value)
        {
            this.__value = __value;
            __nameResId = "DOCUMENTTYPE_NAME_" + __value;
        }

        public string _Value { get { return __value; } }

        public override string NameResId { get { return __nameResId; } }

        public static readonly DocumentType INCOMING_INVOICE = new DocumentType("INCOMING_INVOICE");
        public static readonly DocumentType INCOMING_INVENTORY = new DocumentType("INCOMING_INVENTORY");
        public static readonly DocumentType INTERNAL_TRANSFER = new DocumentType("INTERNAL_TRANSFER");
        public static readonly DocumentType OUTGOING_INVOICE = new DocumentType("OUTGOING_INVOICE");
        public static readonly DocumentType PRODUCTION_DOCUMENT = new DocumentType("PRODUCTION_DOCUMENT");
        public static readonly DocumentType SALES_DOCUMENT = new DocumentType("SALES_DOCUMENT");
        public static readonly DocumentType WRITEOFF_DOCUMENT = new DocumentType("WRITEOFF_DOCUMENT");
        public static readonly DocumentType TRANSFORMATION_DOCUMENT = new DocumentType("TRANSFORMATION_DOCUMENT");
        public static readonly DocumentType INCOMING_RETURNED_INVOICE = new DocumentType("INCOMING_RETURNED_INVOICE");
        public static readonly DocumentType VAT_INVOICE = new DocumentType("VAT_INVOICE");

        /// <summary>
        /// Any other string, null included, throws ArgumentException; the match is case-sensitive.
        /// </summary>
        public static DocumentType Parse(string value)
        {
            switch (value)
            {
                case "INCOMING_INVOICE":
                    return INCOMING_INVOICE;
                case "INCOMING_INVENTORY":
                    return INCOMING_INVENTORY;
                case "INTERNAL_TRANSFER":
                    return INTERNAL_TRANSFER;
                case "OUTGOING_INVOICE":
                    return OUTGOING_INVOICE;
                case "PRODUCTION_DOCUMENT":
                    return PRODUCTION_DOCUMENT;
                case "SALES_DOCUMENT":
                    return SALES_DOCUMENT;
                case "WRITEOFF_DOCUMENT":
                    return WRITEOFF_DOCUMENT;
                case "TRANSFORMATION_DOCUMENT":
                    return TRANSFORMATION_DOCUMENT;
                case "INCOMING_RETURNED_INVOICE":
                    return INCOMING_RETURNED_INVOICE;
                case "VAT_INVOICE":
                    return VAT_INVOICE;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on every call, in declaration order.
        /// </summary>
        public static DocumentType[] VALUES
        {
            get
            {
                return new[]
                {
                    INCOMING_INVOICE,
                    INCOMING_INVENTORY,
                    INTERNAL_TRANSFER,
                    OUTGOING_INVOICE,
                    PRODUCTION_DOCUMENT,
                    SALES_DOCUMENT,
                    WRITEOFF_DOCUMENT,
                    TRANSFORMATION_DOCUMENT,
                    INCOMING_RETURNED_INVOICE,
                    VAT_INVOICE
                };
            }
        }
    }
}
