using System;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>One nutrition component of a food value.</summary>
    public interface IFoodValueComponent
    {
        Guid NutritionComponentId { get; }
        int Priority { get; }
        decimal Amount { get; }
        string Name { get; }
    }
}
