namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// OrderItemProductComment as plug-in API V4 shows it.
    /// </summary>
    public interface IOrderItemProductComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
