namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryPaymentTimeOption
    {
        AT_DELIVERY_SEND,
        AT_DELIVERY_PAYMENT,
    }
}
