using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque base as print templates see it.</summary>
    public interface IChequeBase : ITemplateRootModel {
        IChequeCommonInfo CommonInfo { get; }
    }
}
