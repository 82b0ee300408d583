using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Discount item as print templates see it.</summary>
    public interface IDiscountItem {
        IDiscountType Type { get; }
        bool IsCategorized { get; }
        DiscountSource Source { get; }
        IDiscountCardInfo CardInfo { get; }
        IAuthData AuthData { get; }
        IDictionary<IOrderEntry, decimal> DiscountSums { get; }
        bool PrintDetailedInPrecheque { get; }
    }
}
