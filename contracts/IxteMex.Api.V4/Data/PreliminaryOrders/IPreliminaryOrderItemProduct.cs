using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrderItemProduct of plug-in API V4 (implemented by PreliminaryOrderItemProduct).
    /// </summary>
    public interface IPreliminaryOrderItemProduct
    {
        IProduct Dish { get; }
        decimal Amount { get; }
        List<IPreliminaryOrderItemModifier> Modifiers { get; }
    }
}
