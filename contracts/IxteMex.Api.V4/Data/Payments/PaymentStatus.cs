namespace IxteMex.Api.V4.Data.Payments
{
    /// <summary>
    /// PaymentStatus: enum of plug-in API V4.
    /// </summary>
    public enum PaymentStatus
    {
        // The states V4's payment status converter names (V5's table).
        Active,
        Removed,
        Deleting,
        Disabling
    }
}
