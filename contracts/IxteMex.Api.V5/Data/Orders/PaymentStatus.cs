namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// PaymentStatus: enum of plug-in API V5.
    /// </summary>
    public enum PaymentStatus
    {
        Active,
        Removed,
        Deleting,
        Disabling
    }
}
