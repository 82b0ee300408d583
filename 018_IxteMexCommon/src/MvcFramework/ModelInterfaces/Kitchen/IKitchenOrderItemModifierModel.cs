/*
 * A modifier on a kitchen item. It gives the amount as a number and as text, its order rank, the
 * owning cooking item and its owning compound component. It has two preview amount updates, one of
 * which also takes a new revision.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Информация о модификаторе позиции.
	/// </summary>
	public interface IKitchenOrderItemModifierModel : IKitchenOrderItemModel, ICookingUnit, IActionLogDisplayable
	{
		string AmountString { get; }
		decimal Amount { get; }
		CompoundOrderRank OrderRank { get; }
		IKitchenOrderItemCookingModel Owner { get; }
		IKitchenOrderItemCompoundComponentModel OwnerComponent { get; }
		IProductModel Product { get; }

		void UpdateAmountPreview(decimal newAmount, int newRevision);

		void UpdateModifierAmountPreview(decimal newAmount);
	}
}
