using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cooking complete cheque as print templates see it.</summary>
    public interface ICookingCompleteCheque : IChequeBase {
        IKitchenOrder Order { get; }
        IEnumerable<ICookingCompleteChequeItem> Items { get; }
        IRestaurantSection CookingPlace { get; }
        IKitchenOrderItem Item { get; }
        IKitchenOrderProductItem CompoundItemSecondaryComponent { get; }
    }
}
