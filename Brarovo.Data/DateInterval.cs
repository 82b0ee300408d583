/*
 * Holds a date range as two nullable DateTime bounds with no check that From precedes To; the
 * parameterless constructor is marked Obsolete so that C# callers get a warning when they use it.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("DateInterval")]
    public class DateInterval
    {
        private System.DateTime? from;
        private System.DateTime? to;

        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DateInterval() { }

        /// <summary>
        /// Takes from before to, the reverse of UserInterval's constructor order; either bound may
        /// be null.
        /// </summary>
        public DateInterval(System.DateTime? from, System.DateTime? to) {
            this.from = from;
            this.to = to;
        }

        #region Properties

        public System.DateTime? From {
            get {
                return from;
            }
            set {
                from = value;
            }
        } // From

        public System.DateTime? To {
            get {
                return to;
            }
            set {
                to = value;
            }
        } // To

        #endregion

    } // DateInterval
} // namespace Brarovo.Data
