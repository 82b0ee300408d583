namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// DeviceNumberSettingKind as plug-in API V6 names it.
    /// </summary>
    public enum DeviceNumberSettingKind
    {
        AMOUNT,
        INTEGER,
        DECIMAL
    }
}
