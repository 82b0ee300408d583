/*
 * One row of an AlcoholJournal, holding a nullable date, a nullable decimal amount, an fsRarId
 * string and an EgaisProductInfo. All four values are stored as given, with no null checks in the
 * constructor or the setters, so a row may carry any subset of them.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("AlcoholJournalItem")]
    public class AlcoholJournalItem {
        
        private System.Nullable<System.DateTime> date;
        
        /// <summary>
        /// Nullable, so a missing amount stays distinct from an amount of zero.
        /// </summary>
        private System.Nullable<decimal> amount;
        
        private string fsRarId;
        
        private EgaisProductInfo egaisProduct;

        /// <summary>
        /// Leaves every field null or unset.
        /// </summary>
        protected AlcoholJournalItem() {}
        
        public AlcoholJournalItem(System.Nullable<System.DateTime> date, System.Nullable<decimal> amount, string fsRarId, EgaisProductInfo egaisProduct) {
            this.date = date;
            this.amount = amount;
            this.fsRarId = fsRarId;
            this.egaisProduct = egaisProduct;
        }
        
        public System.Nullable<System.DateTime> Date { 
            get {
                return this.date;
            }
            set {
                 this.date = value;
            }
        }
        
        public System.Nullable<decimal> Amount { 
            get {
                return this.amount;
            }
            set {
                 this.amount = value;
            }
        }
        
        public string FsRarId { 
            get {
                return this.fsRarId;
            }
            set {
                 this.fsRarId = value;
            }
        }
        
        public EgaisProductInfo EgaisProduct { 
            get {
                return this.egaisProduct;
            }
            set {
                 this.egaisProduct = value;
            }
        }
    }
}
