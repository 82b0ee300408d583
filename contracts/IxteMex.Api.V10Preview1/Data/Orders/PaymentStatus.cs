namespace IxteMex.Api.Data.Orders
{
    public enum PaymentStatus
    {
        Checked,
        Paid,
        ReadyForPay,
        Fiscalization,
        Added,
        Success,
        Cancelled,
        Error,
        NotPaidYet,
        WaitingForPaymentCommit,
        CurrentlyPaid,
    }
}
