using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;
using Brarovo.Common.Localization;
using System;

namespace Brarovo.Data {
    /// <summary>
    /// Дни недели
    /// </summary>
    [EnumClass]
    [DataClassAttribute("WeekDays")]
    public class WeekDays : LocalizableName<WeekDays>, ILocalizableShortName, ILocalizableDescription {
        /// <summary>
        /// The first number counts Monday as 1 and Sunday as 7. The second follows the calendar
        /// order that starts at Sunday as 1, so SUNDAY is (7, 1).
        /// </summary>
        public static readonly WeekDays SUNDAY = new WeekDays("SUNDAY", 7, 1);
        public static readonly WeekDays MONDAY = new WeekDays("MONDAY", 1, 2);
        public static readonly WeekDays TUESDAY = new WeekDays("TUESDAY", 2, 3);
        public static readonly WeekDays WEDNESDAY = new WeekDays("WEDNESDAY", 3, 4);
        public static readonly WeekDays THURSDAY = new WeekDays("THURSDAY", 4, 5);
        public static readonly WeekDays FRIDAY = new WeekDays("FRIDAY", 5, 6);
        public static readonly WeekDays SATURDAY = new WeekDays("SATURDAY", 6, 7);

        /// <summary>
        /// Номер дня недели (от 1 до 7)
        /// </summary>
        private readonly int number;
        
        /// <summary>
        /// Номер дня недели, согласно <see cref="System.Globalization.Calendar"/>
        /// </summary>
        private readonly int calendarNumber; 

        /// <summary>
        /// Each day has three resource keys (name, short name and description) built from this same
        /// value.
        /// </summary>
        private readonly string __value;
        private readonly string __nameResId;
        private readonly string __shortNameResId;
        private readonly string __descriptionResId;

        /// <summary>
        /// For example, "MONDAY" gives "WEEKDAYS_NAME_MONDAY", "WEEKDAYS_SHORTNAME_MONDAY" and
        /// "WEEKDAYS_DESCRIPTION_MONDAY".
        /// </summary>
        private WeekDays(string __value, int number, int calendarNumber) {
            this.__value               = __value;
            __nameResId                = "WEEKDAYS_NAME_" + __value;
            __shortNameResId           = "WEEKDAYS_SHORTNAME_" + __value;
            __descriptionResId         = "WEEKDAYS_DESCRIPTION_" + __value;
            this.number                = number;
            this.calendarNumber        = calendarNumber;
        }

        /// <summary>
        /// The match is exact and upper-case only. Other text, including null, throws
        /// ArgumentException.
        /// </summary>
        public static WeekDays Parse(string value) {
			switch((value)) {case "SUNDAY":
					return SUNDAY;
				case "MONDAY":
					return MONDAY;
				case "TUESDAY":
					return TUESDAY;
				case "WEDNESDAY":
					return WEDNESDAY;
				case "THURSDAY":
					return THURSDAY;
				case "FRIDAY":
					return FRIDAY;
				case "SATURDAY":
					return SATURDAY;
				default:
					throw new ArgumentException("Undefined enum constant:"+value);}
				
    	}
		
		/// <summary>
		/// Listed from SUNDAY, matching the calendar numbering rather than the Monday-first one. A
		/// new array is returned each time.
		/// </summary>
		public static WeekDays[] VALUES {
			get {
				return new WeekDays[] { 
					SUNDAY,MONDAY,TUESDAY,WEDNESDAY,THURSDAY,FRIDAY,SATURDAY,};
			}
    	}
        public string _Value {
            get { return __value; } 
        } 
        public override string NameResId {
            get { return __nameResId; }
        }
        public string ShortNameResId {
            get { return __shortNameResId; }
        }
        public string DescriptionResId {
            get { return __descriptionResId; }
        }



        /// <summary>
        /// Номер дня недели (от 1 до 7)
        /// </summary>
        public int Number {
            get { return number; }
        }

        /// <summary>
        /// Номер дня недели, согласно <see cref="System.Globalization.Calendar"/>
        /// </summary>
        public int CalendarNumber {
            get { return calendarNumber; }
        }

        /// <summary>The same day as a <see cref="DayOfWeek"/> (Sunday is 0, from the calendar number).</summary>
        public DayOfWeek ToDayOfWeek() {
            return (DayOfWeek)(calendarNumber - 1);
        }

        /// <summary>The day as a <see cref="DayOfWeek"/>, for use as a method group.</summary>
        public static DayOfWeek ToDayOfWeek(WeekDays day) {
            return day.ToDayOfWeek();
        }

        /// <summary>The week day of a <see cref="DayOfWeek"/>, the inverse of <see cref="ToDayOfWeek()"/>.</summary>
        public static WeekDays FromDayOfWeek(DayOfWeek dayOfWeek) {
            return Array.Find(VALUES, day => day.ToDayOfWeek() == dayOfWeek);
        }
    }
}
