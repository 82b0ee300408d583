using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delivery sticker for regular order as print templates see it.</summary>
    public interface IDeliveryStickerForRegularOrder : IChequeBase {
        IOrder Order { get; }
        IProductItem Item { get; }
        IModifierEntry Modifier { get; }
        IProductItem CompoundItemSecondaryComponent { get; }
        int StickerNumber { get; }
        int StickerCount { get; }
    }
}
