namespace IxteMex.Api.Extensions
{
    public enum CancelNewDelivery
    {
    }
}
