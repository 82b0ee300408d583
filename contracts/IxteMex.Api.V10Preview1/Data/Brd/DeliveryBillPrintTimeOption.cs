namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryBillPrintTimeOption
    {
        AT_COOKING_COMPLETED,
        AT_COOKING_STARTED,
        AT_DELIVERY_SEND,
        AT_ORDER_PAYMENT,
        MANUALLY,
        Manually,
        AtCookingStarted,
        AtCookingCompleted,
        AtDeliverySent,
        AtOrderPayment,
    }
}
