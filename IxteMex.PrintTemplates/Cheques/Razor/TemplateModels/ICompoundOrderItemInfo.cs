using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Compound order item info as print templates see it.</summary>
    public interface ICompoundOrderItemInfo {
        bool IsPrimaryComponent { get; }
        string ModifierSchemaName { get; }
    }
}
