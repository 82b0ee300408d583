namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderCookingItemComment: interface of plug-in API V5.
    /// </summary>
    public interface IOrderCookingItemComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
