/*
 * Holds a begin and an end as TimeSpan values with no ordering check, so a begin of 22:00 with an
 * end of 06:00 is stored exactly as given.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("LocalTimeInterval")]
    public class LocalTimeInterval {

        private System.TimeSpan begin;
        private System.TimeSpan end;

        /// <summary>
        /// Leaves both ends at TimeSpan.Zero.
        /// </summary>
        protected LocalTimeInterval() {
        }

        public LocalTimeInterval(System.TimeSpan begin, System.TimeSpan end){
            this.begin = begin;
            this.end = end;
        }

        public System.TimeSpan Begin {
            get {
                return begin;
            }
            set {
                begin = value;
            }
        }
        public System.TimeSpan End {
            get {
                return end;
            }
            set {
                end = value;
            }
        }
    }
}
