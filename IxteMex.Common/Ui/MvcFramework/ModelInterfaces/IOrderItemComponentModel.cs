/*
 * Component of a compound order item with amount, primary flag, prices with and without children,
 * price list name, state and discount text; it exposes observable modifier models and points back
 * to its compound parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemComponentModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasAllergenGroups, IHasProduct
    {
        decimal Amount { get; }
        /// <summary>
        /// ReadOnlyObservableCollection lets views track additions and removals while callers
        /// cannot change the list through it.
        /// </summary>
        ReadOnlyObservableCollection<IOrderItemComponentModifierModel> Modifiers { get; }
        bool IsPrimary { get; }
        decimal Price { get; }
        decimal PriceWithChildren { get; }
        string PriceListDocumentName { get; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
        string SelectivelyAppliedDiscounts { get; }
        bool ShowPriceBorder { get; }
        /// <summary>
        /// The compound lists this type in its Components, so parent and component reference each
        /// other.
        /// </summary>
        IOrderItemCompoundModel Parent { get; }
    }
}
