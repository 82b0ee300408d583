using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Product as XSLT cheque templates see it.</summary>
    public interface IProduct
    {
        decimal Amount { get; }
        decimal Sum { get; }
        string Name { get; }
        IEnumerable<IDiscountIncrease> CategorisedDiscountsAndIncreases { get; }
        IEnumerable<IModifier> Modifiers { get; }
        bool CommentExists { get; }
        string Comment { get; }
    }
}
