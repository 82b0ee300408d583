using System;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IProduct of plug-in API V5 (implemented by Product).
    /// </summary>
    public interface IProduct : IEntity
    {
        String Name { get; }
        String FullName { get; }
        String Description { get; }
        String ForeignName { get; }
        String DescriptionForeign { get; }
        String KitchenName { get; }
        Decimal FoodValueFat { get; }
        Decimal FoodValueProtein { get; }
        Decimal FoodValueCarbohydrate { get; }
        Decimal FoodValueCaloricity { get; }
        Decimal Price { get; }
        ProductType Type { get; }
        IProductCategory Category { get; }
        Boolean IsActive { get; }
        Int32 MenuIndex { get; }
        String Number { get; }
        TimeSpan? ExpirationTime { get; }
        IProductScale Scale { get; }
        ICompoundItemTemplate Template { get; }
        Decimal? TaxPercent { get; }
    }
}
