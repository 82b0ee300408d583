/*
 * Pairs an optional decimal with a boolean flag named Evaluative; the constructor sets the two
 * together and the setters change them independently.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("EvaluableDecimalValue")]
    public class EvaluableDecimalValue {

        private System.Nullable<decimal> value;
        private bool evaluative;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EvaluableDecimalValue() {
        }

        public EvaluableDecimalValue(System.Nullable<decimal> value, bool evaluative){
            this.value = value;
            this.evaluative = evaluative;
        }

        public System.Nullable<decimal> Value {
            get {
                return value;
            }
            set {
                // Inside a setter, value is the incoming parameter, so this.value is needed to
                // reach the field; without it the parameter would be assigned to itself.
                this.value = value;
            }
        }
        public bool Evaluative {
            get {
                return evaluative;
            }
            set {
                evaluative = value;
            }
        }
    }
}
