using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderItem : IEntity
    {
        decimal Amount { get; }
        bool IsMainDish { get; }
        decimal Price { get; }
        IProduct Product { get; }
        IProductSize ProductSize { get; }
        decimal SumWithDiscounts { get; }
        decimal SumWithoutDiscounts { get; }
    }
}
