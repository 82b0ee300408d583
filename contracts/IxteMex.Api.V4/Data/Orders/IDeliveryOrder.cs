namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// A delivery order: an order in every respect (implemented by DeliveryOrder).
    /// </summary>
    public interface IDeliveryOrder : IOrder
    {
    }
}
