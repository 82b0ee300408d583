namespace Brarovo.Data
{
    /// <summary>
    /// A data transfer object for update price list.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PriceListUpdateDto")]
    public class PriceListUpdateDto
    {
        /// <summary>
        /// Revision of data sender. Next update should have revisionFrom equals revisionTo of current update.
        /// </summary>
        private int revisionTo;
        
        /// <summary>
        /// Target day of update. Last day of schedule, for which the update is valid.
        /// </summary>
        private System.Nullable<System.DateTime> targetDay;
        
        /// <summary>
        /// Type of update operation.
        /// </summary>
        private Brarovo.Data.PriceListUpdateType updateType;
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be actual when update will be accepted.
        /// </summary>
        private System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> currentPrices;
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be expired when update will be accepted.
        /// </summary>
        private System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> expiredPrices;
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be actual when update will be accepted and when update will be ended.
        /// </summary>
        private System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> nextPrices;
        
        /// <summary>
        /// Identifiers of price list items, which must be deleted.
        /// </summary>
        private System.Collections.Generic.HashSet<System.Guid> deletedItemIds;
        
        /// <summary>
        /// A map of documents which exist in this update.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, TreeMenuChangeDocumentHeaderDto> documents;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected PriceListUpdateDto() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="revisionTo">
        /// Revision of data sender.
        /// </param>
        /// <param name="targetDay">
        /// Target day of update. Last day of schedule, for which the update is valid.
        /// </param>
        /// <param name="updateType">
        /// Type of update operation.
        /// </param>
        public PriceListUpdateDto(int revisionTo, System.Nullable<System.DateTime> targetDay, Brarovo.Data.PriceListUpdateType updateType)
        {
            // The price maps, deleted ids and documents all stay null until assigned; null and
            // empty must both be handled.
            this.revisionTo = revisionTo;
            this.targetDay = targetDay;
            this.updateType = updateType;
        }
        
        /// <summary>
        /// Revision of data sender. Next update should have revisionFrom equals revisionTo of current update.
        /// </summary>
        public int RevisionTo
        {
            get
            {
                // The receiver stores this value so the next update it accepts starts from it; an
                // update whose starting revision differs from it does not follow on from this one.
                return this.revisionTo;
            }
            set
            {
                this.revisionTo = value;
            }
        }
        
        /// <summary>
        /// Target day of update. Last day of schedule, for which the update is valid.
        /// </summary>
        public System.Nullable<System.DateTime> TargetDay
        {
            get
            {
                // Null when the update has no schedule end day.
                return this.targetDay;
            }
            set
            {
                this.targetDay = value;
            }
        }
        
        /// <summary>
        /// Type of update operation.
        /// </summary>
        public Brarovo.Data.PriceListUpdateType UpdateType
        {
            get
            {
                return this.updateType;
            }
            set
            {
                this.updateType = value;
            }
        }
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be actual when update will be accepted.
        /// </summary>
        public System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> CurrentPrices
        {
            get
            {
                // Keyed by PriceListItemKey, not PriceListItemKeyDto like PriceListDto.Items, so
                // the two maps cannot be merged directly.
                return this.currentPrices;
            }
            set
            {
                this.currentPrices = value;
            }
        }
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be expired when update will be accepted.
        /// </summary>
        public System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> ExpiredPrices
        {
            get
            {
                return this.expiredPrices;
            }
            set
            {
                this.expiredPrices = value;
            }
        }
        
        /// <summary>
        /// A map of keys and value objects for price list items which will be actual when update will be accepted and when update will be ended.
        /// </summary>
        public System.Collections.Generic.Dictionary<PriceListItemKey, PriceListItemDto> NextPrices
        {
            get
            {
                return this.nextPrices;
            }
            set
            {
                this.nextPrices = value;
            }
        }
        
        /// <summary>
        /// Identifiers of price list items, which must be deleted.
        /// </summary>
        public System.Collections.Generic.HashSet<System.Guid> DeletedItemIds
        {
            get
            {
                // Ids of price-list items, the PriceListItemDto.Id values, not keys; null until
                // assigned.
                return this.deletedItemIds;
            }
            set
            {
                this.deletedItemIds = value;
            }
        }
        
        /// <summary>
        /// A map of documents which exist in this update.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, TreeMenuChangeDocumentHeaderDto> Documents
        {
            get
            {
                // Keyed by document id, so an item's DocumentId can be looked up here; the headers
                // carry no items.
                return this.documents;
            }
            set
            {
                this.documents = value;
            }
        }
    }
}
