/*
 * Defines a closed set of four schedule kinds as singleton instances of a class rather than a C#
 * enum. Each instance carries its text value and a resource key built from that value, which the
 * LocalizableName base uses for the display name. Parse maps the text back to the same instances,
 * and VALUES lists them.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClassAttribute("CustomScheduleType")]
    public class CustomScheduleType : LocalizableName<CustomScheduleType>
    {
        public static readonly CustomScheduleType ROUND_THE_CLOCK = new CustomScheduleType("ROUND_THE_CLOCK");
        public static readonly CustomScheduleType SAME_EVERY_DAY = new CustomScheduleType("SAME_EVERY_DAY");
        public static readonly CustomScheduleType WEEK_SCHEDULE = new CustomScheduleType("WEEK_SCHEDULE");
        public static readonly CustomScheduleType SHIFT_SCHEDULE = new CustomScheduleType("SHIFT_SCHEDULE");

        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Private, so code outside the class cannot create further instances beyond the four
        /// static fields.
        /// </summary>
        private CustomScheduleType(string __value)
        {
            this.__value = __value;
            // Example: SAME_EVERY_DAY gets the key CUSTOMSCHEDULETYPE_NAME_SAME_EVERY_DAY, which
            // NameResId returns.
            this.__nameResId = "CUSTOMSCHEDULETYPE_NAME_" + __value;
        }

        public static CustomScheduleType Parse(string value)
	{
	// Matching is exact and case-sensitive; any other text, including null, reaches the default
	// branch and throws ArgumentException.
	switch((value)) {case "ROUND_THE_CLOCK":
	return ROUND_THE_CLOCK;
	case "SAME_EVERY_DAY":
	return SAME_EVERY_DAY;
	case "WEEK_SCHEDULE":
	return WEEK_SCHEDULE;
	case "SHIFT_SCHEDULE":
	return SHIFT_SCHEDULE;
	default:
	throw new ArgumentException("Undefined enum constant:"+value);}

    	}

	public static CustomScheduleType[] VALUES {
			get {
	// Builds a new array on each read, in declaration order, so a caller can change the returned
	// array without touching the static fields.
	return new CustomScheduleType[] {
	ROUND_THE_CLOCK,SAME_EVERY_DAY,WEEK_SCHEDULE,SHIFT_SCHEDULE,};
			}
    	}

        public string _Value
        {
            get
            {
                return __value;
            }
        }
        public override string NameResId
        {
            get
            {
                return __nameResId;
            }
        }
    }
}
