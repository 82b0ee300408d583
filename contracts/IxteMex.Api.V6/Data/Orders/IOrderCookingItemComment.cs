namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderCookingItemComment as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderCookingItemComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
