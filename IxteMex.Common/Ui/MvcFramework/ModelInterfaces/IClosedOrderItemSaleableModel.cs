/*
 * Read-only contract for one saleable line of a closed order, adding to the base item its ids,
 * amount, price, sum, unit name, deleted flag, applied discounts, sale events and returned amount.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Блюдо закрытого заказа.
    /// </summary>
    public interface IClosedOrderItemSaleableModel : IClosedOrderItemModel
    {
        Guid Id { get; }

        decimal Amount { get; }

        decimal Price { get; }

        decimal Sum { get; }

        string MeasuringUnitName { get; }

        /// <summary>
        /// Положение за чертой
        /// </summary>
        bool Deleted { get; }

        Guid ProductId { get; }

        string? SelectivelyAppliedDiscounts { get; }

        Guid ItemSaleEventId { get; }

        IEnumerable<IItemSaleEvent> ItemSaleEvents { get; } 

        decimal AmountReturned { get; }
    }
}
