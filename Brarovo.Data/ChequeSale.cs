/*
 * Describes one sale line on a cheque: name, price, amount, section, tax fields, discount and
 * increase values and sums, a total and a calculated flag. Both constructors first set the same
 * defaults: empty code and tax id, taxable, and zero discount and increase. The public constructor
 * then stores its arguments. No method here derives any amount.
 */
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ChequeSale")]
	public partial class ChequeSale
	{
		/// <summary>
		/// Gives the same starting values as the public constructor, so both ways of creating a
		/// sale differ only in the passed values.
		/// </summary>
		protected ChequeSale()
		{
			code = "";
			isTaxable = true;
			taxId = "";
			// Zero rather than null, although the fields are nullable, so a new sale never starts
			// with a null Discount or Increase.
			discount = default(decimal);
			increase = default(decimal);
		}


		public ChequeSale(string name, decimal? price, decimal? amount, int section, decimal? nds, decimal? discountSum, decimal? increaseSum, decimal? sum)
		{
			code = "";
			isTaxable = true;
			taxId = "";
			discount = default(decimal);
			increase = default(decimal);
			this.name = name;
			this.price = price;
			this.amount = amount;
			this.section = section;
			this.nds = nds;
			this.discountSum = discountSum;
			this.increaseSum = increaseSum;
			this.sum = sum;
		}

		[HasDefaultValue]
		private string code;
		public string Code
		{
			get { return code; }
			set { code = value; }
		}
		
		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private decimal? price;
		public decimal? Price
		{
			get { return price; }
			set { price = value; }
		}

		private decimal? amount;
		public decimal? Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		private int section;
		public int Section
		{
			get { return section; }
			set { section = value; }
		}

		[HasDefaultValue]
		private bool isTaxable;
		public bool IsTaxable
		{
			get { return isTaxable; }
			set { isTaxable = value; }
		}

		[HasDefaultValue]
		private string taxId;
		public string TaxId
		{
			get { return taxId; }
			set { taxId = value; }
		}

		private decimal? nds;
		public decimal? Nds
		{
			get { return nds; }
			set { nds = value; }
		}
		
		[HasDefaultValue]
		private decimal? discount;
		public decimal? Discount
		{
			get { return discount; }
			set { discount = value; }
		}
		
		[HasDefaultValue]
		private decimal? increase;
		public decimal? Increase
		{
			get { return increase; }
			set { increase = value; }
		}

		private decimal? discountSum;
		public decimal? DiscountSum
		{
			get { return discountSum; }
			set { discountSum = value; }
		}

		private decimal? increaseSum;
		public decimal? IncreaseSum
		{
			get { return increaseSum; }
			set { increaseSum = value; }
		}

		/// <summary>
		/// Stored as given; no code here computes it or checks it against Price, Amount or the
		/// discount and increase sums.
		/// </summary>
		private decimal? sum;
		public decimal? Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Neither constructor sets it, so it starts false.
		/// </summary>
		[HasDefaultValue]
		private bool isCalculated;
		public bool IsCalculated
		{
			get { return isCalculated; }
			set { isCalculated = value; }
		}
	}
}
