using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IDiscountCard of plug-in API V6 (implemented by DiscountCard).
    /// </summary>
    public interface IDiscountCard : IEntity
    {
        IDiscountType DiscountType { get; }
        string CardNumber { get; }
        string OwnerName { get; }
        IPriceCategory PriceCategory { get; }
    }
}
