/*
 * Product item in the order tree: it wraps a product order item builder and is a root item, a
 * cooking item and an item with children at once. It lists available modifiers and its current
 * modifiers, manages containers, mix, open price and product size, and raises AmountChanged.
 * Modifiers are looked up or created for each available modifier and then attached with
 * AddModifier.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemProductModel : IOrderItemWithChildrenModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IOrderItemRootModel, IOrderItemCookingModel, IHasAllergenGroups, IHasProduct
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder ProductOrderItem { get; }
        IReadOnlyList<IAvailableModifierModelBase> AvailableModifiers { get; }
        IReadOnlyObservableCollection<IOrderItemModifierModel> Modifiers { get; }
        IReadOnlyCollection<Brarovo.CashServer.Services.Data.IContainer> Containers { get; }
        Brarovo.CashServer.Services.Data.IContainer CurrentContainer { get; set; }
        bool ShowBarcodeInfo { get; }
        /// <summary>
        /// A plain EventHandler event, so handlers receive only EventArgs and must read the amount
        /// from the item.
        /// </summary>
        event EventHandler AmountChanged;
        /// <summary>
        /// GetModifierFor and CreateModifierFor are overloaded on the available modifier type: a
        /// simple one yields a simple modifier and a group one yields a group modifier.
        /// </summary>
        IOrderItemSimpleModifierModel GetModifierFor(IAvailableSimpleModifierModel availableModifier);
        IOrderItemSimpleModifierModel CreateModifierFor(IAvailableSimpleModifierModel availableModifier);
        IOrderItemGroupModifierModel GetModifierFor(IAvailableGroupModifierModel availableModifier);
        IOrderItemGroupModifierModel CreateModifierFor(IAvailableGroupModifierModel availableModifier);
        void AddModifier(IOrderItemModifierModel modifier);
        void SetOpenPrice(decimal price);
        void AddMix();
        void RemoveMix();
        void RemoveModifierOnAmountChange(IOrderItemModifierModel modifier);
        void UpdateProductSize();
        bool HasMarkModifiers();
        DateTime? CookingServeTime { get; }
        int Course { get; set; }
        /// <summary>
        /// Hides IOrderItemCookingModel.Mix, which has the same type, as IOrderItemCompoundModel
        /// also does.
        /// </summary>
        new IOrderItemMixModel Mix { get; }
        Brarovo.CashServer.Services.Data.IProductSize ProductSize { get; }
        IOrderItemComboModel Combo { get; set; }
        string ProductNameWithSize { get; }
        /// <summary>
        /// IsCommodityMarkRequired is also declared on IOrderItemModifierModel, and
        /// ShowCodesCounter with ScannedCodesCount matches IOrderItemLeafModifierModel.
        /// </summary>
        bool IsCommodityMarkRequired { get; }
        bool IsShowCommodityMarkIconWithAmount { get; }
        bool ShowCodesCounter { get; }
        int ScannedCodesCount { get; }
    }
}
