using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges
{
	/// <summary>
	/// Collects changes made to kitchen order items, recording the old value each time so the
	/// affected groups can be recalculated.
	/// </summary>
	public interface IKitchenOrderItemsChangesCollector
	{
		/// <summary>
		/// Регистирую добавление блюда
		/// </summary>
		/// <param name="item">Добавленное блюдо</param>
		void RegisterAdd(IKitchenOrderItemModel item);

		/// <summary>
		/// Регистирую удаление блюда
		/// </summary>
		/// <param name="item">Удаленное блюдо</param>
		void RegisterRemove(IKitchenOrderItemModel item);

		/// <summary>
		/// Регистирую изменение кухни для блюда
		/// </summary>
		/// <param name="item">Блюдо, для которого изменилась кухня</param>
		/// <param name="oldKitchen">Старое значение кухни для блюда</param>
		void RegisterItemKitchen(IKitchenOrderItemModel item, ISectionModel oldKitchen);

		/// <summary>
		/// Регистирую изменение статуса приготовления блюда
		/// </summary>
		/// <param name="item">Блюдо, у которого изменился статус приготовления</param>
		/// <param name="oldCookingStatus">Старое значение статуса приготовления</param>
		void RegisterItemCookingStatus(IKitchenOrderItemModel item, KitchenProductCookingStatus oldCookingStatus);

		/// <summary>
		/// Регистирую изменение курса блюда
		/// </summary>
		/// <param name="item">Блюдо, для которого изменился курс</param>
		/// <param name="oldCourse">Старое значение курса</param>
		void RegisterItemCourse(IKitchenOrderItemModel item, int oldCourse);

		/// <summary>
		/// Регистирую изменение статуса комментария
		/// </summary>
		/// <param name="comment">Комментарий</param>
		/// <param name="oldCookingStatus">Старое значение статуса приготовления</param>
		void RegisterCommentUpdate(IKitchenOrderItemProductCommentModel comment,
			KitchenProductCookingStatus oldCookingStatus);

		/// <summary>
		/// Регистирую изменение приоритета приготовления.
		/// После должен быть выполнен пересчет сгруппированных элементов
		/// </summary>
		void RegisterPriorityChange();
	}

	/// <summary>
	/// Tells consumers why the kitchen item list changed. Initialization is listed first, ahead of
	/// every change-driven reason.
	/// </summary>
	public enum KitchenOrderItemsChangeReason
	{
		Initialization,

		OrderChanged,
		StatusChanged,
		FilterChanged,
		/// <summary>
		/// Kept separate from StatusChanged so that a change made by the cook can be told apart
		/// from other status changes.
		/// </summary>
		StatusChangedByCook
	}
}
