/*
 * Groups EgaisMark values under a box number string. Unlike the mark item lists, marks has no
 * initializer and does have a setter, so it is null until a list is assigned.
 */
using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkBox")]
    public class EgaisMarkBox {
        
        private string boxNumber;
        
        /// <summary>
        /// Still null after either constructor, so callers must assign a list before adding marks.
        /// </summary>
        private System.Collections.Generic.List<EgaisMark> marks;

        protected EgaisMarkBox() {}
        
        /// <summary>
        /// Constructor for Java side.
        /// </summary>
        public EgaisMarkBox(string boxNumber) {
            this.boxNumber = boxNumber;
        }
        
        public string BoxNumber { 
            get {
                return this.boxNumber;
            }
            set {
                 this.boxNumber = value;
            }
        }
        
        public System.Collections.Generic.List<EgaisMark> Marks { 
            get {
                return this.marks;
            }
            set {
                 this.marks = value;
            }
        }
    }
}
