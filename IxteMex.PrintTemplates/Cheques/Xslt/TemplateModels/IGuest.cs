using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Guest as XSLT cheque templates see it.</summary>
    public interface IGuest
    {
        string Name { get; }
        IEnumerable<IProduct> Products { get; }
        IEnumerable<IDiscountIncrease> NonCategorisedDiscountsAndIncreases { get; }
        decimal Subtotal { get; }
        decimal Total { get; }
    }
}
