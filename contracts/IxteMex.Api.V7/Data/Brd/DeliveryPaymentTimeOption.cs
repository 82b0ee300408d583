namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryPaymentTimeOption
    {
        AT_DELIVERY,
        AT_DELIVERY_SEND,
    }
}
