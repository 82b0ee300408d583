/*
 * A group of kitchen items from one order, with the group's status and number and its cooking
 * times, plus flags for which order details to display.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenItemsGroupModel : ICookingUnit, IDisposable
	{
		KitchenProductStatus Status { get; }
		IKitchenOrderModel Order { get; }
		string GroupNumber { get; }
		IEnumerable<IKitchenOrderItemModel> Items { get; }
		bool IsActionGroupModel { get; }
		bool ShowDeliveryComment { get; }
		bool ShowTabName { get; }
		bool ShowOriginName { get; }
		bool ShowExternalNumber { get; }
	}
}
