/*
 * Incoming EGAIS invoice that extends EgaisAbstractInvoice with a processing status, a
 * confirmation status, sourceRarId and senderRarId strings, a link to another incoming invoice, a
 * mark-confirm flag and several ticket records. The full constructor passes the header to the base
 * class and sets the statuses, both ids, the flag and the two EgaisConfirmTicketData records. The
 * short one sets only the statuses, sourceRarId and the flag. Neither constructor sets the invoice
 * link or the two EgaisResultData records, so these start null and are filled later through their
 * setters. Status, ConfirmStatus and SourceRarId refuse null on assignment.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisIncomingInvoice")]
    public class EgaisIncomingInvoice : EgaisAbstractInvoice, WithRequestRepealOutgoing {
        /// <summary>
        /// Has no default, so it stays null after the protected constructor until a value is
        /// assigned.
        /// </summary>
        [NotNullFieldAttribute]
        private EgaisIncomingInvoiceStatus status;
        [NotNullFieldAttribute]
        private EgaisIncomingInvoiceConfirmStatus confirmStatus;
        /// <summary>
        /// The empty-string default is replaced by the constructor argument, which is stored even
        /// if it is null.
        /// </summary>
        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private string sourceRarId = "";
        private string senderRarId;
        /// <summary>
        /// Not taken by either constructor, so the property is the only way to set it.
        /// </summary>
        private global::System.Nullable<global::System.Guid> internalIncomingInvoiceId;
        private bool useMarkConfirm;
        [System.ObsoleteAttribute("Deprecated in Java code")]
        private EgaisConfirmTicketData egaisConfirmData;
        /// <summary>
        /// This field and ticketActProcessData are never set by a constructor.
        /// </summary>
        private EgaisResultData ticketActReceiveData;
        private EgaisConfirmTicketData supplierConfirmData;
        private EgaisResultData ticketActProcessData;
        protected EgaisIncomingInvoice() {
        }
        /// <summary>
        /// Passes all header data to the base and sets every field of this class except
        /// internalIncomingInvoiceId, ticketActReceiveData and ticketActProcessData, which stay
        /// null.
        /// </summary>
        public EgaisIncomingInvoice(global::System.Guid id, global::System.Nullable<global::System.Guid> departmentId, EgaisApiVersion versionInvoice, string identityId, global::System.Nullable<bool> packed, string wbRegId, string wbNumber, global::System.Nullable<global::System.DateTime> wbDate, global::System.Nullable<global::System.DateTime> shippingDate, EgaisTransportInfo transportInfo, EgaisOrganizationInfo shipperInfo, User shipper, EgaisOrganizationInfo recipientInfo, EgaisOrganizationInfo supplierInfo, string invoiceBase, EgaisIncomingInvoiceStatus status, EgaisIncomingInvoiceConfirmStatus confirmStatus, string sourceRarId, string senderRarId, bool useMarkConfirm, EgaisConfirmTicketData egaisConfirmData, EgaisConfirmTicketData supplierConfirmData) : base(id, departmentId, versionInvoice, identityId, packed, wbRegId, wbNumber, wbDate, shippingDate, transportInfo, shipperInfo, shipper, recipientInfo, supplierInfo, invoiceBase) {
            this.status = status;
            this.confirmStatus = confirmStatus;
            this.sourceRarId = sourceRarId;
            this.senderRarId = senderRarId;
            this.useMarkConfirm = useMarkConfirm;
            this.egaisConfirmData = egaisConfirmData;
            this.supplierConfirmData = supplierConfirmData;
        }
        /// <summary>
        /// Leaves senderRarId and all four confirm and ticket records null, while useMarkConfirm is
        /// still taken from the caller.
        /// </summary>
        public EgaisIncomingInvoice(global::System.Guid id, EgaisApiVersion versionInvoice, EgaisOrganizationInfo shipperInfo, EgaisOrganizationInfo recipientInfo, EgaisIncomingInvoiceStatus status, EgaisIncomingInvoiceConfirmStatus confirmStatus, string sourceRarId, bool useMarkConfirm) : base(id, versionInvoice, shipperInfo, recipientInfo) {
            this.status = status;
            this.confirmStatus = confirmStatus;
            this.sourceRarId = sourceRarId;
            this.useMarkConfirm = useMarkConfirm;
        }
        public EgaisIncomingInvoiceStatus Status {
            get {
                return status;
            }
            set {
                // Only assignment through this property is checked, and a status passed to a
                // constructor is stored unchecked.
                if (value == null) {
                    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.status = value;
            }
        }

        public EgaisIncomingInvoiceConfirmStatus ConfirmStatus {
            get {
                return confirmStatus;
            }
            set {
                if (value == null) {
                    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.confirmStatus = value;
            }
        }

        /// <summary>
        /// An empty string is accepted here, and only null is refused.
        /// </summary>
        public string SourceRarId {
            get {
                return sourceRarId;
            }
            set {
                if (value == null) {
                    throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.sourceRarId = value;
            }
        }

        /// <summary>
        /// Optional, so unlike SourceRarId it has no not-null check.
        /// </summary>
        public string SenderRarId {
            get {
                return senderRarId;
            }
            set {
                this.senderRarId = value;
            }
        }

        /// <summary>
        /// Входящая накладная (если данный документ - аннулирование)
        /// </summary>
        public global::System.Nullable<global::System.Guid> InternalIncomingInvoiceId {
            get {
                return internalIncomingInvoiceId;
            }
            set {
                this.internalIncomingInvoiceId = value;
            }
        }

        /// <summary>
        /// Использовать отметку приёмки?
        /// </summary>
        public bool UseMarkConfirm {
            // Set by both constructors; objects built by the protected constructor keep the bool
            // default of false.
            get {
                return useMarkConfirm;
            }
            set {
                this.useMarkConfirm = value;
            }
        }

        [System.ObsoleteAttribute("Deprecated in Java code")]
        public EgaisConfirmTicketData EgaisConfirmData {
            // Set by the full constructor and otherwise only through this setter.
            get {
                return egaisConfirmData;
            }
            set {
                this.egaisConfirmData = value;
            }
        }

        /// <summary>
        /// Запись об отметке приёмки от TTN
        /// </summary>
        public EgaisResultData TicketActReceiveData {
            get {
                return ticketActReceiveData;
            }
            set {
                this.ticketActReceiveData = value;
            }
        }

        /// <summary>
        /// Запись об отметке приёмки от поставщика
        /// </summary>
        public EgaisConfirmTicketData SupplierConfirmData {
            // Shares the EgaisConfirmTicketData type with EgaisConfirmData, while the receive and
            // process records use EgaisResultData.
            get {
                return supplierConfirmData;
            }
            set {
                this.supplierConfirmData = value;
            }
        }

        /// <summary>
        /// Запись об отметке обработки
        /// </summary>
        public EgaisResultData TicketActProcessData {
            get {
                return ticketActProcessData;
            }
            set {
                this.ticketActProcessData = value;
            }
        }
    }
}
