/*
 * A modifier that ends the tree, with no child modifiers of its own. It is backed by a choice
 * binding entry builder and linked to the available modifier it was chosen from. Update refreshes
 * that builder and optionally the prices.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IOrderItemLeafModifierModel
        : IOrderItemModifierModel
        , IOrderItemChildWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
	{
		IChoiceBindingEntryBuilder ChoiceBindingEntry { get; }

		IAvailableLeafModifierModel AvailableModifier { get; }

		/// <summary>
		/// orderPrices defaults to null, so callers may refresh the binding entry without supplying
		/// prices.
		/// </summary>
		void Update(IChoiceBindingEntryBuilder cbe, IOrderPrices orderPrices = null);

		string AmountString { get; }

		string SelectivelyAppliedDiscounts { get; }

		string PriceListDocumentName { get; }
    }
}
