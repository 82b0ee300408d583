/*
 * Combo group for a simple product. It holds the order item builder, observable sizes and modifier
 * groups, the selected size, the product scale and the base order. Update takes the sizes allowed
 * in the combo and the forbidden modifiers. IsNoOptionsForChange returns a boolean saying whether
 * anything is left to change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboSimpleProductEditModel : IBaseComboProductEditModel
	{
		IProductOrderItemBuilder ProductBuilder { get; }
		ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes { get; }
		ReadOnlyObservableCollection<IComboItemModifierGroupModel> ModifierGroups { get; }
		bool SizeSelected { get; set; }
		void Update(IReadOnlyList<IProductSize> availableForComboProductSizes, List<IProduct> forbiddenModifiers);
		bool IsNoOptionsForChange();
		bool IsRmsCombo { get; }
		IProductScale ProductScale { get; }
		IBaseOrder BaseOrder { get; }
		IProductSizeModel SelectedSize { get; }
	}
}
