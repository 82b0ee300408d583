/*
 * Defines a fixed, enum-like set of ten document statuses, each with three flags (editable,
 * accountable, repealed) and a resource key for its localized name. It derives from
 * LocalizableName and implements EgaisEditableStatus, and exposes the flags through read-only
 * properties. The constructor is private, so the listed instances are the only ones. Parse turns a
 * name into its shared instance, and VALUES lists all ten in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Localization.SideSpecific;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisInternalDocumentStatus")]
    [EnumClass]
    public class EgaisInternalDocumentStatus : LocalizableName<EgaisInternalDocumentStatus>, EgaisEditableStatus
    {
        /// <summary>
        /// Arguments are name, editable, accountable and repealed. Across all ten constants exactly
        /// one of editable and accountable is true. UPDATING, for example, is accountable but not
        /// editable, while NO_ACK is editable but not accountable.
        /// </summary>
        public static readonly EgaisInternalDocumentStatus UPDATING = new EgaisInternalDocumentStatus("UPDATING", false, true, false);

        public static readonly EgaisInternalDocumentStatus NO_ACK = new EgaisInternalDocumentStatus("NO_ACK", true, false, false);

        public static readonly EgaisInternalDocumentStatus TO_SEND = new EgaisInternalDocumentStatus("TO_SEND", false, true, false);

        public static readonly EgaisInternalDocumentStatus PENDING_TO_SEND = new EgaisInternalDocumentStatus("PENDING_TO_SEND", true, false, false);

        public static readonly EgaisInternalDocumentStatus SENT = new EgaisInternalDocumentStatus("SENT", false, true, false);

        /// <summary>
        /// The error and rejection states share the NO_ACK and PENDING_TO_SEND flags: editable, not
        /// accountable and not repealed.
        /// </summary>
        public static readonly EgaisInternalDocumentStatus ERROR_TO_SEND = new EgaisInternalDocumentStatus("ERROR_TO_SEND", true, false, false);

        public static readonly EgaisInternalDocumentStatus REJECTED_BY_EGAIS = new EgaisInternalDocumentStatus("REJECTED_BY_EGAIS", true, false, false);

        public static readonly EgaisInternalDocumentStatus RECEIVED_BY_EGAIS = new EgaisInternalDocumentStatus("RECEIVED_BY_EGAIS", false, true, false);

        public static readonly EgaisInternalDocumentStatus PROCESSED_BY_EGAIS = new EgaisInternalDocumentStatus("PROCESSED_BY_EGAIS", false, true, false);

        /// <summary>
        /// The only status with the repealed flag set. It is also accountable and not editable.
        /// </summary>
        public static readonly EgaisInternalDocumentStatus REPEALED_LATER = new EgaisInternalDocumentStatus("REPEALED_LATER", false, true, true);

        /// <summary>
        /// Exact, case-sensitive name match that returns the shared instance. Any other string, or
        /// null, throws ArgumentException.
        /// </summary>
        public static EgaisInternalDocumentStatus Parse(String value) {
            switch (value) {
                case "UPDATING":
                    return UPDATING;
                case "NO_ACK":
                    return NO_ACK;
                case "TO_SEND":
                    return TO_SEND;
                case "PENDING_TO_SEND":
                    return PENDING_TO_SEND;
                case "SENT":
                    return SENT;
                case "ERROR_TO_SEND":
                    return ERROR_TO_SEND;
                case "REJECTED_BY_EGAIS":
                    return REJECTED_BY_EGAIS;
                case "RECEIVED_BY_EGAIS":
                    return RECEIVED_BY_EGAIS;
                case "PROCESSED_BY_EGAIS":
                    return PROCESSED_BY_EGAIS;
                case "REPEALED_LATER":
                    return REPEALED_LATER;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on each read, in declaration order. A new constant must be added here and in
        /// Parse as well as declared.
        /// </summary>
        public static EgaisInternalDocumentStatus[] VALUES {
            get 
            {
                return new EgaisInternalDocumentStatus[ ]{UPDATING, NO_ACK, TO_SEND, PENDING_TO_SEND, SENT, ERROR_TO_SEND, REJECTED_BY_EGAIS, RECEIVED_BY_EGAIS, PROCESSED_BY_EGAIS, REPEALED_LATER};
            }
        }

        private readonly bool editable;
        private readonly bool accountable;
        private readonly bool repealed;
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Builds the resource key by prefixing the name. For example, SENT gives
        /// 'EGAISINTERNALDOCUMENTSTATUS_NAME_SENT', so renaming a constant also changes the key its
        /// localized text must be stored under.
        /// </summary>
        private EgaisInternalDocumentStatus(string __value, bool editable, bool accountable, bool repealed) {
            this.__value = __value;
            this.__nameResId = "EGAISINTERNALDOCUMENTSTATUS_NAME_" + __value;
            this.editable = editable;
            this.accountable = accountable;
            this.repealed = repealed;
        }


        public string _Value {
            get { return __value; }
        }

        /// <summary>
        /// Supplies the per-constant key built in the constructor to the LocalizableName base.
        /// </summary>
        public override String NameResId {
            get { return __nameResId; }
        }

        public bool Editable {
            get { return editable; }
        }
        public bool Accountable {
            get { return accountable; }
        }
        public bool Repealed {
            get { return repealed; }
        }
    }
}
