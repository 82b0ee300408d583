using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Phone as print templates see it.</summary>
    public interface IPhone {
        string Number { get; }
        bool IsMain { get; }
    }
}
