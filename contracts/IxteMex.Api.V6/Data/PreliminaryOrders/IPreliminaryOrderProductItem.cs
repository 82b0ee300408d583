using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    /// <summary>
    /// PreliminaryOrderProductItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IPreliminaryOrderProductItem
    {
        IProduct Dish { get; }
        decimal Amount { get; }
        IProductSize ProductSize { get; }
        IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; }
    }
}
