/*
 * A row comparing one product's cost and sale prices at two dates, optionally within a department.
 * Each value is stored as given: the dates and sale prices are nullable structs and the cost
 * prices are EvaluableDecimalValue references, so any of them may be absent. The class does not
 * compute the change itself; readers compare the One and Two pairs.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("CostPriceChangeItem")]
    public class CostPriceChangeItem
    {
        private Product product;

        /// <summary>
        /// dateOne and dateTwo are independent, and no check orders them, so DateTwo may be earlier
        /// than DateOne.
        /// </summary>
        private System.Nullable<System.DateTime> dateOne;

        private System.Nullable<System.DateTime> dateTwo;

        /// <summary>
        /// Cost prices use EvaluableDecimalValue while sale prices use decimal?, so code comparing
        /// them reads the two kinds differently. A missing cost price is a null reference, and a
        /// missing sale price is a decimal? without a value.
        /// </summary>
        private EvaluableDecimalValue costPriceOnDateOne;

        private EvaluableDecimalValue costPriceOnDateTwo;

        private System.Nullable<decimal> salePriceOnDateOne;

        private System.Nullable<decimal> salePriceOnDateTwo;

        private DepartmentEntity department;

        /// <summary>
        /// Leaves every field null, so each property must be checked before use.
        /// </summary>
        public CostPriceChangeItem()
        {
        }

        /// <summary>
        /// Copies all eight arguments without validation; department may be passed as null when the
        /// row is not tied to one.
        /// </summary>
        public CostPriceChangeItem(Product product, System.Nullable<System.DateTime> dateOne, System.Nullable<System.DateTime> dateTwo, EvaluableDecimalValue costPriceOnDateOne, EvaluableDecimalValue costPriceOnDateTwo, System.Nullable<decimal> salePriceOnDateOne, System.Nullable<decimal> salePriceOnDateTwo, DepartmentEntity department)
        {
            this.product = product;
            this.dateOne = dateOne;
            this.dateTwo = dateTwo;
            this.costPriceOnDateOne = costPriceOnDateOne;
            this.costPriceOnDateTwo = costPriceOnDateTwo;
            this.salePriceOnDateOne = salePriceOnDateOne;
            this.salePriceOnDateTwo = salePriceOnDateTwo;
            this.department = department;
        }

        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        public System.Nullable<System.DateTime> DateOne
        {
            get
            {
                return dateOne;
            }
            set
            {
                dateOne = value;
            }
        }

        public System.Nullable<System.DateTime> DateTwo
        {
            get
            {
                return dateTwo;
            }
            set
            {
                dateTwo = value;
            }
        }

        public EvaluableDecimalValue CostPriceOnDateOne
        {
            get
            {
                return costPriceOnDateOne;
            }
            set
            {
                costPriceOnDateOne = value;
            }
        }

        public EvaluableDecimalValue CostPriceOnDateTwo
        {
            get
            {
                return costPriceOnDateTwo;
            }
            set
            {
                costPriceOnDateTwo = value;
            }
        }

        public System.Nullable<decimal> SalePriceOnDateOne
        {
            get
            {
                return salePriceOnDateOne;
            }
            set
            {
                salePriceOnDateOne = value;
            }
        }

        public System.Nullable<decimal> SalePriceOnDateTwo
        {
            get
            {
                return salePriceOnDateTwo;
            }
            set
            {
                salePriceOnDateTwo = value;
            }
        }

        public DepartmentEntity Department
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
            }
        }
    }
}
