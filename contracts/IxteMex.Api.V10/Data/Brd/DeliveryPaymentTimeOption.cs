namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryPaymentTimeOption
    {
        AT_DELIVERY_PAYMENT,
        AT_DELIVERY_SEND,
        BeforeOrder,
        AfterOrder,
    }
}
