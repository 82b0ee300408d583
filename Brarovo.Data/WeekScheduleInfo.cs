/*
 * Describes a week schedule by a name, an untyped value and a map from WeekDays instances to lists
 * of LocalTimeInterval. A day with no key in the map has no intervals recorded, and reading it
 * through the indexer throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("WeekScheduleInfo")]
    public class WeekScheduleInfo
    {
        private string name;
        private object value;
        /// <summary>
        /// Days stays null after both constructors until it is assigned, unlike the day set in
        /// PeriodScheduleItem, which starts empty.
        /// </summary>
        private Dictionary<WeekDays, List<LocalTimeInterval>> days;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public WeekScheduleInfo() { }

        public WeekScheduleInfo(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        #region Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public object Value
        {
            get { return value; }
            // The this. prefix targets the field, because the setter's implicit parameter is also
            // named value.
            set { this.value = value; }
        }

        public Dictionary<WeekDays, List<LocalTimeInterval>> Days
        {
            get { return days; }
            set { days = value; }
        }

        #endregion
    } // class WeekScheduleInfo
} // namespace Brarovo.Data
