namespace IxteMex.Api.V6.Data.Device.Settings
{
    /// <summary>
    /// ExternalDeviceNumberSettingKind as plug-in API V6 names it.
    /// </summary>
    public enum ExternalDeviceNumberSettingKind
    {
        AMOUNT,
        INTEGER,
        MONEY
    }
}
