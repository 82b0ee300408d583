/*
 * Applied price category that adds an optional customer id.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPriceCategoryByDiscountCard : IAppliedPriceCategory
	{
		Guid? CustomerId { get; }
	}
}
