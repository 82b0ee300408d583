using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque task sale as print templates see it.</summary>
    public interface IChequeTaskSale {
        string Name { get; }
        string Article { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal ResultSum { get; }
        decimal NdsPercent { get; }
        decimal IncreasePercent { get; }
        decimal IncreaseSum { get; }
        decimal DiscountPercent { get; }
        decimal DiscountSum { get; }
        bool IsSplitVat { get; }
        string ProductCategoryName { get; }
    }
}
