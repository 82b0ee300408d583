using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountType : IEntity
    {
        string Name { get; }
    }
}
