/*
 * Holds the values of one ОП-1 chart: a sequence number, an optional start date and nullable sums,
 * prices and output, all stored exactly as passed.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Свойства чарта ОП-1
    /// </summary>
    [DataClass("OP1AssemblyChartProperties")]
    public class OP1AssemblyChartProperties
    {
        public OP1AssemblyChartProperties(){}
        /// <summary>
        /// The parameterless constructor leaves every nullable field null and Num at 0; this one
        /// fills all six fields in one step, with nothing computed from them.
        /// </summary>
        public OP1AssemblyChartProperties(int num, DateTime? dateFrom, decimal? sum, decimal? addPriceSum, 
                        decimal? salePrice, decimal? productOut)
        {
            this.num = num;
            this.dateFrom = dateFrom;
            this.sum = sum;
            this.addPriceSum = addPriceSum;
            this.salePrice = salePrice;
            this.productOut = productOut;
        }
        private int num;
        /// <summary>
        /// Only a start date is held here; the class has no field for the end of the period.
        /// </summary>
        private DateTime? dateFrom;
        private decimal? sum;
        private decimal? addPriceSum;
        private decimal? salePrice;
        private decimal? productOut;
        public int Num { get { return num; } set { num = value; } }
        public DateTime? DateFrom { get { return dateFrom; } set { dateFrom = value; } }
        public decimal? Sum { get { return sum; } set { sum = value; } }
        public decimal? AddPriceSum { get { return addPriceSum; } set { addPriceSum = value; } }
        public decimal? SalePrice { get { return salePrice; } set { salePrice = value; } }
        public decimal? ProductOut { get { return productOut; } set { productOut = value; } }
    }
}
