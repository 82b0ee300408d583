/*
 * Wraps a count of minutes and converts it to a TimeSpan and to an hours-and-minutes text.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("DayTime")]
    public class DayTime {

        private int minutes;

        protected DayTime() {
        }

        public DayTime(int minutes) {
            this.minutes = minutes;
        }

        public int Minutes {
            get {
                return minutes;
            }
            set {
                minutes = value;
            }
        }

        public System.TimeSpan ToTimeSpan() {
          return TimeSpan.FromMinutes(Minutes);
        }

        public override string ToString() {
          // Hours come from the TimeSpan's hour component, so 90 minutes gives 01:30, while 1500
          // minutes (one day and one hour) gives 01:00.
          return this.ToTimeSpan().ToString("hh\\:mm");
        }
    }
}
