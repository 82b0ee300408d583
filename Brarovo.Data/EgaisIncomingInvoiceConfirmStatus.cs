/*
 * Enum-like class with four static confirmation states for an incoming invoice, each carrying an
 * editable flag and a localization resource key. Parse maps an exact constant name back to the
 * shared instance, and VALUES lists the four states in declaration order.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [EnumClassAttribute]
    [DataClassAttribute("EgaisIncomingInvoiceConfirmStatus")]
    public class EgaisIncomingInvoiceConfirmStatus : global::Brarovo.Common.Localization.LocalizableName<EgaisIncomingInvoiceConfirmStatus> {
        /// <summary>
        /// RECEIVED is the only editable state; the other three pass false.
        /// </summary>
        public static readonly EgaisIncomingInvoiceConfirmStatus RECEIVED = new EgaisIncomingInvoiceConfirmStatus("RECEIVED", true);
        public static readonly EgaisIncomingInvoiceConfirmStatus CONFIRMED = new EgaisIncomingInvoiceConfirmStatus("CONFIRMED", false);
        public static readonly EgaisIncomingInvoiceConfirmStatus DISCARDED = new EgaisIncomingInvoiceConfirmStatus("DISCARDED", false);
        public static readonly EgaisIncomingInvoiceConfirmStatus REPEALED = new EgaisIncomingInvoiceConfirmStatus("REPEALED", false);
        private readonly bool editable;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Being private, it allows only these four instances. The key is the prefix plus the
        /// value, so CONFIRMED gives EGAISINCOMINGINVOICECONFIRMSTATUS_NAME_CONFIRMED.
        /// </summary>
        private EgaisIncomingInvoiceConfirmStatus(string __value, bool editable) {
            this.__value = __value;
            __nameResId = "EGAISINCOMINGINVOICECONFIRMSTATUS_NAME_" + __value;
            this.editable = editable;
        }
        /// <summary>
        /// The match is exact and case-sensitive, and any other text, null included, reaches the
        /// default branch and throws ArgumentException.
        /// </summary>
        public static EgaisIncomingInvoiceConfirmStatus Parse(string value) {
            switch (value) {
            case "RECEIVED":
                return RECEIVED;
            case "CONFIRMED":
                return CONFIRMED;
            case "DISCARDED":
                return DISCARDED;
            case "REPEALED":
                return REPEALED;
            default:
                throw new global::System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every call, so changing it does not affect the constants.
        /// </summary>
        public static EgaisIncomingInvoiceConfirmStatus[] VALUES {
            get {
                return new EgaisIncomingInvoiceConfirmStatus[]{RECEIVED, CONFIRMED, DISCARDED, REPEALED};
            }
        }

        public string _Value {
            get {
                return __value;
            }
        }

        public override string NameResId {
            get {
                return __nameResId;
            }
        }
		
		public bool Editable { get { return editable; } }
    }
}
