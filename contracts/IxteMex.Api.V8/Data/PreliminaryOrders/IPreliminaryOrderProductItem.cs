using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrderProductItem
    {
        decimal Amount { get; }
        IProduct Dish { get; }
        IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; }
        IProductSize ProductSize { get; }
    }
}
