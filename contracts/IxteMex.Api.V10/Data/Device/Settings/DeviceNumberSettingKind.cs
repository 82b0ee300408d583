namespace IxteMex.Api.Data.Device.Settings
{
    public enum DeviceNumberSettingKind
    {
        AMOUNT,
        DECIMAL,
        INTEGER,
    }
}
