using System;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// Product as plug-in API V4 shows it.
    /// </summary>
    public interface IProduct : IEntity
    {
        string Name { get; }
        string FullName { get; }
        string Description { get; }
        string ForeignName { get; }
        string DescriptionForeign { get; }
        string KitchenName { get; }
        decimal FoodValueFat { get; }
        decimal FoodValueProtein { get; }
        decimal FoodValueCarbohydrate { get; }
        decimal FoodValueCaloricity { get; }
        decimal Price { get; }
        ProductType Type { get; }
        IProductCategory Category { get; }
        bool IsActive { get; }
        int MenuIndex { get; }
        string Number { get; }
        TimeSpan? ExpirationTime { get; }
    }
}
