namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderItemProductComment of plug-in API V6 (implemented by KitchenOrderItemProductComment).
    /// </summary>
    public interface IKitchenOrderItemProductComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
