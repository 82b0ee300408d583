namespace IxteMex.Api.Data.Organization
{
    public enum ServiceMode
    {
        Serving,
        QuickSales,
        Sedent,
        Delivery,
        Cafe,
        Restaurant,
    }
}
