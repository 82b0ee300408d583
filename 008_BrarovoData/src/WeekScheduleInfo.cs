/*
 * Named week schedule holding an untyped value and a map from each WeekDays key to its list of
 * LocalTimeInterval entries. The map is not created with the object and stays null until assigned
 * through Days, so readers must allow for null.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("WeekScheduleInfo")]
    public class WeekScheduleInfo {

        private string name;
        private object value;
        private Dictionary<Brarovo.Data.WeekDays, List<Brarovo.Data.LocalTimeInterval>> days;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public WeekScheduleInfo() {
        }

        public WeekScheduleInfo(string name, object value){
            this.name = name;
            this.value = value;
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public object Value {
            get {
                return value;
            }
            set {
                // Needs this.value because the bare name means the setter's incoming parameter.
                this.value = value;
            }
        }
        public Dictionary<Brarovo.Data.WeekDays, List<Brarovo.Data.LocalTimeInterval>> Days {
            get {
                return days;
            }
            set {
                days = value;
            }
        }
    }
}
