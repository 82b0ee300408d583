/*
 * Mark fix document with no state of its own. Both constructors forward to
 * EgaisAbstractMarkDocument, one with a department id and one without.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkFix")]
    public class EgaisMarkFix : EgaisAbstractMarkDocument {
        
        protected EgaisMarkFix() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkFix(System.Guid id, System.Nullable<System.Guid> departmentId, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, departmentId, sourceRarId, status) {
        }
        
        /// <summary>
        /// Leaves the department id to whatever the base constructor assigns.
        /// </summary>
        public EgaisMarkFix(System.Guid id, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, sourceRarId, status) {
        }
    }
}
