namespace IxteMex.Api.Data.Orders
{
    public enum PaymentStatus
    {
        Committed,
        InProgress,
        Voided,
        VoidingWaitingCardOperation,
    }
}
