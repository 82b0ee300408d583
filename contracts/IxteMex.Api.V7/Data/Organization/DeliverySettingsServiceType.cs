namespace IxteMex.Api.Data.Organization
{
    public enum DeliverySettingsServiceType
    {
        COURIER_AND_PICKUP_SERVICE,
        COURIER_SERVICE,
        PICKUP_SERVICE,
    }
}
