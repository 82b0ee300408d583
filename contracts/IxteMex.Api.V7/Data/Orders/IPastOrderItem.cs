using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderItem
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
