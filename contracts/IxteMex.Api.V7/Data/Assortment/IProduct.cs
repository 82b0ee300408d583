using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct : IEntity
    {
        System.Drawing.Color? BackgroundColor { get; }
        IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; }
        bool CanSetOpenPrice { get; }
        IProductCategory Category { get; }
        OrderItemCourse DefaultCourse { get; }
        string Description { get; }
        string DescriptionForeign { get; }
        TimeSpan? ExpirationTime { get; }
        string FastCode { get; }
        System.Drawing.Color? FontColor { get; }
        decimal FoodValueCaloricity { get; }
        decimal FoodValueCarbohydrate { get; }
        decimal FoodValueFat { get; }
        decimal FoodValueProtein { get; }
        string ForeignName { get; }
        string FullName { get; }
        bool HasMenuImage { get; }
        bool ImmediateCookingStart { get; }
        bool IsActive { get; }
        string KitchenName { get; }
        string MeasuringUnitName { get; }
        int MenuIndex { get; }
        string Name { get; }
        string Number { get; }
        decimal Price { get; }
        RateSchedule RateSchedule { get; }
        IProductScale Scale { get; }
        decimal? TaxPercent { get; }
        ICompoundItemTemplate Template { get; }
        ProductType Type { get; }
    }
}
