/*
 * Holds one planned change for a combo group: the group's id and name, the builder for the item to
 * put in that group, and the order item it is split from. A null existing item means the new item
 * is added as it is.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Controllers.Combo
{
	public sealed class ComboGroupDiff
	{
		public ComboGroupDiff(ComboGroupIdAndName groupIdAndName, ICookingOrderItemBuilder newComboItem, ICookingOrderItem existingItem)
		{
			// Only the new item is required, because a null ExistingItem is a valid case that
			// ApplyDiffToOrderItems handles.
			if (newComboItem == null)
			{
				throw new ArgumentNullException("newComboItem");
			}

			GroupIdAndName = groupIdAndName;
			NewComboItem = newComboItem;
			ExistingItem = existingItem;
		}

		public ComboGroupIdAndName GroupIdAndName { get; }

		public ICookingOrderItemBuilder NewComboItem { get; }

		public ICookingOrderItem ExistingItem { get; }
	}
}
