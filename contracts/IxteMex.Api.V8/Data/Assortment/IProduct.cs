using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct : IEntity
    {
        System.Drawing.Color? BackgroundColor { get; }
        IReadOnlyList<IBarcodeContainer> BarcodeContainers { get; }
        bool CanSetOpenPrice { get; }
        IProductCategory Category { get; }
        ICookingPlaceType CookingPlaceType { get; }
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
        IProductItemCategory ItemCategory { get; }
        string KitchenName { get; }
        string MeasuringUnitName { get; }
        int MenuIndex { get; }
        string Name { get; }
        string Number { get; }
        IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; }
        decimal Price { get; }
        IReadOnlyList<IProductTag> ProductTags { get; }
        RateSchedule RateSchedule { get; }
        IProductScale Scale { get; }
        ITaxCategory TaxCategory { get; }
        ICompoundItemTemplate Template { get; }
        ProductType Type { get; }
        bool UseBalanceForSell { get; }
    }
}
