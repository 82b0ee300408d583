namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderCookingItemComment: interface of plug-in API V6.
    /// </summary>
    public interface IKitchenOrderCookingItemComment
    {

    }
}
