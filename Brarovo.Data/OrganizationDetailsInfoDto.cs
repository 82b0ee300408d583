/*
 * Extends the customer organization details with the id of the customer they belong to. All
 * organization fields are handled by the base class.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для передачи данных об организации-контрагенте
    /// </summary>
    [DataClass("OrganizationDetailsInfoDto")]
    public class OrganizationDetailsInfoDto : CustomerOrganizationDetailsInfoDto
    {
        /// <summary>
        /// customerId keeps its default value here.
        /// </summary>
        protected OrganizationDetailsInfoDto() {
        }
        
        /// <summary>
        /// Forwards the seven organization values to the base in order and then sets customerId.
        /// </summary>
        public OrganizationDetailsInfoDto(string name, string code, string accountingReasonCode, string recipientCode, string address, CustomerOrganizationDetailsFullAddressDto fullAddress, CustomerPublicOrganizationDetailsInfoDto publicAuthorityInfo, Guid customerId) : base(name, code, accountingReasonCode, recipientCode, address, fullAddress, publicAuthorityInfo) {
            this.customerId = customerId;
        }
        
        /// <summary>
        /// Passes only name to the base; the other organization details keep whatever the base's
        /// single-argument constructor gives them.
        /// </summary>
        public OrganizationDetailsInfoDto(string name, Guid customerId) : base(name) {
            this.customerId = customerId;
        }
        
        /// <summary>
        /// Идентификатор учетчика
        /// </summary>
        private Guid customerId;
        
        public Guid CustomerId {
            get {
                return customerId;
            }
            set {
                customerId = value;
            }
        }
    }
}
