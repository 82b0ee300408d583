using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель, отображающую контент вкладки 'По продуктам' панели 'Кухня'
	/// </summary>
	public interface IKitchenProductsByProductsModel : IKitchenProductsBaseModel, IDisposable
	{
		/// <summary>
		/// Список продуктов
		/// </summary>
		ICollection<IKitchenOrderItemIndependentWithAdditionalInfoModel> Items { get; }

		/// <summary>
		/// Выбранный продукт
		/// </summary>
		IKitchenOrderItemIndependentWithAdditionalInfoModel SelectedItem { get; }

		/// <summary>
		/// Высота в продуктах экрана
		/// </summary>
		int ScreenHeight { get; }

		/// <summary>
		/// Установить выделенный продукт по блюду заказа
		/// </summary>
		/// <param name="selectedOrderItem">Выбранное блюдо заказа</param>
		void SelectItem(IKitchenOrderItemModel selectedOrderItem);

		/// <summary>
		/// Установить выделенный продукт
		/// </summary>
		/// <param name="selectedItem">Выбранный продукт</param>
		void SelectItem(IKitchenOrderItemIndependentWithAdditionalInfoModel selectedItem);

		/// <summary>
		/// Прокручивает список вверх на размер отображаемого экрана
		/// </summary>
		void ScrollPageUp();

		/// <summary>
		/// Прокручивает список вниз на размер отображаемого экрана
		/// </summary>
		void ScrollPageDown();
	}
}
