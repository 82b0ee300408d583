/*
 * Holds one ticket record as a cached entity keyed by a Guid. It carries source and sender ids, an
 * identity, a fix number and date, waybill registration data, three organization descriptions and
 * a list of item entries. Every value sits in a plain field behind a pass-through property, so
 * nothing is checked or converted on get or set. The full constructor fills every scalar and
 * organization field, while the Guid-only constructor leaves them null. Neither constructor sets
 * Items, so it reads as null until someone assigns a list.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    /// <summary>
    /// The DataClass name is a separate string from the class name, so renaming the class alone
    /// does not change the registered name.
    /// </summary>
    [DataClass("EgaisBTicket")]
    public class EgaisBTicket : CachedEntity
    {
        #region EGAIS_B_TICKET.SOURCE_RAR_ID
        private string sourceRarId;

        public string SourceRarId
        {
            get { return sourceRarId; }
            set { sourceRarId = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.SENDER_RAR_ID
        private string senderRarId;

        public string SenderRarId
        {
            get { return senderRarId; }
            set { senderRarId = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.IDENTITY
        private string identity;

        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.EGAIS_FIX_NUMBER
        private string egaisFixNumber;

        public string EgaisFixNumber
        {
            get { return egaisFixNumber; }
            set { egaisFixNumber = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.EGAIS_FIX_DATE
        /// <summary>
        /// Nullable, so a ticket without a fix date holds null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? egaisFixDate;

        public DateTime? EgaisFixDate
        {
            get { return egaisFixDate; }
            set { egaisFixDate = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.WB_REG_ID
        private string wbRegId;

        public string WbRegId
        {
            get { return wbRegId; }
            set { wbRegId = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.WB_NUMBER
        private string wbNumber;

        public string WbNumber
        {
            get { return wbNumber; }
            set { wbNumber = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.WB_DATE
        /// <summary>
        /// Nullable like EgaisFixDate, so a missing waybill date stays null.
        /// </summary>
        private DateTime? wbDate;

        public DateTime? WbDate
        {
            get { return wbDate; }
            set { wbDate = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.SHIPPER_INFO
        /// <summary>
        /// The three organization fields hold references to EgaisOrganizationInfo objects, and the
        /// constructor and setters store the reference itself rather than a copy. A caller that
        /// later edits the passed object therefore changes what this ticket sees.
        /// </summary>
        private EgaisOrganizationInfo shipperInfo;

        public EgaisOrganizationInfo ShipperInfo
        {
            get { return shipperInfo; }
            set { shipperInfo = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.RECIPIENT_INFO
        private EgaisOrganizationInfo recipientInfo;

        public EgaisOrganizationInfo RecipientInfo
        {
            get { return recipientInfo; }
            set { recipientInfo = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.SUPPLIER_INFO
        private EgaisOrganizationInfo supplierInfo;

        public EgaisOrganizationInfo SupplierInfo
        {
            get { return supplierInfo; }
            set { supplierInfo = value; }
        }
        #endregion
        #region EGAIS_B_TICKET.EGAIS_B_TICKET_ITEM
        /// <summary>
        /// Not assigned by either public constructor, so it is null until set. Code reading Items
        /// must allow for null as well as an empty list.
        /// </summary>
        private List<EgaisBTicketItem> items;

        public List<EgaisBTicketItem> Items
        {
            get { return items; }
            set { items = value; }
        }
        #endregion

        /// <summary>
        /// Calls the base class's parameterless constructor, so no Guid is passed to CachedEntity
        /// on this path.
        /// </summary>
        protected EgaisBTicket() {
        }

        /// <summary>
        /// Hands the id to CachedEntity and stores the other eleven arguments unchanged, with no
        /// null or format checks. Items is not touched.
        /// </summary>
        public EgaisBTicket(Guid id, string sourceRarId, string senderRarId, string identity, string egaisFixNumber, DateTime? egaisFixDate, string wbRegId, string wbNumber, DateTime? wbDate, EgaisOrganizationInfo shipperInfo, EgaisOrganizationInfo recipientInfo, EgaisOrganizationInfo supplierInfo)
            : base(id)
        {
            this.sourceRarId = sourceRarId;
            this.senderRarId = senderRarId;
            this.identity = identity;
            this.egaisFixNumber = egaisFixNumber;
            this.egaisFixDate = egaisFixDate;
            this.wbRegId = wbRegId;
            this.wbNumber = wbNumber;
            this.wbDate = wbDate;
            this.shipperInfo = shipperInfo;
            this.recipientInfo = recipientInfo;
            this.supplierInfo = supplierInfo;
        }

        /// <summary>
        /// Gives the ticket only its id, and every other field keeps its default of null.
        /// </summary>
        public EgaisBTicket(Guid id)
            : base(id)
        {
        }

    }
}
