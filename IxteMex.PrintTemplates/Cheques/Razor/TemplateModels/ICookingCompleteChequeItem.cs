using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cooking complete cheque item as print templates see it.</summary>
    public interface ICookingCompleteChequeItem {
        IKitchenOrderItem Item { get; }
        IKitchenOrderProductItem CompoundItemSecondaryComponent { get; }
    }
}
