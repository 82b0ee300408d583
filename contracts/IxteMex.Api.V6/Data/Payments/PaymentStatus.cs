namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// PaymentStatus: enum of plug-in API V6.
    /// </summary>
    public enum PaymentStatus
    {

    }
}
