using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Modifier as XSLT cheque templates see it.</summary>
    public interface IModifier
    {
        decimal Amount { get; }
        decimal Sum { get; }
        string Name { get; }
        IEnumerable<IDiscountIncrease> CategorisedDiscountsAndIncreases { get; }
    }
}
