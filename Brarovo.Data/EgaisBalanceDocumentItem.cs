/*
 * Extends EgaisAbstractDocumentItem with two registration-id strings for a balance document line.
 * The shared line data is handed to the base class: id, number, product, unit, container and
 * product info. This type only adds ARegId and BRegId on top of that data.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Serialization.XML;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data.Synchronization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EgaisBalanceDocumentItem")]
    public class EgaisBalanceDocumentItem : EgaisAbstractDocumentItem
    {
        #region EGAIS_BALANCE_DOCUMENT_ITEM.A_REG_ID
        private string aRegId;

        public string ARegId
        {
            get { return aRegId; }
            set { aRegId = value; }
        }
        #endregion
        #region EGAIS_BALANCE_DOCUMENT_ITEM.B_REG_ID
        private string bRegId;

        public string BRegId
        {
            get { return bRegId; }
            set { bRegId = value; }
        }
        #endregion

        /// <summary>
        /// Empty instance built through the base class's parameterless constructor; both ids stay
        /// null.
        /// </summary>
        protected EgaisBalanceDocumentItem():base() {
        }
        
        /// <summary>
        /// Passes the first six arguments to the base constructor in the same order, then stores
        /// the two registration ids without checks.
        /// </summary>
        public EgaisBalanceDocumentItem(Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo, string aRegId, string bRegId)
            : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
            this.aRegId = aRegId;
            this.bRegId = bRegId;
        }

        /// <summary>
        /// Short form in which only the id and product info reach the base. ARegId and BRegId stay
        /// null until set.
        /// </summary>
        public EgaisBalanceDocumentItem(Guid id, EgaisProductInfo productInfo)
            : base(id, productInfo)
        {
        }
    }
}
