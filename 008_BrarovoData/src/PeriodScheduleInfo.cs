/*
 * Named schedule with an optional id and a list of PeriodScheduleItem entries. The list is created
 * with the object and cannot be replaced, so periods are added or removed through the Periods list
 * itself. Neither constructor fills it.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("PeriodScheduleInfo")]
    public class PeriodScheduleInfo {

        private System.Nullable<System.Guid> id;
        private string name;
        [NotNullField]
        [HasDefaultValue]
        private readonly List<Brarovo.Data.PeriodScheduleItem> periods = new List<Brarovo.Data.PeriodScheduleItem>();

        /// <summary>
        /// Intended for RPC only; C# callers get an Obsolete warning, and id and name stay null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public PeriodScheduleInfo() {
        }

        public PeriodScheduleInfo(System.Nullable<System.Guid> id, string name){
            this.id = id;
            this.name = name;
        }

        public System.Nullable<System.Guid> Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public List<Brarovo.Data.PeriodScheduleItem> Periods {
            get {
                return periods;
            }
        }
    }
}
