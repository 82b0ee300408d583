using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen order modifier item as print templates see it.</summary>
    public interface IKitchenOrderModifierItem : IKitchenOrderItem {
        bool IsSeparate { get; }
        bool AmountIndependentOfParentAmount { get; }
        bool IsHidden { get; }
        bool IsCommonModifier { get; }
    }
}
