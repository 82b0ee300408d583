using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Root line that goes to the kitchen: it can be served, unserved and removed from a combo.
    /// </summary>
    public interface IOrderItemCookingModel : IOrderItemRootModel, IHasAllergenGroups
    {

        ICookingOrderItemBuilder CookingItem { get; }

		/// <summary>
		/// Подать.
		/// </summary>
		void Serve();

		/// <summary>
		/// Не подавать.
		/// </summary>
		void UnServe();

		/// <summary>
		/// Удалить из комбо.
		/// </summary>
		void RemoveFromCombo();

		/// <summary>
		/// Изменить количество, удаляет, если кол-во нуль.
		/// </summary>
		void ChangeAmount(decimal amount);
    }
}
