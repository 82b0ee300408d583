using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IOrderItemGuest of plug-in API V4 (implemented by OrderItemGuest).
    /// </summary>
    public interface IOrderItemGuest : IEntity
    {
        string Name { get; }
        int Rank { get; }
        IOrder Order { get; }
    }
}
