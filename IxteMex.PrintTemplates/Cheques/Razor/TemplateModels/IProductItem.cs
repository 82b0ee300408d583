using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Product item as print templates see it.</summary>
    public interface IProductItem : IOrderItem {
        IProductItemComment Comment { get; }
        IProductItemSize ProductSize { get; }
        decimal? UnitWeight { get; }
        int Course { get; }
        ProductItemState State { get; }
        DateTime? PrintTime { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? DeliverTime { get; }
        int ServeGroupNumber { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IRestaurantSection CookingPlace { get; }
        bool HasMix { get; }
        bool MixDeleted { get; }
        string ServiceChequeBarcode { get; }
        IEnumerable<ISimpleModifier> SimpleModifiers { get; }
        IEnumerable<IGroupModifier> GroupModifiers { get; }
        IEnumerable<IModifierEntry> ModifierEntries { get; }
        ICompoundOrderItemInfo CompoundsInfo { get; }
    }
}
