namespace IxteMex.Api.V4.Data.Organization
{
    public enum DeliverySettingsServiceType
    {
        COURIER_ONLY,
        SELF_SERVICE_ONLY
    }
}
