using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Discount card info as print templates see it.</summary>
    public interface IDiscountCardInfo {
        string Card { get; }
        string MaskedCard { get; }
        string Owner { get; }
    }
}
