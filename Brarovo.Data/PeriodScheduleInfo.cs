/*
 * Names a schedule made of PeriodScheduleItem entries, with an optional Guid and name. The item
 * list is created empty, cannot be replaced, and is filled through the Periods getter.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;

namespace Brarovo.Data
{
    [DataClassAttribute("PeriodScheduleInfo")]
    public class PeriodScheduleInfo
    {
        private System.Guid? id;
        private string name;

        /// <summary>
        /// The field initializer runs under either constructor, so Periods is never null after
        /// construction and callers can iterate it without a null check.
        /// </summary>
        [NotNullFieldAttribute]
        [HasDefaultValueAttribute]
        private readonly List<PeriodScheduleItem> periods = new List<PeriodScheduleItem>();

        /// <summary>
        /// Leaves id and name null and Periods empty.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public PeriodScheduleInfo() { }

        public PeriodScheduleInfo(System.Guid? id, string name) {
            this.id = id;
            this.name = name;
        } // constructor

        #region Properties

        public System.Guid? Id {
            get { return id; }
            set { id = value; }
        } // Id

        public string Name {
            get { return name; }
            set { name = value; }
        } // Name

        public List<PeriodScheduleItem> Periods {
            get {
                return periods;
            }
        } // Periods

        #endregion

    } // PeriodScheduleInfo
} // namespace Brarovo.Data
