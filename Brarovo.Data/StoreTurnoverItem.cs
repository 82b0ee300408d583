/*
 * Holds one row of the turnover statement for a date: a name, the ReportColumn objects for amount,
 * sum and NDS, and the ReportBand the row belongs to. The public constructor stores all five
 * values as given without checks, and every property can be replaced later.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Элемент отчета "Оборотная ведомость на дату"
    /// </summary>
    [DataClass("StoreTurnoverItem")]
    public class StoreTurnoverItem
    {
        /// <summary>
        /// Protected, so outside code must supply all five values through the public constructor.
        /// </summary>
        protected StoreTurnoverItem()
        {
        }

        public StoreTurnoverItem(String name, ReportColumn amountColumn, ReportColumn sumColumn, ReportColumn ndsColumn,
            ReportBand itemBand)
        {
            this.name = name;
            this.amountColumn = amountColumn;
            this.sumColumn = sumColumn;
            this.ndsColumn = ndsColumn;
            this.itemBand = itemBand;
        }
        
        private String name;
        public String Name
        {
			get { return name; }
			set { name = value; }
		}

        private ReportColumn amountColumn;
        public ReportColumn AmountColumn
        {
			get { return amountColumn; }
			set { amountColumn = value; }
		}

        private ReportColumn sumColumn;
        public ReportColumn SumColumn
        {
			get { return sumColumn; }
			set { sumColumn = value; }
		}

        private ReportColumn ndsColumn;
        public ReportColumn NdsColumn
        {
			get { return ndsColumn; }
			set { ndsColumn = value; }
		}

        private ReportBand itemBand;
        public ReportBand ItemBand
        {
			get { return itemBand; }
			set { itemBand = value; }
		}
    }
}
