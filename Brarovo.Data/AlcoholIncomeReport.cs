/*
 * Holds an alcohol income report as two separate collections: the stores it covers and its line
 * items. Nothing here links the two or checks one against the other.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholIncomeReport" )]
    public class AlcoholIncomeReport
    {
        
        private ICollection<Store> stores;
        private ICollection<AlcoholIncomeReportItem> items;
        public ICollection<Store> Stores
        {
            get { return stores; }
            set { stores = value; }
        }
        
        public ICollection<AlcoholIncomeReportItem> Items
        {
            get { return items; }
            set { items = value; }
        }
        
        /// <summary>
        /// Leaves both collections null until callers assign them through the properties.
        /// </summary>
        public AlcoholIncomeReport() {}
    }
}
