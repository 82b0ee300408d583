/*
 * One nutrition component of a food value: component id, amount and name.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IFoodValueComponentModel
    {
        Guid NutritionComponentId { get; }
        Decimal Amount { get; }
        String Name { get; }
    }
}
