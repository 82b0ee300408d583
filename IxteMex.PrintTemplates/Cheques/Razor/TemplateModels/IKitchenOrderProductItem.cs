using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen order product item as print templates see it.</summary>
    public interface IKitchenOrderProductItem : IKitchenOrderItem {
        int Course { get; }
        DateTime PrintTime { get; }
        int ServeGroupNumber { get; }
        int OrderRank { get; }
        string GuestName { get; }
        IKitchenOrderProductItemComment Comment { get; }
        IProductItemSize ProductSize { get; }
        string Barcode { get; }
        string ServiceChequeBarcode { get; }
        ICompoundOrderItemInfo CompoundsInfo { get; }
        IEnumerable<IKitchenOrderModifierItem> Modifiers { get; }
        IEnumerable<IProduct> ProductsOfZeroAmountModifiers { get; }
        IEnumerable<IProduct> ProductsOfZeroAmountCommonModifiers { get; }
    }
}
