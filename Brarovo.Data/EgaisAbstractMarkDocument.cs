/*
 * Shared base for EgaisMarkBalanceQuery, EgaisMarkFix and EgaisMarkUnFix. It adds no state of its
 * own and only forwards its constructors to EgaisAbstractInternalDocument.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClass("EgaisAbstractMarkDocument")]
    public abstract class EgaisAbstractMarkDocument : EgaisAbstractInternalDocument {
        
        protected EgaisAbstractMarkDocument() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        protected EgaisAbstractMarkDocument(System.Guid id, System.Nullable<System.Guid> departmentId, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, departmentId, sourceRarId, status) {
        }
    
        /// <summary>
        /// Variant without a department id, which leaves that field to whatever the base
        /// constructor assigns.
        /// </summary>
        protected EgaisAbstractMarkDocument(System.Guid id, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, sourceRarId, status) {
        }
    }
}
