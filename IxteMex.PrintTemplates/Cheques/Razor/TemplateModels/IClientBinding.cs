using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Client binding as print templates see it.</summary>
    public interface IClientBinding {
        string CardNumber { get; }
        decimal? PaymentLimit { get; }
    }
}
