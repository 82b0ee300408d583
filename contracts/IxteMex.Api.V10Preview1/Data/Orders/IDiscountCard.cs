using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountCard : IEntity
    {
        string OwnerName { get; }
        IDiscountType DiscountType { get; }
        IPriceCategory PriceCategory { get; }
        string CardNumber { get; }
    }
}
