using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Menu product as print templates see it.</summary>
    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
        string FullName { get; }
        string FullNameForeignLanguage { get; }
        string KitchenName { get; }
        ProductType Type { get; }
        IProductCategory Category { get; }
        IAccountingCategory AccountingCategory { get; }
        IFoodValue FoodValue { get; }
        IMeasuringUnit MeasuringUnit { get; }
        decimal? UnitWeight { get; }
        string Description { get; }
        string DescriptionForeignLanguage { get; }
        TimeSpan ExpirationPeriod { get; }
        decimal SalePrice { get; }
        decimal Vat { get; }
        bool IsTimePayProduct { get; }
        bool UseBalanceForSell { get; }
        string Article { get; }
        string FastCode { get; }
        IProductGroup ProductGroup { get; }
        bool PrechequePrintable { get; }
        bool ChequePrintable { get; }
        bool UseDefaultCookingTime { get; }
        TimeSpan CookingTimeNormal { get; }
        TimeSpan CookingTimePeak { get; }
        bool CookWithMainDish { get; }
        ICookingPlaceType CookingPlaceType { get; }
        string UzFiscalCode { get; }
        IEnumerable<IProductTag> ProductTags { get; }
        IEnumerable<string> Allergens { get; }
    }
}
