using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo cheque product item as XSLT cheque templates see it.</summary>
    public interface ICashMemoChequeProductItem
    {
        string Name { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Sum { get; }
        string MeasuringUnitName { get; }
        IEnumerable<ICashMemoChequeDiscountItem> Discounts { get; }
        IEnumerable<ICashMemoChequeModifierItem> Modifiers { get; }
        string Comment { get; }
        bool CommentExists { get; }
    }
}
