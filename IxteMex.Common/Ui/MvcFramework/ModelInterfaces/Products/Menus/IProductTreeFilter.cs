using System;
using System.Reactive;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
	/// <summary>
	/// Фильтр для отображения дерева продуктов
	/// </summary>
	public interface IProductTreeFilter
    {
		/// <summary>
		/// Возвращает, нужно ли отображать заданный узел с этим фильтром
		/// </summary>
		/// <param name="node">Элемент (здесь имеется в виду только (Product | ProductGroup)ModelGroupLevel)</param>
		bool Check(IProductTreeNodeModel node);

		/// <summary>
		/// Возвращает поток событий, когда нужно обновить состояние фильтра
		/// </summary>
		IObservable<Unit> RefilterNotifications { get; }
	}
}
