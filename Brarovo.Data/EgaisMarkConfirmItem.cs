/*
 * Line item of a mark confirmation with no state of its own. bRegId and the marks list come from
 * EgaisAbstractMarkDocumentItem, and both constructors forward their arguments unchanged.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;
using Brarovo.Common.Collections;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkConfirmItem")]
    public class EgaisMarkConfirmItem : EgaisAbstractMarkDocumentItem {

        protected EgaisMarkConfirmItem() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkConfirmItem(System.Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, EgaisProductInfo productInfo, string bRegId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo, bRegId) {
        }
        
        /// <summary>
        /// Short form that sets only the id, product info and bRegId.
        /// </summary>
        public EgaisMarkConfirmItem(System.Guid id, EgaisProductInfo productInfo, string bRegId) : base(id, productInfo, bRegId) {
        }
    }
}
