namespace IxteMex.Api.Data.Device.Settings
{
    public enum DeviceNumberSettingKind
    {
        INTEGER,
        DECIMAL,
        AMOUNT,
    }
}
