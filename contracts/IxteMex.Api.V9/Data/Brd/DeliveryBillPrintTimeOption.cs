namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryBillPrintTimeOption
    {
        MANUALLY,
        AT_COOKING_STARTED,
        AT_COOKING_COMPLETED,
        AT_DELIVERY_SEND,
        AT_ORDER_PAYMENT
    }
}
