namespace IxteMex.Api.Data.Device
{
    public enum CardScanDeviceType
    {
        CommonUsing,
        Mandatory,
        Optional,
        Undefined,
        Virtual,
        LocalReader,
        ExtendedLocalReader,
        RemoteCashier,
        Remote,
        Unknown,
    }
}
