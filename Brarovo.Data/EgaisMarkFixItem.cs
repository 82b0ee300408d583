using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;
using Brarovo.Common.Collections;

namespace Brarovo.Data {
    /// <summary>
    /// Fix item. Unlike the sibling items, its parameterless constructor is public for RPC use.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("EgaisMarkFixItem")]
    public class EgaisMarkFixItem : EgaisAbstractMarkDocumentItem {
        
        /// <summary>
        /// Although this constructor is public, 
        /// it is advisable not to call it in C# code, 
        /// because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisMarkFixItem() {}
        
        public EgaisMarkFixItem(System.Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, EgaisProductInfo productInfo, string bRegId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo, bRegId) {
        }
        
        /// <summary>
        /// Short constructor; num defaults to 0 and the product fields stay null.
        /// </summary>
        public EgaisMarkFixItem(System.Guid id, EgaisProductInfo productInfo, string bRegId) : base(id, productInfo, bRegId) {
        }
    }
}
