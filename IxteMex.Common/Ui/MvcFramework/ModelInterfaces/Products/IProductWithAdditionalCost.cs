/*
 * Pairs a product model with an additional cost, plus an allergen flag of its own.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductWithAdditionalCost
    {
        IProductModel Product { get; }
        Decimal AdditionalCost { get; }
        Boolean HasAllergenGroups { get; }
    }
}
