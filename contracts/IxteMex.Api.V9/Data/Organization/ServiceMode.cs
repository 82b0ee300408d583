namespace IxteMex.Api.Data.Organization
{
    public enum ServiceMode
    {
        Standalone,
        Server,
        Delivery,
        Takeaway
    }
}
