using System.Collections.Generic;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Food value of a product portion.</summary>
    public interface IFoodValue
    {
        decimal Caloricity { get; }
        decimal Fat { get; }
        decimal Protein { get; }
        decimal Carbohydrate { get; }
        IEnumerable<IFoodValueComponent> Components { get; }
    }
}
