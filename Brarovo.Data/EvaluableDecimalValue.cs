/*
 * Pairs an optional decimal with a boolean flag named Evaluative; the class only stores the two
 * values and attaches no behaviour to them.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("EvaluableDecimalValue")]
    public class EvaluableDecimalValue
    {
        private decimal? value;
        private bool evaluative;

        /// <summary>
        /// Leaves Value null and Evaluative false.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EvaluableDecimalValue() { }

        public EvaluableDecimalValue(decimal? value, bool evaluative) {
            this.value = value;
            this.evaluative = evaluative;
        }

        #region Properties

        public decimal? Value {
            get {
                return value;
            }
            set {
                // this.value is needed because the setter's implicit parameter is also called
                // value; without the prefix, the parameter would be assigned to itself.
                this.value = value;
            }
        } // Value

        public bool Evaluative
        {
            get { return evaluative; }
            set { evaluative = value; }
        } // Evaluative

        #endregion

    } // EvaluableDecimalValue
} // namespace Brarovo.Data
