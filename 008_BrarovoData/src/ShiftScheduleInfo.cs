/*
 * Named shift schedule holding an untyped value and a list of day entries, each a list of
 * LocalTimeInterval. Unlike the period list in PeriodScheduleInfo, Days is not created with the
 * object: it stays null until a caller assigns it.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("ShiftScheduleInfo")]
    public class ShiftScheduleInfo {

        private string name;
        private object value;
        private List<List<Brarovo.Data.LocalTimeInterval>> days;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public ShiftScheduleInfo() {
        }

        public ShiftScheduleInfo(string name, object value){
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
                // this.value names the field; the bare value here is the setter's incoming
                // parameter.
                this.value = value;
            }
        }
        public List<List<Brarovo.Data.LocalTimeInterval>> Days {
            get {
                return days;
            }
            set {
                days = value;
            }
        }
    }
}
