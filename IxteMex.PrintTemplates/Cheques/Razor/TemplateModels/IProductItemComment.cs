using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Product item comment as print templates see it.</summary>
    public interface IProductItemComment {
        string Text { get; }
        bool Deleted { get; }
    }
}
