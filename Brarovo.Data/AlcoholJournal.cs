/*
 * Holds an alcohol journal: an optional date range plus a list of AlcoholJournalItem entries, each
 * with a date, an amount, an fsRarId string and an EgaisProductInfo. The range comes from the
 * constructor or the two setters, and entries are added by changing the list that Items exposes.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("AlcoholJournal")]
    public class AlcoholJournal {
        
        private System.Nullable<System.DateTime> dateFrom;
        
        private System.Nullable<System.DateTime> dateTo;
        
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private readonly System.Collections.Generic.List<AlcoholJournalItem> items = new System.Collections.Generic.List<AlcoholJournalItem>();

        /// <summary>
        /// Leaves both dates null, while the field initializer still creates an empty items list.
        /// </summary>
        protected AlcoholJournal() {}
        
        public AlcoholJournal(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo) {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }
        
        public System.Nullable<System.DateTime> DateFrom { 
            get {
                return this.dateFrom;
            }
            set {
                 this.dateFrom = value;
            }
        }
        
        public System.Nullable<System.DateTime> DateTo { 
            get {
                return this.dateTo;
            }
            set {
                 this.dateTo = value;
            }
        }
        
        /// <summary>
        /// There is no setter, so callers add or remove entries on this one list instance, which is
        /// readonly and therefore never null.
        /// </summary>
        public System.Collections.Generic.List<AlcoholJournalItem> Items {
            get {
                return this.items;
            }
        }
    }
}
