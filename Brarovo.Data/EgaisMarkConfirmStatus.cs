/*
 * Enum-like class with three mark confirm states. Each instance carries a HashSet of
 * EgaisInternalDocumentStatus values, deserialized from an embedded XML string when the type is
 * first initialized. PENDING and UPDATING both hold a one-element set containing UPDATING, while
 * COMPLETED holds nine values. If any of these deserializations throws during type initialization,
 * every later use of the type fails with TypeInitializationException.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.EnumClass]
    [Brarovo.Framework.Data.DataClass("EgaisMarkConfirmStatus")]
    public class EgaisMarkConfirmStatus : Brarovo.Common.Localization.LocalizableName<EgaisMarkConfirmStatus>{
        
        public static readonly EgaisMarkConfirmStatus PENDING = new EgaisMarkConfirmStatus("PENDING", Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<System.Collections.Generic.HashSet<EgaisInternalDocumentStatus>>("<r><i cls=\"EgaisInternalDocumentStatus\">UPDATING</i></r>", false));
        
        public static readonly EgaisMarkConfirmStatus UPDATING = new EgaisMarkConfirmStatus("UPDATING", Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<System.Collections.Generic.HashSet<EgaisInternalDocumentStatus>>("<r><i cls=\"EgaisInternalDocumentStatus\">UPDATING</i></r>", false));        
        /// <summary>
        /// Акт отметки приёмки был сохранён в ПУ после получения подтверждения приёмки ТТН.
        /// </summary>
        public static readonly EgaisMarkConfirmStatus COMPLETED = new EgaisMarkConfirmStatus("COMPLETED", Brarovo.Framework.Common.XmlSerialization.Serializer.Deserialize<System.Collections.Generic.HashSet<EgaisInternalDocumentStatus>>("<r><i cls=\"EgaisInternalDocumentStatus\">UPDATING</i><i cls=\"EgaisInternalDocumentStatus\">TO_SEND</i><i cls=\"EgaisInternalDocumentStatus\">PENDING_TO_SEND</i><i cls=\"EgaisInternalDocumentStatus\">SENT</i><i cls=\"EgaisInternalDocumentStatus\">ERROR_TO_SEND</i><i cls=\"EgaisInternalDocumentStatus\">REJECTED_BY_EGAIS</i><i cls=\"EgaisInternalDocumentStatus\">RECEIVED_BY_EGAIS</i><i cls=\"EgaisInternalDocumentStatus\">PROCESSED_BY_EGAIS</i><i cls=\"EgaisInternalDocumentStatus\">REPEALED_LATER</i></r>", false));
        /// <summary>
        /// The Statuses getter returns this same set, not a copy, so it is shared by every holder
        /// of this status.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<EgaisInternalDocumentStatus> statuses;
        
        private readonly String __value;
        private readonly String __nameResId;

        /// <summary>
        /// Being private, it allows only the three static instances. The key is the prefix plus the
        /// value, so PENDING gives EGAISMARKCONFIRMSTATUS_NAME_PENDING.
        /// </summary>
        private EgaisMarkConfirmStatus(String __value, System.Collections.Generic.HashSet<EgaisInternalDocumentStatus> statuses) {
            this.__value = __value;
            this.__nameResId = "EGAISMARKCONFIRMSTATUS_NAME_" + __value;
            this.statuses = statuses;
        }
        
        /// <summary>
        /// Case-sensitive, and any other string, null included, throws ArgumentException.
        /// </summary>
        public static EgaisMarkConfirmStatus Parse(String value) {
            switch (value) {
                case "PENDING":
                    return PENDING;
                case "UPDATING":
                    return UPDATING;
                case "COMPLETED":
                    return COMPLETED;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// Returns a new array on each call, in declaration order.
        /// </summary>
        public static EgaisMarkConfirmStatus[] VALUES {
            get {
                return new EgaisMarkConfirmStatus[] { PENDING, UPDATING, COMPLETED };
            }
        }
        
        public String _Value {
            get {
                return this.__value;
            }
        }
        
        public override string NameResId {
            get {
                return this.__nameResId;
            }
        }
        
        /// <summary>
        /// COMPLETED holds UPDATING, TO_SEND, PENDING_TO_SEND, SENT, ERROR_TO_SEND,
        /// REJECTED_BY_EGAIS, RECEIVED_BY_EGAIS, PROCESSED_BY_EGAIS and REPEALED_LATER, while
        /// PENDING and UPDATING hold only UPDATING.
        /// </summary>
        public System.Collections.Generic.HashSet<EgaisInternalDocumentStatus> Statuses {
            get {
               return this.statuses;
            }    
        }
    }
}
