namespace IxteMex.Api.Data.Organization
{
    public enum DeliverySettingsServiceType
    {
        COURIER_AND_SELF_SERVICE,
        COURIER_ONLY,
        SELF_SERVICE_ONLY,
        CourierOnly,
        SelfServiceOnly,
        CourierAndSelfService,
    }
}
