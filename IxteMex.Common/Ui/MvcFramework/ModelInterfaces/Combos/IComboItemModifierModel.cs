/*
 * Modifier in a combo item: the product, its amount with add and remove flags, any existing choice
 * entry, the owning group, and a binding that holds either a child-choice binding or a
 * simple-choice binding.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboItemModifierModel
	{
		IProductModel Product { get; }
		int Amount { get; }
		bool CanAddOne { get; }
		bool CanRemoveOne { get; }

		IChoiceBindingEntry ExistingEntry { get; }
		IComboItemModifierGroupModel Group { get; }
		Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding { get; }
	}
}
