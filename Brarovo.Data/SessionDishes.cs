/*
 * Defines a dish sale split into a key and its figures: DishSaleKey holds the document id, date,
 * product, conception and group, and DishSale extends it with nullable Sum, SumWithoutNds, Amount,
 * SumWithoutDiscount, Cost and CostWithoutNds. The DishSale constructor hands the five key values
 * to the base constructor and stores the six figures itself, while the protected constructors
 * leave every field null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Since DishSale derives from DishSaleKey, a sale can be passed wherever a key is expected,
	/// and its key fields are set only through the base constructor or the inherited setters.
	/// </summary>
	[DataClass("DishSale")]
	public class DishSale : DishSaleKey {
        private decimal? sum;
        private decimal? sumWithoutNds;
        private decimal? amount;
        private decimal? sumWithoutDiscount;
        private decimal? cost;
        private decimal? costWithoutNds;

		protected DishSale() {
		}

		public DishSale(Guid? documentId, DateTime? date,
            Product product,
            Conception conception,
            Group group,
			decimal? sum, decimal? sumWithoutNds, decimal? amount, decimal? sumWithoutDiscount, decimal? cost, decimal? costWithoutNds) :
			base(documentId, date, product, conception, group) {
			this.sum = sum;
			this.sumWithoutNds = sumWithoutNds;
			this.amount = amount;
			this.sumWithoutDiscount = sumWithoutDiscount;
			this.cost = cost;
			this.costWithoutNds = costWithoutNds;
		}

        public decimal? Sum { get { return sum; } set { sum = value; } }
        public decimal? SumWithoutNds { get { return sumWithoutNds; } set { sumWithoutNds = value; } }
        public decimal? Amount { get { return amount; } set { amount = value; } }
        public decimal? SumWithoutDiscount { get { return sumWithoutDiscount; } set { sumWithoutDiscount = value; } }
        public decimal? Cost { get { return cost; } set { cost = value; } }
        public decimal? CostWithoutNds { get { return costWithoutNds; } set { costWithoutNds = value; } }
	}
	
	/// <summary>
	/// Neither class overrides Equals or GetHashCode, so two keys with the same values count as
	/// different keys in a dictionary or set.
	/// </summary>
	[DataClass("DishSaleKey")]
	public class DishSaleKey {
        private Guid? documentId;
        private DateTime? date;
        private Product product;
        private Conception conception;
        private Group group;

		protected DishSaleKey() {}
        
		public DishSaleKey(Guid? documentId, 
                        DateTime? date,
                        Product product,
                        Conception conception,
                        Group group) {
            this.documentId = documentId;
            this.date = date;
            this.product = product;
            this.conception = conception;
            this.group = group;
		}

        public Guid? DocumentId { get { return documentId; } set { documentId = value; } }
        public DateTime? Date { get { return date; } set { date = value; } }
        public Product Product { get { return product; } set { product = value; } }
        public Conception Conception { get { return conception; } set { conception = value; } }
        public Group Group { get { return group; } set { group = value; } }
	}

}
