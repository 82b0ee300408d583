using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IPastOrderItem of plug-in API V6 (implemented by PastOrderItem).
    /// </summary>
    public interface IPastOrderItem : IEntity
    {
        decimal SumWithDiscounts { get; }
        decimal SumWithoutDiscounts { get; }
        decimal Amount { get; }
        decimal Price { get; }
        bool IsMainDish { get; }
        IProductSize ProductSize { get; }
        IProduct Product { get; }
    }
}
