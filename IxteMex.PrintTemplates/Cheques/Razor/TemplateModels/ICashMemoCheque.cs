using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cash memo cheque as print templates see it.</summary>
    public interface ICashMemoCheque : ICashChequeBase {
        IOrder Order { get; }
    }
}
