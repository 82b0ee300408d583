/*
 * Models four schedule item states as fixed instances created only inside the class. Each carries
 * its text value, a localization key built from that value, and a numeric id. Parse turns text
 * into the matching instance, and VALUES lists the instances in declaration order. The ids run
 * from 0 to 3 in that same order.
 */
using System;
using Brarovo.Common.Enums;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [DataClass("ScheduleItemState")]
    [EnumClass]
    public class ScheduleItemState : LocalizableName<ScheduleItemState> {
        public static readonly ScheduleItemState UNKNOWN = new ScheduleItemState("UNKNOWN",0);
        public static readonly ScheduleItemState MISSED = new ScheduleItemState("MISSED",1);
        public static readonly ScheduleItemState WORKED = new ScheduleItemState("WORKED",2);
        public static readonly ScheduleItemState WORKING = new ScheduleItemState("WORKING",3);

        /// <summary>
        /// Set once in the constructor. No method here looks an instance up by this id, so Parse
        /// accepts only the text value.
        /// </summary>
        private readonly int id;

        private readonly string __value;
        private readonly string __nameResId;

        private ScheduleItemState(string __value, int id) {
            this.__value = __value;
            this.__nameResId = "SCHEDULEITEMSTATE_NAME_" + __value;
            this.id = id;
        }

        public static ScheduleItemState Parse(string value) {
                // Matching is exact and case-sensitive: Parse("WORKED") returns WORKED, whose Id
                // is 2 and whose NameResId is SCHEDULEITEMSTATE_NAME_WORKED. Any other string,
                // null included, throws ArgumentException.
                switch (value) {
                    case "UNKNOWN":
                        return UNKNOWN;
                    case "MISSED":
                        return MISSED;
                    case "WORKED":
                        return WORKED;
                    case "WORKING":
                        return WORKING;
                    default:
                        throw new ArgumentException("Undefined enum constant:" + value);
                }
            }
            

        public static ScheduleItemState[] VALUES {
            get {
                return new ScheduleItemState[] {UNKNOWN, MISSED, WORKED, WORKING};
            }
        }

        public string _Value {
            get { return __value; }
        }
        
        public override string NameResId {
            get {
                return __nameResId;
            }
        }
        
        public int Id {
            get { return id; }
        }
    }
}
