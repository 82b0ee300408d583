/*
 * Holds an alcohol return report as two separate collections: the stores it covers and its return
 * line items. Nothing here links the two or checks one against the other.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholReturnReport" )]
    public class AlcoholReturnReport
    {
        
        private ICollection<Store> stores;
        private ICollection<AlcoholReturnReportItem> items;
        public ICollection<Store> Stores
        {
            get { return stores; }
            set { stores = value; }
        }
        
        public ICollection<AlcoholReturnReportItem> Items
        {
            get { return items; }
            set { items = value; }
        }
        
        /// <summary>
        /// Leaves both collections null until callers assign them.
        /// </summary>
        public AlcoholReturnReport() {}
    }
}
