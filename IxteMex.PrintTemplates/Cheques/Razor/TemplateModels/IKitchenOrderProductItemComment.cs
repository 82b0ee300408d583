using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen order product item comment as print templates see it.</summary>
    public interface IKitchenOrderProductItemComment {
        string Text { get; }
        bool Deleted { get; }
    }
}
