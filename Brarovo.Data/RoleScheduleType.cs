/*
 * Models a closed set of three schedule kinds as a class with a private constructor, so BYSESSION,
 * BYTIME and STEADY_SALARY are its only instances and can be compared by reference. Parse maps a
 * text value back to its instance. Each instance builds its localization key once, at
 * construction.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [DataClass("RoleScheduleType")]
    [EnumClass]
    public class RoleScheduleType : LocalizableName<RoleScheduleType> {
        public static readonly RoleScheduleType BYSESSION = new RoleScheduleType("BYSESSION");
        public static readonly RoleScheduleType BYTIME = new RoleScheduleType("BYTIME");
        public static readonly RoleScheduleType STEADY_SALARY = new RoleScheduleType("STEADY_SALARY");
        private readonly string __value;
        private readonly string __nameResId;

        private RoleScheduleType(string __value) {
            this.__value = __value;
            // For example, BYTIME yields the key ROLESCHEDULETYPE_NAME_BYTIME.
            this.__nameResId = "ROLESCHEDULETYPE_NAME_" + __value;
        }

        public static RoleScheduleType Parse(string value) {
                // Matching is exact and case-sensitive. Any other text, including null, reaches
                // the default branch and throws ArgumentException.
                switch (value) {
                    case "BYSESSION":
                        return BYSESSION;
                    case "BYTIME":
                        return BYTIME;
                    case "STEADY_SALARY":
                        return STEADY_SALARY;
                    default:
                        throw new ArgumentException("Undefined enum constant:" + value);
                }
            }
            

        public static RoleScheduleType[] VALUES {
            get {
                // A new array is built on each read, so changing it does not affect later callers.
                return new RoleScheduleType[] {BYSESSION, BYTIME, STEADY_SALARY};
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
    }
}
