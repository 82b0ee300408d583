using System;
using System.Collections.Generic;
using IxteMex.Common.CustomControls;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель, отображающую контент вкладки 'По колонкам' панели 'Кухня'
	/// </summary>
	public interface IKitchenProductsByColumnsModel : IKitchenProductsBaseModel, IDisposable
	{
		/// <summary>
		/// Список колонок
		/// </summary>
		IList<IKitchenBlocksColumn> Columns { get; }

		/// <summary>
		/// Список колонок, которые видны
		/// </summary>
		ScrollProxyList<IKitchenBlocksColumn> ViewColumns { get; }

		/// <summary>
		/// Индекс выбранной колонки
		/// </summary>
		int SelectedColumnIndex { get; }

		/// <summary>
		/// Способ выделения (по блокам или по отдельным блюдам)
		/// </summary>
		KitchenProductsSelectionMode SelectionMode { get; }

		/// <summary>
		/// Выбранные блоки
		/// </summary>
		IReadOnlyCollection<IKitchenBlock> SelectedBlocks { get;}

		/// <summary>
		/// Выбранное отдельное блюдо
		/// </summary>
		IKitchenBlockOrderItemModel SelectedItem { get;}

		/// <summary>
		/// Выделяет блоки на экране
		/// </summary>
		/// <param name="blocks">Блоки, которые надо выделить на экране</param>
		void SelectBlocks(IReadOnlyCollection<IKitchenBlock> blocks);

		/// <summary>
		/// Выделяет на экране заказанное блюдо
		/// </summary>
		/// <param name="item">Заказанное блюдо, которое надо выделить</param>
		void SelectItem(IKitchenBlockOrderItemModel item);

		/// <summary>
		/// Возвращает все блоки, которые будут выделены, если первым считается указанный блок.
		/// </summary>
		/// <param name="firstBlock">Блок, который считается первым</param>
		/// <returns>Перечисление выделенных блоков</returns>
		IReadOnlyCollection<IKitchenBlock> GetKitchenBlocks(IKitchenBlock firstBlock);
	}
}
