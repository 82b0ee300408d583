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

        /// <summary>
        /// The permissions to create (and edit), to process and to view documents of this type: its
        /// CAN_ACCESS_*_CREATE, _REALIZATION and _VIEW permissions (the inventory's CAN_EDIT_, CAN_PROCESS_
        /// and CAN_VIEW_INVENTORY). False, with nulls, for a type that has none (VAT_INVOICE). The outgoing
        /// invoice has no triple of its own and takes the invoices' one (a choice: no other names invoices).
        /// </summary>
        public bool TryGetPermissions(out Permission create, out Permission process, out Permission view)
        {
            Permission[] permissions =
                this == INCOMING_INVENTORY ? new[] { Permission.CAN_EDIT_INVENTORY, Permission.CAN_PROCESS_INVENTORY, Permission.CAN_VIEW_INVENTORY } :
                this == INTERNAL_TRANSFER ? new[] { Permission.CAN_ACCESS_INTERNAL_INVOICES_CREATE, Permission.CAN_ACCESS_INTERNAL_INVOICES_REALIZATION, Permission.CAN_ACCESS_INTERNAL_INVOICES_VIEW } :
                this == INCOMING_INVOICE || this == OUTGOING_INVOICE ? new[] { Permission.CAN_ACCESS_INVOICE_CREATE, Permission.CAN_ACCESS_INVOICE_REALIZATION, Permission.CAN_ACCESS_INVOICE_VIEW } :
                this == PRODUCTION_DOCUMENT ? new[] { Permission.CAN_ACCESS_PRODUCTION_CREATE, Permission.CAN_ACCESS_PRODUCTION_REALIZATION, Permission.CAN_ACCESS_PRODUCTION_VIEW } :
                this == SALES_DOCUMENT ? new[] { Permission.CAN_ACCESS_SALES_CREATE, Permission.CAN_ACCESS_SALES_REALIZATION, Permission.CAN_ACCESS_SALES_VIEW } :
                this == WRITEOFF_DOCUMENT ? new[] { Permission.CAN_ACCESS_WRITEOFF_CREATE, Permission.CAN_ACCESS_WRITEOFF_REALIZATION, Permission.CAN_ACCESS_WRITEOFF_VIEW } :
                this == TRANSFORMATION_DOCUMENT ? new[] { Permission.CAN_ACCESS_TRANSFORMATION_CREATE, Permission.CAN_ACCESS_TRANSFORMATION_REALIZATION, Permission.CAN_ACCESS_TRANSFORMATION_VIEW } :
                this == INCOMING_RETURNED_INVOICE ? new[] { Permission.CAN_ACCESS_INCOMING_RETURNED_INV_CREATE, Permission.CAN_ACCESS_INCOMING_RETURNED_INV_REALIZATION, Permission.CAN_ACCESS_INCOMING_RETURNED_INV_VIEW } :
                null;
            create = permissions?[0];
            process = permissions?[1];
            view = permissions?[2];
            return permissions != null;
        }
    }
}
