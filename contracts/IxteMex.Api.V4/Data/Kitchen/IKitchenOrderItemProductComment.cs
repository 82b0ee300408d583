namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProductComment as plug-in API V4 shows it.
    /// </summary>
    public interface IKitchenOrderItemProductComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
