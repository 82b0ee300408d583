using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Email as print templates see it.</summary>
    public interface IEmail {
        string Value { get; }
        bool IsMain { get; }
    }
}
