/*
 * Data row for one item of an ОП-1 chart: a number, a product and nullable norm, cost price and
 * sum, set by the full constructor or one by one after the parameterless one.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("OP1AssemblyChartItemProperties")]
    public class OP1AssemblyChartItemProperties
    {
        public OP1AssemblyChartItemProperties(){}
        /// <summary>
        /// Stores the arguments as given; nothing is derived here, so Sum is not checked against
        /// Norm or CostPrice.
        /// </summary>
        public OP1AssemblyChartItemProperties(int num, Product product, decimal? norm, decimal? costPrice, decimal? sum){
            this.num = num;
            this.product = product;
            this.norm = norm;
            this.costPrice = costPrice;
            this.sum = sum;
        }
        private int num;
        private Product product;
        private decimal? norm;
        private decimal? costPrice;
        private decimal? sum;
        public int Num { get { return num; } set { num = value; } }
        public Product Product { get { return product; } set { product = value; } }
        public decimal? Norm { get { return norm; } set { norm = value; } }
        public decimal? CostPrice { get { return costPrice; } set { costPrice = value; } }
        public decimal? Sum { get { return sum; } set { sum = value; } }
    }
}
