namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProcessingStatus: enum of plug-in API V4.
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {

    }
}
