namespace IxteMex.Api.Data.Organization
{
    // Flags: the implementation's ToApiOrderServiceTypes combines the services of an order type with |=.
    [System.Flags]
    public enum OrderServiceTypes
    {
        NONE = 0,
        TABLE_SERVICE = 1,
        DELIVERY_SERVICE = 2,
        TAKEOUT_SERVICE = 4,
        COMMON = 8,
    }
}
