namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// PaymentTypeKind: enum of plug-in API V6.
    /// </summary>
    public enum PaymentTypeKind
    {

    }
}
