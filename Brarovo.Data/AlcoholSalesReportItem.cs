/*
 * One row of an alcohol sales report: an optional date, the product sold and the amount. The
 * values are stored as given, with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "AlcoholSalesReportItem" )]
    public class AlcoholSalesReportItem
    {
        
        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }
    
        private Product product;
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }
    
        
        /// <summary>
        /// Nullable, so a missing amount (null) stays distinct from a recorded amount of 0.
        /// </summary>
        private decimal? amount;
        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }
        
        protected AlcoholSalesReportItem() {}
        
        public AlcoholSalesReportItem( DateTime? date, Product product, decimal? amount )
        {   
            this.date = date;
            this.product = product;
            this.amount = amount;
        }
    }
}
