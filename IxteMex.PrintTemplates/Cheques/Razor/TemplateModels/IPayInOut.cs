using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Pay in out as print templates see it.</summary>
    public interface IPayInOut : ICashChequeBase {
        IPayInOutEvent Event { get; }
    }
}
