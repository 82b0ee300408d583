using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// Product as plug-in API V6 shows it (filled by the V6 projector).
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
        bool CanSetOpenPrice { get; }
        ProductType Type { get; }
        IProductCategory Category { get; }
        bool IsActive { get; }
        int MenuIndex { get; }
        string Number { get; }
        TimeSpan? ExpirationTime { get; }
        IProductScale Scale { get; }
        ICompoundItemTemplate Template { get; }
        decimal? TaxPercent { get; }
        string MeasuringUnitName { get; }
        RateSchedule RateSchedule { get; }
        System.Drawing.Color? BackgroundColor { get; }
        string FastCode { get; }
        System.Drawing.Color? FontColor { get; }
        bool HasMenuImage { get; }
    }
}
