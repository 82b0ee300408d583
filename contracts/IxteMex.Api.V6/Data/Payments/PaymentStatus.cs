namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// PaymentStatus of plug-in API V6: the members the implementation's Extensions/PaymentItemStatusExtensions converts to.
    /// </summary>
    public enum PaymentStatus
    {
        InProgress,
        Committed,
        Voided,
        VoidingWaitingCardOperation
    }
}
