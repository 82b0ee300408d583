using Brarovo.CashServer.Services;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.ItemsChanges
{
	/// <summary>
	/// Собирает список изменений блюд
	/// </summary>
	public interface IKitchenOrderItemsChangesCollector
	{
		/// <summary>
		/// Регистрация добавления продукта
		/// </summary>
		/// <param name="item">Продукт</param>
		void RegisterAdd(IKitchenOrderItemModel item);

		/// <summary>
		/// Регистрация удаления продукта
		/// </summary>
		/// <param name="item">Продукт</param>
		void RegisterRemove(IKitchenOrderItemModel item);

		/// <summary>
		/// Регистрация изменения кухни продукта
		/// </summary>
		/// <param name="item">Продукт</param>
		/// <param name="oldKitchen">Старая кухня</param>
		void RegisterItemKitchen(IKitchenOrderItemModel item, ISectionModel oldKitchen);

		/// <summary>
		/// Регистрация изменения статуса приготовления продукта
		/// </summary>
		/// <param name="item">Продукт</param>
		/// <param name="oldCookingStatus">Старый статус приготовления</param>
		void RegisterItemCookingStatus(IKitchenOrderItemModel item, KitchenProductCookingStatus oldCookingStatus);

		/// <summary>
		/// Регистрация изменения комментария
		/// </summary>
		/// <param name="comment">Комментарий</param>
		/// <param name="oldCookingStatus">Старый статус приготовления</param>
		void RegisterCommentUpdate(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldCookingStatus);

		/// <summary>
		/// Регистрация изменения приоритета
		/// </summary>
		void RegisterPriorityChange();
	}
}
