/*
 * A kitchen screen block: its item group, display items, height and selection.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenBlock
	{
		IKitchenItemsGroupModel ItemsGroup { get; }
		ICollection<IKitchenBlockItemModel> Items { get; }
		double Height { get; }
		bool IsSelected { get; }
	}
}
