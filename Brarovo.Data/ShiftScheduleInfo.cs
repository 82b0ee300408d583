/*
 * Describes a shift schedule by a name, an untyped value and a list of lists of LocalTimeInterval.
 * Each inner list holds the intervals for one position, and the class gives those positions no
 * fixed meaning.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("ShiftScheduleInfo")]
    public class ShiftScheduleInfo
    {
        private string name;
        /// <summary>
        /// Typed as object, so any value can be stored and readers have to cast it.
        /// </summary>
        private object value;
        /// <summary>
        /// Unlike the Periods list in PeriodScheduleInfo, Days has no default and stays null after
        /// both constructors until it is assigned.
        /// </summary>
        private List<List<LocalTimeInterval>> days;

        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ShiftScheduleInfo() { }

        public ShiftScheduleInfo(string name, object value)
        {
            this.name = name;
            this.value = value;
        } // constructor

        #region Properties

        public string Name {
            get { return name; }
            set { name = value; }
        } // Name

        public object Value
        {
            get { return value; }
            // The this. prefix sets the field; without it, the setter's value parameter would be
            // assigned to itself.
            set { this.value = value; }
        } // Value

        public List<List<LocalTimeInterval>> Days {
            get {
                return days;
            }
            set {
                days = value;
            }
        } // Days

        #endregion

    } // ShiftScheduleInfo
} // namespace Brarovo.Data
