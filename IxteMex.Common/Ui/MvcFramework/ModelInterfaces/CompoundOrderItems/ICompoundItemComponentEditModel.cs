using System.Collections.ObjectModel;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems
{
	/// <summary>
	/// Editor for one component of a compound dish.
	/// </summary>
	public interface ICompoundItemComponentEditModel : IHasAllergenGroups, IHasProduct
	{
		ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> ModifierGroups { get; }

		/// <summary>
		/// Варианты продуктов, на которые можно заменить продукт компонента, или пустая коллекция, если замена невозможна.
		/// </summary>
		ReadOnlyObservableCollection<IProductModel> ReplacementProducts { get; }

		/// <summary>
		/// Количество дополнительных групп модификаторов > 0.
		/// </summary>
		bool AdditionalGroupsCountGreaterThenZero { get; }

		/// <summary>
		/// Текущий продукт компонента. Не меняется при смене режима на <see cref="IsProductReplacementMode"/> == true.
		/// </summary>
		IProductModel Product { get; }

		/// <summary>
		/// Признак режима выбора замены продукта компонента.
		/// </summary>
		bool IsProductReplacementMode { get; set; }
	}
}
