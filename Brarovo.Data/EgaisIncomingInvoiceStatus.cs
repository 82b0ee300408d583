/*
 * Enum-like class with eleven processing states for an incoming invoice, each a static instance
 * with four flags: editable, accountable, cancelled and repealed. Checked state by state, each one
 * has exactly one of editable, accountable or cancelled set. Repealed is set only for
 * REPEALED_LATER, which is also accountable. Parse maps the stored constant name back to the
 * shared instance, VALUES lists all eleven in declaration order, and NameResId gives the
 * localization key.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [EnumClassAttribute]
    [DataClassAttribute("EgaisIncomingInvoiceStatus")]
    public class EgaisIncomingInvoiceStatus : global::Brarovo.Common.Localization.LocalizableName<EgaisIncomingInvoiceStatus>, EgaisEditableStatus
    {
        /// <summary>
        /// The editable states are NO_ACK, ERROR_TO_SEND and CHANGED_ACT_REJECTED_BY_EGAIS.
        /// </summary>
        public static readonly EgaisIncomingInvoiceStatus NO_ACK = new EgaisIncomingInvoiceStatus("NO_ACK", true, false, false, false);
        /// <summary>
        /// The accountable states are TO_SEND, SENT, both CHANGED_ACT_CONFIRMED states, CONFIRMED
        /// and REPEALED_LATER.
        /// </summary>
        public static readonly EgaisIncomingInvoiceStatus TO_SEND = new EgaisIncomingInvoiceStatus("TO_SEND", false, true, false, false);
        public static readonly EgaisIncomingInvoiceStatus SENT = new EgaisIncomingInvoiceStatus("SENT", false, true, false, false);
        public static readonly EgaisIncomingInvoiceStatus ERROR_TO_SEND = new EgaisIncomingInvoiceStatus("ERROR_TO_SEND", true, false, false, false);
        public static readonly EgaisIncomingInvoiceStatus CHANGED_ACT_CONFIRMED_BY_EGAIS = new EgaisIncomingInvoiceStatus("CHANGED_ACT_CONFIRMED_BY_EGAIS", false, true, false, false);
        public static readonly EgaisIncomingInvoiceStatus CHANGED_ACT_REJECTED_BY_EGAIS = new EgaisIncomingInvoiceStatus("CHANGED_ACT_REJECTED_BY_EGAIS", true, false, false, false);
        public static readonly EgaisIncomingInvoiceStatus CHANGED_ACT_CONFIRMED_BY_SUPPLIER = new EgaisIncomingInvoiceStatus("CHANGED_ACT_CONFIRMED_BY_SUPPLIER", false, true, false, false);
        /// <summary>
        /// This state and REJECTED are the only cancelled ones, and neither is editable or
        /// accountable.
        /// </summary>
        public static readonly EgaisIncomingInvoiceStatus CHANGED_ACT_REJECTED_BY_SUPPLIER = new EgaisIncomingInvoiceStatus("CHANGED_ACT_REJECTED_BY_SUPPLIER", false, false, true, false);
        public static readonly EgaisIncomingInvoiceStatus CONFIRMED = new EgaisIncomingInvoiceStatus("CONFIRMED", false, true, false, false);
        public static readonly EgaisIncomingInvoiceStatus REJECTED = new EgaisIncomingInvoiceStatus("REJECTED", false, false, true, false);
        /// <summary>
        /// The only state with two flags set: accountable and repealed.
        /// </summary>
        public static readonly EgaisIncomingInvoiceStatus REPEALED_LATER = new EgaisIncomingInvoiceStatus("REPEALED_LATER", false, true, false, true);
        private readonly bool editable;
        private readonly bool accountable;
        private readonly bool cancelled;
        private readonly bool repealed;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Arguments follow the order editable, accountable, cancelled, repealed. For example, SENT
        /// passes false, true, false, false, so it is accountable only, and its key becomes
        /// EGAISINCOMINGINVOICESTATUS_NAME_SENT.
        /// </summary>
        private EgaisIncomingInvoiceStatus(string __value, bool editable, bool accountable, bool cancelled, bool repealed)
        {
            this.__value = __value;
            __nameResId = "EGAISINCOMINGINVOICESTATUS_NAME_" + __value;
            this.editable = editable;
            this.accountable = accountable;
            this.cancelled = cancelled;
            this.repealed = repealed;
        }

        /// <summary>
        /// Exact, case-sensitive match against the eleven names, where unknown text or null reaches
        /// the default branch and throws ArgumentException.
        /// </summary>
        public static EgaisIncomingInvoiceStatus Parse(string value)
        {
            switch (value)
            {
                case "NO_ACK":
                    return NO_ACK;
                case "TO_SEND":
                    return TO_SEND;
                case "SENT":
                    return SENT;
                case "ERROR_TO_SEND":
                    return ERROR_TO_SEND;
                case "CHANGED_ACT_CONFIRMED_BY_EGAIS":
                    return CHANGED_ACT_CONFIRMED_BY_EGAIS;
                case "CHANGED_ACT_REJECTED_BY_EGAIS":
                    return CHANGED_ACT_REJECTED_BY_EGAIS;
                case "CHANGED_ACT_CONFIRMED_BY_SUPPLIER":
                    return CHANGED_ACT_CONFIRMED_BY_SUPPLIER;
                case "CHANGED_ACT_REJECTED_BY_SUPPLIER":
                    return CHANGED_ACT_REJECTED_BY_SUPPLIER;
                case "CONFIRMED":
                    return CONFIRMED;
                case "REJECTED":
                    return REJECTED;
                case "REPEALED_LATER":
                    return REPEALED_LATER;
                default:
                    throw new global::System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static EgaisIncomingInvoiceStatus[] VALUES
        {
            get
            {
                // Returns a new array each time, in declaration order. A state added to the class
                // must also be added here and in Parse, or it will be missing from both.
                return new EgaisIncomingInvoiceStatus[]{NO_ACK, TO_SEND, SENT, ERROR_TO_SEND, CHANGED_ACT_CONFIRMED_BY_EGAIS, CHANGED_ACT_REJECTED_BY_EGAIS, CHANGED_ACT_CONFIRMED_BY_SUPPLIER, CHANGED_ACT_REJECTED_BY_SUPPLIER, CONFIRMED, REJECTED, REPEALED_LATER};
            }
        }

        public string _Value
        {
            get
            {
                return __value;
            }
        }

        public override string NameResId
        {
            get
            {
                return __nameResId;
            }
        }

        public bool Editable
        {
            get
            {
                return editable;
            }
        }

        public bool Accountable
        {
            get
            {
                return accountable;
            }
        }

        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
        }

        public bool Repealed
        {
            get
            {
                return repealed;
            }
        }
    }
}
