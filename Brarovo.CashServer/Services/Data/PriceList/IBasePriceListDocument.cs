using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.PriceList
{
    /// <summary>
    /// Basic PriceListDocument with basic parameters
    /// </summary>
    public interface IBasePriceListDocument
    {
        /// <summary>
        /// Document name
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// The price list document
    /// </summary>
    public interface IPriceListDocument: IBasePriceListDocument
    {
        /// <summary>
        /// Ссылка на сервер
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The beginning of the 24h period
        /// </summary>
        DateTime DateFrom { get; }
        /// <summary>
        /// The end of the 24h period
        /// </summary>
        DateTime DateTo { get; }

        /// <summary>
        /// Intervals and week days
        /// </summary>
        IReadOnlyDictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>> Intervals { get; }
        /// <summary>
        /// Items of the price list
        /// </summary>
        IReadOnlyDictionary<PriceListItemKey, PriceListItem> Items { get; }
    }

    /// <summary>
    /// Price and cost of OrderEntry/Order
    /// </summary>
    public interface IOrderEntryPrices
    {
        /// <summary>
        /// Payable sum, price including discouts
        /// </summary>
        decimal PayableAmount { get; }
        /// <summary>
        /// Price without taxes, without discounts
        /// </summary>
        decimal Price { get; }
        /// <summary>
        /// Cost price
        /// </summary>
        decimal Cost { get; }
    }

    /// <summary>
    /// Taxes for OrderEntry/Order
    /// </summary>
    public interface IOrderEntryTaxes
    {
        /// <summary>
        /// Price with Vat, without discounts
        /// </summary>
        decimal PriceWithVat { get; }
        /// <summary>
        /// Cost price with Vat
        /// </summary>
        decimal CostWithVat { get; }
        /// <summary>
        /// Price with all taxes, without discounts
        /// </summary>
        decimal PriceWithAllTaxes { get; }
        /// <summary>
        /// Cost price with all taxes
        /// </summary>
        decimal CostWithAllTaxes { get; }
        /// <summary>
        /// Cost sum wihout discounts
        /// </summary>
        decimal CostWithoutDiscounts { get; }
        /// <summary>
        /// Самма скидки на позицию в единицах валюты после применения наценок 
        /// </summary>
        decimal DiscountSum { get; }
        /// <summary>
        /// Vat rate
        /// </summary>
        decimal VatPercent { get; }
        /// <summary>
        /// Vat sum (positive or negative for refunds)
        /// </summary>
        ITaxSumEntry VatSum { get; }
        /// <summary>
        /// Local taxes rate
        /// </summary>
        decimal LocalTaxesPercentage { get; }
        /// <summary>
        /// The tax category
        /// </summary>
        ITaxCategory TaxCategory { get; }
        /// <summary>
        /// The vat category name
        /// </summary>
        string VatCategoryName { get; }
        /// <summary>
        /// The current taxation system
        /// </summary>
        TaxationSystem TaxationSystem { get; }
        /// <summary>
        /// Local sums
        /// </summary>
        IOrderEntryLocalTax LocalTaxes { get; }
    }

    /// <summary>
    /// Prices of all the order entries in the order
    /// </summary>
    public interface IOrderPrices
    {
        /// <summary>
        /// Gets prices for handled order entry
        /// </summary>
        IOrderEntryPrices this[IDishOrderEntry orderEntry] { get; }

        /// <summary>
        /// Means cost without discount
        /// </summary>
        decimal GetCostSum();
    }

    /// <summary>
    /// Taxes for all the order entries in the order
    /// </summary>
    public interface IOrderTaxes
    {
        /// <summary>
        /// Gets taxes for handled order entry
        /// </summary>
        IOrderEntryTaxes this[IDishOrderEntry orderEntry] { get; }
    }
}
