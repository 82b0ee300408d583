/*
 * Holds one item entry of a ticket as two strings, an identity id and a registration id, stored in
 * plain fields with pass-through properties and no validation. Unlike EgaisBTicket, it carries no
 * Guid and derives from no base class.
 */
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XML;
using Brarovo.Framework.Data.Synchronization;

namespace Brarovo.Data
{
    [DataClass("EgaisBTicketItem")]
    public class EgaisBTicketItem
    {
        #region EGAIS_B_TICKET_ITEM.IDENTITY_ID
        private string identityId;

        public string IdentityId
        {
            get { return identityId; }
            set { identityId = value; }
        }
        #endregion
        #region EGAIS_B_TICKET_ITEM.B_REG_ID
        private string bRegId;

        public string BRegId
        {
            get { return bRegId; }
            set { bRegId = value; }
        }
        #endregion

        /// <summary>
        /// Creates an item with both ids null.
        /// </summary>
        protected EgaisBTicketItem() {
        }

        /// <summary>
        /// Stores both strings as given; null and empty values are accepted without checks.
        /// </summary>
        public EgaisBTicketItem(string identityId, string bRegId)
        {
            this.identityId = identityId;
            this.bRegId = bRegId;
        }
    }
}
