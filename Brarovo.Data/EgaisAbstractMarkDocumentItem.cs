/*
 * Base for line items of mark documents. On top of EgaisAbstractDocumentItem it keeps a bRegId
 * string and a list of EgaisMark values. The mark confirm, fix and balance query items pass their
 * bRegId through these constructors, and code fills Marks in place because the list has no setter.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisAbstractMarkDocumentItem")]
    public abstract class EgaisAbstractMarkDocumentItem : EgaisAbstractDocumentItem {
        
        /// <summary>
        /// Starts as an empty string, so an object built by the protected constructor already meets
        /// the not-null rule.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private string bRegId = "";
        
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.List<EgaisMark> marks = new System.Collections.Generic.List<EgaisMark>();

        protected EgaisAbstractMarkDocumentItem() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        protected EgaisAbstractMarkDocumentItem(System.Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, EgaisProductInfo productInfo, string bRegId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo) {
            // Only the BRegId setter refuses null, and both constructors store the argument
            // exactly as given.
            this.bRegId = bRegId;
        }
        
        protected EgaisAbstractMarkDocumentItem(System.Guid id, EgaisProductInfo productInfo, string bRegId) : base(id, productInfo) {
            this.bRegId = bRegId;
        }
        
        public string BRegId { 
            get {
                return this.bRegId;
            }
            set {
                 if ((object)value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.bRegId = value;
            }
        }
        
        /// <summary>
        /// Returns the one list created with the object, so marks are added to it directly and it
        /// is never null.
        /// </summary>
        public System.Collections.Generic.List<EgaisMark> Marks {
            get {
                return this.marks;
            }
        }
    }
}
