using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IDiscountCard of plug-in API V5 (implemented by DiscountCard).
    /// </summary>
    public interface IDiscountCard : IEntity
    {
        IDiscountType DiscountType { get; }
        string CardNumber { get; }
    }
}
