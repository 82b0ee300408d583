/*
 * Declares a price-category discount item: a Guid id, an optional customer id and owner
 * information.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount
{
	public interface IPriceCategoryItemModel : IDiscountItemModelBase
	{
		Guid Id { get; }

		Guid? CustomerId { get; }

		string OwnerInformation { get; }
	}
}
