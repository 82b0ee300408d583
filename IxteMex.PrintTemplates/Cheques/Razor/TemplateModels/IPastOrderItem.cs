using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Past order item as print templates see it.</summary>
    public interface IPastOrderItem {
        decimal SumWithDiscounts { get; }
        decimal SumWithoutDiscounts { get; }
        decimal Amount { get; }
        decimal Price { get; }
        IProduct Product { get; }
        IProductItemSize ProductSize { get; }
        decimal VatRate { get; }
        decimal VatSum { get; }
        IFoodValue FoodValue { get; }
    }
}
