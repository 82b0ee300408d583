using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cash cheque base as print templates see it.</summary>
    public interface ICashChequeBase : IChequeBase {
        ICashChequeInfo ChequeInfo { get; }
    }
}
