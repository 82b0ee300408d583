/*
 * Holds an alcohol turnover report as two separate collections: its line items and the stores it
 * covers. Nothing links them or checks one against the other.
 */
using System.Collections;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholTurnoverReport" )]
    public class AlcoholTurnoverReport
    {
        
        private ICollection<Store> stores;
        private ICollection<AlcoholTurnoverReportItem> items;
        
        public ICollection<AlcoholTurnoverReportItem> Items
        {
            get { return items; }
            set { items = value; }
        }
        
        public ICollection<Store> Stores
        {
            get { return stores; }
            set { stores = value; }
        }
        
        /// <summary>
        /// Leaves both collections null until callers assign them.
        /// </summary>
        public AlcoholTurnoverReport() {}
    }
}
