/*
 * Line item of an incoming EGAIS invoice. It adds nothing to EgaisAbstractInvoiceItem and passes
 * every constructor argument straight through, including the party, registration ids and excise
 * details.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("EgaisIncomingInvoiceItem")]
    public class EgaisIncomingInvoiceItem : EgaisAbstractInvoiceItem
    {
        protected EgaisIncomingInvoiceItem()
        {
        }

        public EgaisIncomingInvoiceItem(System.Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, EgaisProductInfo productInfo, string identityId, string packId, string party, string aRegId, string bRegId, string exciseNumber, System.Nullable<DateTime> exciseDate, decimal? exciseSum, decimal? exciseBs, EgaisOrganizationInfo originalClient) : base(id, num, supplierProduct, amountUnit, containerId, productInfo, identityId, packId, party, aRegId, bRegId, exciseNumber, exciseDate, exciseSum, exciseBs, originalClient)
        {
        }

        /// <summary>
        /// Minimal form that supplies only the id, product info, identityId and aRegId.
        /// </summary>
        public EgaisIncomingInvoiceItem(System.Guid id, EgaisProductInfo productInfo, string identityId, string aRegId) : base(id, productInfo, identityId, aRegId)
        {
        }
    }
}
