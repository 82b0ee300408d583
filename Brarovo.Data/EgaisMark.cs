/*
 * Wraps a single mark string, used as the element type of EgaisAbstractMarkDocumentItem.Marks and
 * EgaisMarkBox.Marks; the value is stored as given, null included.
 */
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMark")]
    public class EgaisMark {
        
        private string mark;

        protected EgaisMark() {}
        
        public EgaisMark(string mark) {
            this.mark = mark;
        }
        
        public string Mark { 
            get {
                return this.mark;
            }
            set {
                 this.mark = value;
            }
        }
    }
}
