/*
 * Pair of optional date-times marking the start and end of an interval; either end may be null,
 * and nothing checks that From comes before To.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("DateInterval")]
    public class DateInterval {

        private System.Nullable<System.DateTime> from;
        private System.Nullable<System.DateTime> to;

        /// <summary>
        /// Public only for RPC use; calling it from C# code raises an Obsolete warning and leaves
        /// both ends null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DateInterval() {
        }

        public DateInterval(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to){
            this.from = from;
            this.to = to;
        }

        public System.Nullable<System.DateTime> From {
            get {
                return from;
            }
            set {
                from = value;
            }
        }
        public System.Nullable<System.DateTime> To {
            get {
                return to;
            }
            set {
                to = value;
            }
        }
    }
}
