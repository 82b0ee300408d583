/*
 * Mark unfix document with no fields of its own. Both constructors forward to
 * EgaisAbstractMarkDocument and differ only in whether a department id is passed.
 */
using System; 
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkUnFix")]
    public class EgaisMarkUnFix : EgaisAbstractMarkDocument {
        
        protected EgaisMarkUnFix() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkUnFix(System.Guid id, System.Nullable<System.Guid> departmentId, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, departmentId, sourceRarId, status) {
        }
        
        /// <summary>
        /// Without a department id, which leaves that field to the base constructor.
        /// </summary>
        public EgaisMarkUnFix(System.Guid id, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, sourceRarId, status) {
        }
    }
}
