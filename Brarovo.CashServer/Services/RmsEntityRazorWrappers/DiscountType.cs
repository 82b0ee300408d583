/*
 * Adapts a discount type for print templates, forwarding names and deriving precheque and sum
 * flags from the wrapped type. A null discount type is rejected.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	/// <summary>
	/// Template view of a discount type; the IsBraratroCard51 flag is computed once at construction
	/// and reused.
	/// </summary>
	internal sealed class DiscountType : Wrappers.IDiscountType
	{
		private readonly IBaseDiscountType discountType;
		private readonly bool isBraratroCard51DiscountType;

		internal DiscountType(IBaseDiscountType discountType)
		{
			if(discountType == null)
				throw new ArgumentNullException("discountType");

			this.discountType = discountType;
			// Needs the discount type already checked for null, so it follows the null check.
			isBraratroCard51DiscountType = discountType.IsBraratroCard51();
		}

		public string Name
		{
			get { return discountType.Name; }
		}

		public string PrintableName
		{
			get { return discountType.PrintableName; }
		}

		public bool PrintProductItemInPrecheque
		{
			get
			{
				// Only flyer discount types carry a precheque flag; any other type, or a flyer
				// type with the flag set, gives true, and a flyer type with it cleared gives
				// false.
				var flyerDiscountType = discountType as IFlyerDiscountType;
				return flyerDiscountType == null || flyerDiscountType.PrintPrecheque;
			}
		}

		public bool PrintDetailedInPrecheque
		{
			get { return discountType.ShouldBeDetailedInPrecheque(); }
		}

		public bool DiscountBySum
		{
			get { return discountType.DiscountBySum(); }
		}

		public bool IsBraratroCard51DiscountType
		{
			get { return isBraratroCard51DiscountType; }
		}
	}
}
