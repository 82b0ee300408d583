/*
 * Holds the parameters and results of an alcohol sales report. The parameters are an optional date
 * range, a set of stores, their ids and sale document ids. The results are a list of sales items.
 * Only the date range comes through the constructor. The sets are assigned later, while the item
 * list exists from the start and is filled in place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholSalesReport" )]
    public class AlcoholSalesReport
    {
        
        private DateTime? dateFrom;
    
        
        public DateTime? DateFrom
        {
            get { return dateFrom; }
            set { dateFrom = value; }
        }
        
        
        private DateTime? dateTo;
    
        
        public DateTime? DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }
        
        /// <summary>
        /// A HashSet, so adding a Store equal to one already present, by Store's own equality,
        /// leaves the set unchanged.
        /// </summary>
        private HashSet<Store> stores;
        
        public HashSet<Store> Stores
        {
            get { return stores; }
            set { stores = value; }
        }

        /// <summary>
        /// Guids compare by value, so each id is held at most once. This set is separate from
        /// Stores, and nothing here keeps the two in step.
        /// </summary>
        private HashSet<System.Guid> storeIds;
        
        public HashSet<System.Guid> StoreIds
        {
            get { return storeIds; }
            set { storeIds = value; }
        }
        

        private HashSet<System.Guid> saleDocumentIds;
        
        public HashSet<System.Guid> SaleDocumentIds
        {
            get { return saleDocumentIds; }
            set { saleDocumentIds = value; }
        }

        /// <summary>
        /// Created with the object, readonly and exposed without a setter. Items is therefore never
        /// null and always the same list, and callers add entries to it rather than replacing it.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<AlcoholSalesReportItem> items = new List<AlcoholSalesReportItem>();

        public List<AlcoholSalesReportItem> Items
        {
            get { return items; }
        }
        

        protected AlcoholSalesReport() {}
        
        /// <summary>
        /// Either bound may be null. Stores, StoreIds and SaleDocumentIds stay null after
        /// construction.
        /// </summary>
        public AlcoholSalesReport( DateTime? dateFrom, DateTime? dateTo )
        {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }
    }
}
