using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Sale (or deletion) of an order item.</summary>
    public interface IItemSaleEvent
    {
        IOrder Order { get; }
        decimal Vat { get; }
        decimal VatSum { get; }
        IRemovalType RemovalType { get; }
        bool? DeletedWithWriteoff { get; }
        IProduct Dish { get; }
        decimal Amount { get; }
        decimal Sum { get; }
        decimal SumAfterDiscount { get; }
        IUser Waiter { get; }
        ICookingPlaceType CookingPlaceType { get; }
        Guid OrderId { get; }
        IEnumerable<ILocalTaxSummary> LocalTaxes { get; }
    }
}
