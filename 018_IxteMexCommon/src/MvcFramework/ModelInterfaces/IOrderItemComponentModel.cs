/*
 * One component of a compound item. Parent links it to its compound, and it carries its own
 * amount, prices, state and component modifiers. IsPrimary flags the component that the compound
 * treats as primary.
 */
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemComponentModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        decimal Amount { get; }

        /// <summary>
        /// A ReadOnlyObservableCollection raises change notifications that views can follow, but it
        /// offers no way to add or remove modifiers through this property.
        /// </summary>
        ReadOnlyObservableCollection<IOrderItemComponentModifierModel> Modifiers { get; }

        bool IsPrimary { get; }

        decimal Price { get; }

        /// <summary>
        /// Price and PriceWithChildren are separate members, so price display and totals must pick
        /// the right one.
        /// </summary>
        decimal PriceWithChildren { get; }

        string PriceListDocumentName { get; }

		OrderProductState State { get; }

        string SelectivelyAppliedDiscounts { get; }

        bool ShowPriceBorder { get; }

        /// <summary>
        /// Родительский составной блюд.
        /// </summary>
        IOrderItemCompoundModel Parent { get; }
    }
}
