using IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IOrderItemModifier of plug-in API V4 (implemented by OrderItemModifier).
    /// </summary>
    public interface IOrderItemModifier : IEntity
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        bool AmountIndependentOfParentAmount { get; }
        IOrderItemProduct OrderItemProduct { get; }
    }
}
