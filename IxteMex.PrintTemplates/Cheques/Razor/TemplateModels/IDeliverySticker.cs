using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delivery sticker as print templates see it.</summary>
    public interface IDeliverySticker : IChequeBase {
        IDelivery Delivery { get; }
        IProductItem Item { get; }
        IModifierEntry Modifier { get; }
        IProductItem CompoundItemSecondaryComponent { get; }
    }
}
