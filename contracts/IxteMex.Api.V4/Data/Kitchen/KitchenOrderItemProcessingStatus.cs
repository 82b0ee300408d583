namespace IxteMex.Api.V4.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {

    }
}
