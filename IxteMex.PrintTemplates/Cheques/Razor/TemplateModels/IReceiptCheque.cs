using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Receipt cheque as print templates see it.</summary>
    public interface IReceiptCheque : ICashChequeBase {
        IChequeTask ChequeTask { get; }
        bool IsFullCheque { get; }
        IOrder Order { get; }
        IOrder ParentOrder { get; }
        IKitchenOrder KitchenOrder { get; }
        IEnumerable<IDiscountItem> DiscountItemsForPaymentsAsDiscount { get; }
        IReceiptChequeExtensions Extensions { get; }
    }
}
