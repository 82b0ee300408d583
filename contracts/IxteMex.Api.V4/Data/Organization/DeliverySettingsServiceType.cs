namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// DeliverySettingsServiceType: enum of plug-in API V4.
    /// </summary>
    public enum DeliverySettingsServiceType
    {
        COURIER_ONLY,
        SELF_SERVICE_ONLY,
        COURIER_AND_SELF_SERVICE
    }
}
