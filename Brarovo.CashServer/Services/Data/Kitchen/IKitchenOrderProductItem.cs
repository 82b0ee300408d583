using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// A plain dish in a kitchen order, with its modifiers.
	/// </summary>
	public interface IKitchenOrderProductItem : IKitchenOrderCookingItem
	{
		IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
		IProduct Dish { get; }

		/// <summary>
		/// Идентификатор события продажи, вызванного частичной оплатой, для блюд, по которым оплачено не полное количество.
		/// Нахождение в списке отмененных позиций равносильно полной отмене блюда.
		/// </summary>
		System.Guid ItemSaleEventId { get; }

		/// <summary>
		/// Идентификатор события на готовку блюда - оно зависит от блюда и его модификаторов и не может использоваться для определения идентичности блюда.
		/// </summary>
		System.Guid ItemCookingEventId { get; }

		/// <summary>
		/// Whether the amount of a cooked dish may be changed, and whether it has been.
		/// </summary>
		bool CanChangeCookedDishAmount { get; }
		bool CookedDishAmountChanged { get; }
		decimal Amount { get; }

	}
}
