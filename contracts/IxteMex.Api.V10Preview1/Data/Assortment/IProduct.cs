using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct : IEntity
    {
        string Name { get; }
        string FullName { get; }
        string Description { get; }
        string ForeignName { get; }
        string DescriptionForeign { get; }
        string KitchenName { get; }
        FoodValue FoodValue { get; }
        decimal Price { get; }
        bool CanSetOpenPrice { get; }
        OrderItemCourse DefaultCourse { get; }
        ProductType Type { get; }
        IProductCategory Category { get; }
        IProductItemCategory ItemCategory { get; }
        bool IsActive { get; }
        int MenuIndex { get; }
        string Number { get; }
        TimeSpan? ExpirationTime { get; }
        IProductScale Scale { get; }
        ICompoundItemTemplate Template { get; }
        IMeasuringUnit MeasuringUnit { get; }
        RateSchedule RateSchedule { get; }
        Color? BackgroundColor { get; }
        string FastCode { get; }
        Color? FontColor { get; }
        bool HasMenuImage { get; }
        bool ImmediateCookingStart { get; }
        IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; }
        ITaxCategory TaxCategory { get; }
        IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; }
        bool UseBalanceForSell { get; }
        IReadOnlyList<IProductTag> ProductTags { get; }
        string UzFiscalCode { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IReadOnlyList<IContainer> PackageContainers { get; }
    }
}
