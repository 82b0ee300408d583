/*
 * Stub document for mark fixes on top of EgaisAbstractStubDocument, adding no fields. Both
 * constructors take an id, an incoming date and a document number. Only the longer one also passes
 * a DocumentStatus, so the shorter one leaves the status to the base class.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClass("EgaisMarkFixStubDocument")]
    public class EgaisMarkFixStubDocument : EgaisAbstractStubDocument {
        
        protected EgaisMarkFixStubDocument() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkFixStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status) {
        }
        
        public EgaisMarkFixStubDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber) {
        }
    }
}
