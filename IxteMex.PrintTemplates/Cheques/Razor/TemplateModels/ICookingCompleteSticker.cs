using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cooking complete sticker as print templates see it.</summary>
    public interface ICookingCompleteSticker : IChequeBase {
        IKitchenOrder Order { get; }
        IKitchenOrderProductItem Item { get; }
        IKitchenOrderModifierItem Modifier { get; }
        IKitchenOrderProductItem CompoundItemSecondaryComponent { get; }
    }
}
