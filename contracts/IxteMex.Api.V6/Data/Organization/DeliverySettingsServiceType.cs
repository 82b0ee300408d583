namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// DeliverySettingsServiceType as plug-in API V6 names it.
    /// </summary>
    public enum DeliverySettingsServiceType
    {
        COURIER_ONLY,
        SELF_SERVICE_ONLY,
        COURIER_AND_SELF_SERVICE
    }
}
