namespace IxteMex.Api.Data.Device.Settings
{
    public enum DeviceNumberSettingKind
    {
        AMOUNT,
        INTEGER,
        DECIMAL
    }
}
