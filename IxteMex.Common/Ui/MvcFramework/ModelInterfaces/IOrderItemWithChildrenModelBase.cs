/*
 * Shared base for root items that own child items with dishes: the dish, an enumeration of
 * children, discount and guest links, amount split into text parts, price with children and
 * display flags.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemWithChildrenModelBase : IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IOrderItemRootModel
    {
        Brarovo.CashServer.Services.Data.IProduct Dish { get; }
        /// <summary>
        /// Yields IOrderItemChildWithDishModelBase items, and that type's Parent is typed to this
        /// interface, so children point back here.
        /// </summary>
        IEnumerable<IOrderItemChildWithDishModelBase> LinearChildrenWithDish { get; }
        /// <summary>
        /// Discount and Guest are settable, so these links can change after creation.
        /// </summary>
        Brarovo.CashServer.Services.Data.Discounts.IFlyerDiscountItem Discount { get; set; }
        IOrderItemGuestModel Guest { get; set; }
        string IntegerAmountPart { get; }
        string FractionalAmountPart { get; }
        string PriceListDocumentName { get; }
        decimal PriceWithChildren { get; }
        bool ShowPriceBorder { get; }
        /// <summary>
        /// The Show flags and SelectivelyAppliedDiscounts are repeated on IOrderItemCompoundModel,
        /// which does not derive from this base.
        /// </summary>
        bool ShowCourseButton { get; }
        bool ShowGuestButton { get; }
        bool ShowCookingTimerBorder { get; }
        bool ShowPackedButton { get; }
        bool ShowUnPackedButton { get; }
        bool ShowUnserveBorder { get; }
        string SelectivelyAppliedDiscounts { get; }
    }
}
