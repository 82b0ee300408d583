namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// DeliverySettingsServiceType: enum of plug-in API V5.
    /// </summary>
    public enum DeliverySettingsServiceType
    {
        CourierOnly,
        SelfServiceOnly,
        CourierAndSelfService
    }
}
