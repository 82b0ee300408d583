namespace IxteMex.Api.Data.Organization
{
    public enum ServiceMode
    {
        Delivery,
        Takeaway
    }
}
