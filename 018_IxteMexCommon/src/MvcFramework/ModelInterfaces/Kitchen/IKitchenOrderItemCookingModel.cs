using System.Collections.Generic;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Элемент порции заказа, которые нужно приготовить, - продукты и составные позиции.
	/// </summary>
	public interface IKitchenOrderItemCookingModel : IKitchenOrderItemModel, ICookingUnit, IActionLogDisplayable
	{
		/// <summary>
		/// The modifiers of the item.
		/// </summary>
		IEnumerable<IKitchenOrderItemModifierModel> Modifiers { get; }
		/// <summary>
		/// The comment for the item.
		/// </summary>
		IKitchenOrderItemProductCommentModel Comment { get; }
		/// <summary>
		/// The position of the item within the order.
		/// </summary>
		int OrderRank { get; }
	}
}
