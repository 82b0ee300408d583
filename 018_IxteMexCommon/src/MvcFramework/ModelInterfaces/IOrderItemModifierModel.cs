/*
 * Common modifier contract: a dish-bearing child item that knows its parent product and whether a
 * commodity mark is required.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IOrderItemModifierModel
        : IOrderItemChildWithDishModelBase
        , IOrderItemWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
	{
		IOrderItemProductModel ParentProduct { get; }

		bool IsCommodityMarkRequired { get; }
	}
}
