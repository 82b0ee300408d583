namespace IxteMex.Api.Data.Device.Settings
{
    public enum DeviceNumberSettingKind
    {
        AMOUNT,
        DECIMAL,
        INTEGER,
        Amount,
        Integer,
        Decimal,
    }
}
