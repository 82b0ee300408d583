namespace IxteMex.Api.V4.Data.Payments
{
    /// <summary>
    /// PaymentStatus: enum of plug-in API V4.
    /// </summary>
    public enum PaymentStatus
    {

    }
}
