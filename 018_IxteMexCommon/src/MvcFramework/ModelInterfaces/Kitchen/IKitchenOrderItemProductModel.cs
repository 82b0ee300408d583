/*
 * A plain product in a kitchen order, with its amount and product, plus two amount preview
 * updates, one of which also takes a new revision.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Информация о продукте в кухонном заказе.
	/// </summary>
	public interface IKitchenOrderItemProductModel : IKitchenOrderItemCookingModel, IActionLogDisplayable
	{
		decimal Amount { get; }
		IProductModel Product { get; }

		void UpdateAmountPreview(decimal newAmount, int newRevision);

		void UpdateItemAmountPreview(decimal newAmount);
	}
}
