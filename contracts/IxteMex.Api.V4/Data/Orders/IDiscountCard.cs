using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IDiscountCard of plug-in API V4 (implemented by DiscountCard).
    /// </summary>
    public interface IDiscountCard : IEntity
    {
        IDiscountType DiscountType { get; }
        string CardNumber { get; }
    }
}
