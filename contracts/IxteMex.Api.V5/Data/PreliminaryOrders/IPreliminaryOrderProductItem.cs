using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrderProductItem of plug-in API V5 (implemented by PreliminaryOrderProductItem).
    /// </summary>
    public interface IPreliminaryOrderProductItem
    {
        IProduct Dish { get; }
        Decimal Amount { get; }
        IProductSize ProductSize { get; }
        IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; }
    }
}
