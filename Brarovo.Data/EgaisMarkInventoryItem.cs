/*
 * Cached entity for one mark line, holding the mark string with its series and number, a remaining
 * volume, a Product, an unidentified flag, an fsRarId string, an incomingInventoryId Guid, a
 * creation time and a sequence number. The full constructor sets every field. Product and FsRarId
 * refuse null through their setters, while the other properties accept any value.
 */
using System;
using Brarovo.Common;
using Brarovo.Framework.Security;
using Brarovo.Framework.Data.Linq;
using Brarovo.Common.Collections;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClass("EgaisMarkInventoryItem")]
    public class EgaisMarkInventoryItem : Brarovo.Framework.Data.CachedEntity {

        /// <summary>
        /// The empty-string default matters only for the protected constructor, because both public
        /// constructors overwrite it.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private string fsRarId = "";
        
        private string mark;
        
        private string markSeries;
        
        private string markNumber;
        
        /// <summary>
        /// Nullable, so a missing value stays distinct from zero remaining.
        /// </summary>
        private System.Nullable<System.Int32> volumeRemained;
        
        /// <summary>
        /// Marked not-null but with no default, so the protected constructor leaves it null.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        private Product product;
        
        private bool unidentified;
        
        private System.Guid incomingInventoryId;
        
        /// <summary>
        /// Both public constructors assign it, and the protected one leaves the value-type default,
        /// DateTime.MinValue.
        /// </summary>
        private System.DateTime created;
        
        /// <summary>
        /// The short constructor does not take it, so it stays 0 there, and nothing in this class
        /// keeps the numbers unique or ordered.
        /// </summary>
        private int num;

        protected EgaisMarkInventoryItem() {}
        
        public EgaisMarkInventoryItem(System.Guid id, string mark, string markSeries, string markNumber, System.Nullable<System.Int32> volumeRemained, Product product, bool unidentified, string fsRarId, System.Guid incomingInventoryId, System.DateTime created, int num) : base(id) {
            this.mark = mark;
            this.markSeries = markSeries;
            this.markNumber = markNumber;
            this.volumeRemained = volumeRemained;
            this.product = product;
            this.unidentified = unidentified;
            this.fsRarId = fsRarId;
            this.incomingInventoryId = incomingInventoryId;
            this.created = created;
            this.num = num;
        }
        
        /// <summary>
        /// Short form in which mark, markSeries, markNumber and volumeRemained stay null,
        /// unidentified stays false and num stays 0.
        /// </summary>
        public EgaisMarkInventoryItem(System.Guid id, Product product, string fsRarId, System.Guid incomingInventoryId, System.DateTime created) : base(id) {
            this.product = product;
            this.fsRarId = fsRarId;
            this.incomingInventoryId = incomingInventoryId;
            this.created = created;
        }
        
        public string Mark { 
            get {
                return this.mark;
            }
            set {
                 this.mark = value;
            }
        }
        
        public string MarkSeries { 
            get {
                return this.markSeries;
            }
            set {
                 this.markSeries = value;
            }
        }
        
        public string MarkNumber { 
            get {
                return this.markNumber;
            }
            set {
                 this.markNumber = value;
            }
        }
        
        public System.Nullable<System.Int32> VolumeRemained { 
            get {
                return this.volumeRemained;
            }
            set {
                 this.volumeRemained = value;
            }
        }
        
        public Product Product { 
            get {
                return this.product;
            }
            set {
                 // Only this setter checks for null; a product passed to a constructor is stored
                 // as given.
                 if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }
        
        public bool Unidentified { 
            get {
                return this.unidentified;
            }
            set {
                 this.unidentified = value;
            }
        }
        
        public string FsRarId { 
            get {
                return this.fsRarId;
            }
            set {
                 if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.fsRarId = value;
            }
        }
        
        public System.Guid IncomingInventoryId { 
            get {
                return this.incomingInventoryId;
            }
            set {
                 this.incomingInventoryId = value;
            }
        }
        
        public System.DateTime Created { 
            get {
                return this.created;
            }
            set {
                 this.created = value;
            }
        }
        
        public int Num { 
            get {
                return this.num;
            }
            set {
                 this.num = value;
            }
        }
    }
}
