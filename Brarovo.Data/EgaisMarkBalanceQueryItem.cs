/*
 * Balance-query item that adds an optional integer volume to the bRegId and marks inherited from
 * EgaisAbstractMarkDocumentItem. Its constructors forward unchanged, so volume starts null and
 * changes only through Volume.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;
using Brarovo.Common.Collections;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkBalanceQueryItem")]
    public class EgaisMarkBalanceQueryItem : EgaisAbstractMarkDocumentItem {
        
        /// <summary>
        /// Nullable, so an unknown volume stays distinct from zero.
        /// </summary>
        private System.Nullable<System.Int32> volume;

        protected EgaisMarkBalanceQueryItem() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkBalanceQueryItem(System.Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, EgaisProductInfo productInfo, string bRegId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo, bRegId) {
        }
        
        public EgaisMarkBalanceQueryItem(System.Guid id, EgaisProductInfo productInfo, string bRegId) : base(id, productInfo, bRegId) {
        }
        
        public System.Nullable<System.Int32> Volume { 
            get {
                return this.volume;
            }
            set {
                 this.volume = value;
            }
        }
    }
}
