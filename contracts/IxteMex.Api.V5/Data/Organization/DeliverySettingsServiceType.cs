namespace IxteMex.Api.V5.Data.Organization
{
    public enum DeliverySettingsServiceType
    {
        CourierOnly,
        SelfServiceOnly,
        CourierAndSelfService
    }
}
