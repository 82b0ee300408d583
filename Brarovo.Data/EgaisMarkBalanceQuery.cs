/*
 * Mark document that adds a string-to-string parameter dictionary to the inherited
 * internal-document state, while its constructors only forward to EgaisAbstractMarkDocument. The
 * dictionary exists from construction and has no setter, so callers fill Parameters in place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;
using Brarovo.Common.Collections;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkBalanceQuery")]
    public class EgaisMarkBalanceQuery : EgaisAbstractMarkDocument {
        
        /// <summary>
        /// A standard Dictionary, so Add with a duplicate key throws while the indexer overwrites
        /// the old value.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();

        protected EgaisMarkBalanceQuery() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkBalanceQuery(System.Guid id, System.Nullable<System.Guid> departmentId, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, departmentId, sourceRarId, status) {
        }
        
        public EgaisMarkBalanceQuery(System.Guid id, string sourceRarId, EgaisInternalDocumentStatus status) : base(id, sourceRarId, status) {
        }
        
        public System.Collections.Generic.Dictionary<string, string> Parameters { 
            get {
                return this.parameters;
            }
        }
    }
}
