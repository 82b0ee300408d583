/*
 * State for an action panel over kitchen products from one order. It tells which status buttons to
 * show, which status is current and the four processing stage names. It also holds an editable
 * amount to change with a maximum, along with the block, the screen settings and the whole-kitchen
 * products model.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenProductActionModel
	{
		decimal? CurrentAmountToChange { get; set; }
		IKitchenOrderModel Order { get; }
		IEnumerable<IKitchenOrderItemModel> ProductModels { get; }
		IKitchenBlock KitchenBlock { get; }
		KitchenScreenSettings ScreenSettings { get; }
		bool CanChangeStatus { get; }
		IAllKitchenProductsModel AllKitchenProducts { get; }
		bool ShowIdleStatusButton { get; }
		/// <summary>
		/// Each of the four processing stages has a show flag, a status name and a current-status
		/// flag.
		/// </summary>
		bool ShowProcessing1StatusButton { get; }
		bool ShowProcessing2StatusButton { get; }
		bool ShowProcessing3StatusButton { get; }
		bool ShowProcessing4StatusButton { get; }
		bool ShowProcessedStatusButton { get; }
		bool ShowServedStatusButton { get; }
		bool CanSetIdleStatus { get; }
		string Processing1StatusName { get; }
		string Processing2StatusName { get; }
		string Processing3StatusName { get; }
		string Processing4StatusName { get; }
		bool IsIdleStatus { get; }
		bool IsProcessing1Status { get; }
		bool IsProcessing2Status { get; }
		bool IsProcessing3Status { get; }
		bool IsProcessing4Status { get; }
		bool IsProcessedStatus { get; }
		bool IsServedStatus { get; }
		bool IsPackedStatusEnabled { get; }
		bool CanShowProductAssemblyChart { get; }
		decimal? CurrentAmountMax { get; }
		IKitchenOrderItemModel CurrentItemModel { get; }
	}
}
