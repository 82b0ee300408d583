namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        COMMON,
        DELIVERY_SERVICE,
        NONE,
        TABLE_SERVICE,
        TAKEOUT_SERVICE,
    }
}
