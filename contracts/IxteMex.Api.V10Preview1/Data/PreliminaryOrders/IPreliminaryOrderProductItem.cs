using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrderProductItem
    {
        IProduct Dish { get; }
        decimal Amount { get; }
        IProductSize ProductSize { get; }
        IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; }
    }
}
