using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order entry as print templates see it.</summary>
    public interface IOrderEntry {
        IProduct Product { get; }
        string ProductCustomName { get; }
        IProductCategory ProductCategory { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        bool VatIncludedInPrice { get; }
        decimal Vat { get; }
        string VatCategoryName { get; }
        decimal ExcludedVat { get; }
        decimal IncludedVat { get; }
        IEnumerable<IOrderEntryTaxInfo> ExcludedLocalTaxes { get; }
        IEnumerable<IOrderEntryTaxInfo> IncludedLocalTaxes { get; }
        IOrderEntryDeletionInfo DeletionInfo { get; }
        IFoodValue FoodValue { get; }
        IEnumerable<string> Allergens { get; }
        string CommodityCode { get; }
    }
}
