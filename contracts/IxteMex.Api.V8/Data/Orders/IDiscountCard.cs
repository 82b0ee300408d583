using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountCard : IEntity
    {
        string CardNumber { get; }
        IDiscountType DiscountType { get; }
        string OwnerName { get; }
        IPriceCategory PriceCategory { get; }
    }
}
