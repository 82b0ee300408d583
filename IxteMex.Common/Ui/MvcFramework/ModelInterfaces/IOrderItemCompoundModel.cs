/*
 * Compound order item, a cooking root item built from components and compound modifiers, with
 * pricing, timing, guest, course, combo and display flags. It reads from a compound order item
 * builder. Many members mirror IOrderItemProductModel, among them Course, Combo, ProductSize, the
 * Show flags and the redeclared Mix.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModel : IOrderItemCookingModel, IOrderItemRootModel, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasAllergenGroups, IPrintedOrderItem
    {
        /// <summary>
        /// Amount, State, CommodityMark and the three timestamps repeat members of
        /// IOrderItemWithDishModelBase, because this interface does not derive from it.
        /// </summary>
        decimal Amount { get; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
        Brarovo.CashServer.Services.Data.ICommodityMarkInfo CommodityMark { get; }
        DateTime? PrintTime { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        /// <summary>
        /// Same method as on IOrderItemWithDishModelBase, redeclared here for the same reason.
        /// </summary>
        decimal GetSalePriceIgnoringPredefinedPrice();
        /// <summary>
        /// Modifiers is a plain IEnumerable while Components is an IReadOnlyCollection, so only the
        /// components expose a Count.
        /// </summary>
        IEnumerable<IOrderItemCompoundModifierModel> Modifiers { get; }
        IReadOnlyCollection<IOrderItemComponentModel> Components { get; }
        /// <summary>
        /// Settable discount item, also declared on IOrderItemWithChildrenModelBase, which this
        /// interface does not extend.
        /// </summary>
        Brarovo.CashServer.Services.Data.Discounts.IFlyerDiscountItem Discount { get; set; }
        Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder CompoundOrderItem { get; }
        IOrderItemGuestModel Guest { get; set; }
        string IntegerAmountPart { get; }
        string FractionalAmountPart { get; }
        decimal Price { get; }
        decimal PriceWithChildren { get; }
        string PriceListDocumentName { get; }
        string SelectivelyAppliedDiscounts { get; }
        bool ShowPriceBorder { get; }
        bool ShowCourseButton { get; }
        bool ShowGuestButton { get; }
        bool ShowCookingTimerBorder { get; }
        bool ShowPackedButton { get; }
        bool ShowUnPackedButton { get; }
        bool ShowUnserveBorder { get; }
        DateTime? CookingServeTime { get; }
        int Course { get; set; }
        /// <summary>
        /// The new keyword hides IOrderItemCookingModel.Mix, which has the same type, so an
        /// implementer may satisfy each declaration separately.
        /// </summary>
        new IOrderItemMixModel Mix { get; }
        Brarovo.CashServer.Services.Data.IProductSize ProductSize { get; }
        IOrderItemComboModel Combo { get; set; }
        string ProductNameWithSize { get; }
        string PrimaryComponentNameWithSize { get; }
    }
}
