namespace IxteMex.Api.V5.Data.Orders
{
    public enum PaymentStatus
    {
        Active,
        Removed,
        Deleting,
        Disabling
    }
}
