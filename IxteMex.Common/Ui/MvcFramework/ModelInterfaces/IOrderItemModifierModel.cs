/*
 * Modifier of a dish in an order: a child item with a dish that reports whether it can be
 * unchecked, its parent product and whether a commodity mark is required.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemModifierModel : IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IHasAllergenGroups
    {
        bool CanUncheck { get; }
        /// <summary>
        /// IOrderItemProductModel.Modifiers lists this type, so product and modifier can reach each
        /// other.
        /// </summary>
        IOrderItemProductModel ParentProduct { get; }
        bool IsCommodityMarkRequired { get; }
    }
}
