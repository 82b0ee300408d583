using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Past order cash memo cheque as print templates see it.</summary>
    public interface IPastOrderCashMemoCheque : ICashChequeBase {
        IPastOrder Order { get; }
    }
}
